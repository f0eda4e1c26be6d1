/*
 * Describes one warehouse for editing, including contact details, location and its row version.
 */
namespace Syrilix.ERP.Models.Admin.Warehouse;

public class GetWarehouseResponse
{
    public Guid WarehouseId { get; set; }
    /// <summary>
    /// These strings have no initializer, so they stay null unless set.
    /// </summary>
    public string Name { get; set; }
    public string Address { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public Guid? CityId { get; set; }
    public Guid? StateId { get; set; }
    public bool IsMain { get; set; }
    public bool Active { get; set; }
    public string MpStoreId { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    /// <summary>
    /// Location type defaults to Deposito when not assigned.
    /// </summary>
    public string LocationType { get; set; } = "Deposito";
    public uint RowVersion { get; set; }
}
