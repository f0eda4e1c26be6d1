/*
 * Reports the Blazor version, the API version fetched asynchronously, and the environment name.
 */
namespace Syrilix.Tenant.Client.Services;

public interface IVersionService
{
    string GetBlazorVersion();
    Task<string> GetApiVersionAsync();
    string GetEnvironmentName();
}
