namespace Syrilix.ERP.Models.Admin.Provider;

public class GetProviderResponse
{
    public Guid ProviderId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Cuit { get; set; } = string.Empty;
}
