/*
 * Names, by identifier, the single warehouse whose details are requested.
 */
namespace Syrilix.ERP.Models.Admin.Warehouse;

public class GetWarehouseRequest
{
    public Guid WarehouseId { get; set; }
}
