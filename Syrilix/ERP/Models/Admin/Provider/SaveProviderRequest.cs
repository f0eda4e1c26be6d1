/*
 * Carries the provider fields to save, mirroring the read model except that the identifier is
 * nullable, so a request may come without one.
 */
namespace Syrilix.ERP.Models.Admin.Provider;

public class SaveProviderRequest
{
    public Guid? ProviderId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Cuit { get; set; } = string.Empty;
    public int IvaId { get; set; }
    public string Address { get; set; } = string.Empty;
    public Guid StateId { get; set; }
    public Guid CityId { get; set; }
    public string? Zip { get; set; }
    public string? Phone { get; set; }
    public bool Active { get; set; }
}
