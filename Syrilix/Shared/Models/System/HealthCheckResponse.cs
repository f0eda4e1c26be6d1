/*
 * Gathers one status flag and one optional message per subsystem into a single health report.
 */
namespace Syrilix.Shared.Models.System
{
    /// <summary>
    /// Represents the health status of the system and its external integrations.
    /// </summary>
    public class HealthCheckResponse
    {
        public bool ApiStatus { get; set; }
        /// <summary>
        /// AdminApiStatus, MercadoPagoEnabled and PosNetEnabled start true while the other flags
        /// start false. A report that is only partly filled in therefore shows those three as up or
        /// enabled until they are set otherwise.
        /// </summary>
        public bool AdminApiStatus { get; set; } = true;
        public bool DatabaseStatus { get; set; }
        public bool AfipStatus { get; set; }
        public bool MercadoPagoStatus { get; set; }
        public bool MercadoPagoEnabled { get; set; } = true;
        public bool PosNetStatus { get; set; }
        public bool PosNetEnabled { get; set; } = true;

        // Messages
        public string? ApiMessage { get; set; }
        public string? AdminApiMessage { get; set; }
        public string? DatabaseMessage { get; set; }
        public string? AfipMessage { get; set; }
        public string? MercadoPagoMessage { get; set; }
        public string? PosNetMessage { get; set; }
    }
}
