/*
 * Holds the input for switching a device's operating mode. DeviceId and OperatingMode are
 * required, and CompanyId is optional.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Models.Payment
{
    public class ChangePointOperatingModeRequest
    {
        public Guid? CompanyId { get; set; }

        /// <summary>
        /// DeviceId starts empty, so it must be supplied or validation fails.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "Validation_DeviceIdRequired")]
        public string DeviceId { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to "PDV", so a request that omits the mode still passes this check. Only an
        /// explicit null, empty or whitespace value fails.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "Validation_OperatingModeRequired")]
        public string OperatingMode { get; set; } = "PDV";
    }
}
