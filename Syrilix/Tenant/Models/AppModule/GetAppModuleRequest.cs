/*
 * Request naming, by Guid, the single app module to fetch.
 */
namespace Syrilix.Tenant.Models.AppModule;

public class GetAppModuleRequest
{
    public Guid AppModuleId { get; set; }
}
