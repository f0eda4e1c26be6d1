/*
 * Async cache keyed by string that gets values, sets them with an optional relative expiry, and
 * removes entries.
 */
namespace Syrilix.Shared.Caching;

public interface ISharedCacheService
{
    Task<T> GetAsync<T>(string key, CancellationToken ct = default);
    Task SetAsync<T>(string key, T value, TimeSpan? absoluteExpirationRelativeToNow = null, CancellationToken ct = default);
    Task RemoveAsync(string key, CancellationToken ct = default);
}
