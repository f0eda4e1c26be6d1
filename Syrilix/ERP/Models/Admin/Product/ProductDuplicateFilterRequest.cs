/*
 * Filters for a duplicate-product search; when DetectionType is null, no detection kind is set.
 */
using System;
namespace Syrilix.ERP.Models.Admin.Product;
public class ProductDuplicateFilterRequest
{
    public DuplicateDetectionType? DetectionType { get; set; }
    public Guid? CategoryId { get; set; }
    public Guid? MarkId { get; set; }
    public string? SearchTerm { get; set; }
    public bool IncludeInactive { get; set; }
}
