/*
 * Lists the product IDs to process, and separately the IDs flagged for forced inactivation.
 */
using System;
using System.Collections.Generic;
namespace Syrilix.ERP.Models.Admin.Product;
public class ProductCleanupExecuteRequest
{
    public List<Guid> ProductIds { get; set; } = new();
    public List<Guid> ForceInactiveProductIds { get; set; } = new();
}
