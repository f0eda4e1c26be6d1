/*
 * One IVA condition with its id, name, active flag and separate client and provider flags.
 */
namespace Syrilix.Admin.Models.Ivas;

public class GetIvaResponse
{
    public int IvaId { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool Client { get; set; }
    public bool Provider { get; set; }
    public bool Active { get; set; }
}
