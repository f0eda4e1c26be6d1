namespace Syrilix.Tenant.Models.App;

/// <summary>
/// Application of the platform catalog.
/// </summary>
public class AppItem
{
}
