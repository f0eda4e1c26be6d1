namespace Syrilix.Tenant.Models.AppModule;

/// <summary>
/// Row of an app module search.
/// </summary>
public class AppModuleItem
{
}
