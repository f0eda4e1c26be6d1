/*
 * Request and response for charging an amount on a point terminal. The request is validated with
 * data annotations, and the response echoes the device, order id, status and amount.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Models.Payment;

public class SavePointOrderRequest
{
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_TerminalDeviceIdRequired))]
    public string DeviceId { get; set; } = string.Empty;

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_ExternalRefRequired))]
    public string ExternalReference { get; set; } = string.Empty;

    /// <summary>
    /// Amounts below 0.01 fail validation, including the default value 0. For example, 0.005 is
    /// rejected, while 0.01 and 999999999 pass.
    /// </summary>
    [Range(0.01, 999999999, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_ChargeAmountMustBePositive))]
    public decimal Amount { get; set; }

    /// <summary>
    /// The default Spanish description is used when the caller does not set one.
    /// </summary>
    public string Description { get; set; } = "Cobro en Punto de Venta";

    /// <summary>
    /// Defaults to true when the caller does not set it.
    /// </summary>
    public bool PrintOnTerminal { get; set; } = true;

    public Guid? CompanyId { get; set; }
}

public class SavePointOrderResponse
{
    public bool Success { get; set; }
    public string OrderId { get; set; } = string.Empty; // QR token or Order ID
    public string Status { get; set; } = string.Empty; // CREATED, OPEN
    public string DeviceId { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public string? ErrorMessage { get; set; }
}
