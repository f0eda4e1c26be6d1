/*
 * Request and response for checking a point terminal by device id. The response reports whether
 * the device exists, its model, its operating mode and a status description.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Models.Payment;

public class ValidatePointTerminalRequest
{
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_TerminalDeviceIdRequired))]
    public string DeviceId { get; set; } = string.Empty;

    public Guid? CompanyId { get; set; }
}

public class ValidatePointTerminalResponse
{
    public bool Exists { get; set; }
    public string DeviceId { get; set; } = string.Empty;
    public string Model { get; set; } = string.Empty;
    public string OperatingMode { get; set; } = string.Empty;
    /// <summary>
    /// Compares case-insensitively, so both "pdv" and "PDV" give true; an empty mode gives false.
    /// </summary>
    public bool IsPdvMode => string.Equals(OperatingMode, "PDV", StringComparison.OrdinalIgnoreCase);
    public string StatusDescription { get; set; } = string.Empty;
    public string? ErrorMessage { get; set; }
}
