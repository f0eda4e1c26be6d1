/*
 * Groups the products that share one duplicate key for review. A group starts selected, and
 * SelectedPrimaryProductId records which item the UI marks as primary.
 */
using System;
using System.Collections.Generic;
namespace Syrilix.ERP.Models.Admin.Product;
public class ProductDuplicateGroupDto
{
    public string GroupId { get; set; } = string.Empty;
    public DuplicateDetectionType DetectionType { get; set; }
    public string DuplicateKey { get; set; } = string.Empty;
    public bool IsSelected { get; set; } = true;
    public Guid SelectedPrimaryProductId { get; set; } // Sincronización de selección visual
    public List<ProductDuplicateItemDto> Items { get; set; } = new();
}
