/*
 * Carries a client's identity, numeric code, name and tax ID; email and phone may be null.
 */
namespace Syrilix.ERP.Models.Admin.Client;

public class GetClientResponse
{
    public Guid ClientId { get; set; }
    public int ClientCode { get; set; }
    public string Name { get; set; } = string.Empty;
    public string CuitOrCuil { get; set; } = string.Empty;
    public string? Email { get; set; }
    public string? Phone { get; set; }
}
