namespace Syrilix.Tenant.Models.AppModule;

/// <summary>
/// An app module with its relationships.
/// </summary>
public class GetAppModuleResponse
{
}
