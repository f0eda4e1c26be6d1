/*
 * Plain data holder for a client's id, numeric code, name and CuitOrCuil.
 */
namespace Syrilix.ERP.Client.Services;

public class OfflineClient
{
    public Guid ClientId { get; set; }

    public int ClientCode { get; set; }
    public string Name { get; set; } = string.Empty;
    public string CuitOrCuil { get; set; } = string.Empty;
}
