using Syrilix.ERP.Models.Shared;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Local DTO container representing a sale transaction cached offline awaiting synchronization.
/// </summary>
public class OfflinePendingSale
{
    public Guid Id { get; set; }
    public string JsonData { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to local time, not UTC, when the object is created.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.Now;
}
