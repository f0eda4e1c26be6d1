/*
 * Plain data holder for one product's identity, code, description, unit abbreviation, price,
 * barcode, tax rate and exemption flag, with empty-string defaults for the text fields.
 */
using Syrilix.ERP.Models.Shared;

namespace Syrilix.ERP.Client.Services;

public class OfflineProduct
{
    public Guid ProductId { get; set; }

    public int ProductCode { get; set; }
    public string Description { get; set; } = string.Empty;
    public string UnitAbbreviation { get; set; } = string.Empty;
    public decimal Price { get; set; }
    public string Barcode { get; set; } = string.Empty;
    public decimal TaxRate { get; set; }
    public bool IsExempt { get; set; }
}
