/*
 * Carries one price list item for saving, and the request is validated through data annotation
 * attributes.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.Shared.Messages;
using global::System.ComponentModel.DataAnnotations;

public class SavePriceListItemRequest
{
    public Guid? Id { get; set; }

    [Required]
    public Guid PriceListId { get; set; }

    [Required]
    public Guid ProductId { get; set; }

    [Required]
    [Range(0.01, double.MaxValue, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PriceMustBePositive))]
    public decimal Price { get; set; }
    public decimal? DiscountPercent { get; set; }
}
