/*
 * Save result returning the app module's entity id and a uint row version.
 */
namespace Syrilix.Tenant.Models.AppModule;

public class SaveAppModuleResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
