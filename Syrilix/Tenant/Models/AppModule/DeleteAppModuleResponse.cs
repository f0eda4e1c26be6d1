/*
 * Delete result for an app module, carrying only its entity id and no row version.
 */
namespace Syrilix.Tenant.Models.AppModule;

public class DeleteAppModuleResponse
{
    public Guid EntityId { get; set; }
}
