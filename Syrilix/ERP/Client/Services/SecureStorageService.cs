/*
 * Wraps the default MAUI SecureStorage instance behind ISecureStorageService and passes keys and
 * values straight through. Removal is synchronous, so RemoveAsync returns an already completed
 * task.
 */
namespace Syrilix.ERP.Client.Services;

public class SecureStorageService : ISecureStorageService
{
    public async Task SetAsync(string key, string value)
    {
        await Microsoft.Maui.Storage.SecureStorage.Default.SetAsync(key, value);
    }

    public async Task<string> GetAsync(string key)
    {
        return await Microsoft.Maui.Storage.SecureStorage.Default.GetAsync(key);
    }

    public Task RemoveAsync(string key)
    {
        Microsoft.Maui.Storage.SecureStorage.Default.Remove(key);
        return Task.CompletedTask;
    }
}
