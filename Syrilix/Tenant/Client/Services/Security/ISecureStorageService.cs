/*
 * Asynchronous string key-value storage offering set, get with a nullable result, and remove.
 */
namespace Syrilix.Tenant.Client.Services.Security
{
    public interface ISecureStorageService
    {
        Task SetAsync(string key, string value);
        Task<string?> GetAsync(string key);
        Task RemoveAsync(string key);
    }
}
