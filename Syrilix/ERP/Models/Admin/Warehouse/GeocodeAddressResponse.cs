/*
 * Coordinates as plain doubles, so unlike warehouse fields they cannot be null.
 */
namespace Syrilix.ERP.Models.Admin.Warehouse;

public class GeocodeAddressResponse
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}
