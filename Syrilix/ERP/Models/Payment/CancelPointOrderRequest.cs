/*
 * Carries the input for cancelling an order: a required OrderId, plus an optional DeviceId and
 * CompanyId.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Models.Payment
{
    public class CancelPointOrderRequest
    {
        public string DeviceId { get; set; }

        public Guid? CompanyId { get; set; }

        /// <summary>
        /// Validation fails with the localized resource message when OrderId is null, empty or
        /// whitespace, so the empty default alone does not pass.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "Validation_OrderIdRequired")]
        public string OrderId { get; set; } = string.Empty;
    }
}
