/*
 * Input for saving a client-specific product price, annotated for data-annotation validation.
 */
using Syrilix.Shared.Messages;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.ERP.Models.Admin.ClientSpecialPrice
{
    public class SaveClientSpecialPriceRequest
    {
        public Guid? Id { get; set; }

        [Required]
        public Guid ClientId { get; set; }

        [Required]
        public Guid ProductId { get; set; }

        [Required]
        [Range(0.01, double.MaxValue, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PriceMustBePositive))]
        public decimal Price { get; set; }

        public DateTime? ValidUntil { get; set; }
        /// <summary>
        /// A freshly built request is active until set otherwise.
        /// </summary>
        public bool Active { get; set; } = true;
    }
}
