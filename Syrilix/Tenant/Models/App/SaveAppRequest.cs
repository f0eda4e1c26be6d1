namespace Syrilix.Tenant.Models.App;

/// <summary>
/// Create or update of an application of the platform catalog.
/// </summary>
public class SaveAppRequest
{
}
