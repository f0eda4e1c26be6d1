namespace Syrilix.Tenant.Models.AppModule;

/// <summary>
/// Create or update of a single app module.
/// </summary>
public class SaveAppModuleRequest
{
}
