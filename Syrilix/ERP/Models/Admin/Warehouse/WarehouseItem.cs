/*
 * One row of a warehouse listing, with city and state names beside their identifiers.
 */
namespace Syrilix.ERP.Models.Admin.Warehouse;

public class WarehouseItem
{
    public Guid WarehouseId { get; init; }
    /// <summary>
    /// Name defaults to empty, while Address, Phone and Email start null.
    /// </summary>
    public string Name { get; init; } = string.Empty;
    public string Address { get; init; }
    public string Phone { get; init; }
    public string Email { get; init; }
    public Guid? CityId { get; init; }
    /// <summary>
    /// CityName and StateName have setters, unlike the init-only fields, so these names can be
    /// filled in after the item is constructed.
    /// </summary>
    public string CityName { get; set; }
    public Guid? StateId { get; init; }
    public string StateName { get; set; }
    public bool IsMain { get; init; }
    public string LocationType { get; init; } = "Deposito";
    public bool Active { get; init; }
    public string MpStoreId { get; init; }
    public double? Latitude { get; init; }
    public double? Longitude { get; init; }
}
