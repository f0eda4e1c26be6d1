/*
 * Renames a product and can also replace its barcode.
 */
using System;
namespace Syrilix.ERP.Models.Admin.Product;
public class QuickRenameProductRequest
{
    public Guid ProductId { get; set; }
    public string NewName { get; set; } = string.Empty;
    public string? NewBarcode { get; set; }
}
