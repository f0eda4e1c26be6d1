/*
 * Thin async wrapper over MAUI SecureStorage for string values stored by key. Removal in
 * SecureStorage is synchronous, so RemoveAsync returns an already completed task.
 */
using Microsoft.Maui.Storage;

namespace Syrilix.Tenant.Client.Services.Security;

public class SecureStorageService : ISecureStorageService
{
    public async Task SetAsync(string key, string value)
    {
        await SecureStorage.SetAsync(key, value);
    }

    public async Task<string?> GetAsync(string key)
    {
        return await SecureStorage.GetAsync(key);
    }

    public Task RemoveAsync(string key)
    {
        SecureStorage.Remove(key);
        return Task.CompletedTask;
    }
}
