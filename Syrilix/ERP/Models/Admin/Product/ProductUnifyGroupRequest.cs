/*
 * Describes how duplicates are merged. Each group names one primary product, an optional new name
 * for it, and the duplicates to fold in. The execute request batches several groups, and the
 * result counts what changed.
 */
using System;
using System.Collections.Generic;
namespace Syrilix.ERP.Models.Admin.Product;
public class ProductUnifyGroupRequest
{
    public Guid PrimaryProductId { get; set; }
    public string? UpdatedPrimaryName { get; set; } // Nombre actualizado o editado del producto maestro
    public List<Guid> DuplicateProductIds { get; set; } = new();
}
public class ProductUnifyExecuteRequest
{
    public List<ProductUnifyGroupRequest> Groups { get; set; } = new();
}
public class ProductUnifyResultDto
{
    public int GroupsUnified { get; set; }
    public int ProductsDeleted { get; set; }
    public int ReferencesReassigned { get; set; }
    public int StockRecordsMerged { get; set; }
    public string Message { get; set; } = string.Empty;
}
