/*
 * Carries warehouse data to save together with a row version value.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Admin.Warehouse;

public class SaveWarehouseRequest
{
    /// <summary>
    /// Nullable identifier, so a request may omit it.
    /// </summary>
    public Guid? WarehouseId { get; set; }
    public string Name { get; set; }
    public string Address { get; set; }
    public string Phone { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public Guid? CityId { get; set; }
    public Guid? StateId { get; set; }
    public bool IsMain { get; set; }
    /// <summary>
    /// New requests default to active. Phone and Email default to empty strings, while Name,
    /// Address and MpStoreId start null.
    /// </summary>
    public bool Active { get; set; } = true;
    public string MpStoreId { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public string LocationType { get; set; } = "Deposito";
    public uint RowVersion { get; set; }
}
