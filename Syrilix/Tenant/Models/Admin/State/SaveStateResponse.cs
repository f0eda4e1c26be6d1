/*
 * Save result returning the state's entity id and a uint row version.
 */
namespace Syrilix.Tenant.Models.Admin.State;

public class SaveStateResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
