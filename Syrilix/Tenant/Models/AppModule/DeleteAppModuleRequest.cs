/*
 * Request naming, by Guid, the single app module to delete.
 */
namespace Syrilix.Tenant.Models.AppModule;

public class DeleteAppModuleRequest
{
    public Guid AppModuleId { get; set; }
}
