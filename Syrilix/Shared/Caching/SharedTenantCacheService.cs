/*
 * Wraps a distributed cache so that keys are scoped per tenant unless they carry a listed global
 * prefix, with values stored as JSON text and strings stored as is. GetAsync, SetAsync and
 * RemoveAsync each follow the same path: check the circuit breaker, prefix the key, call the
 * cache, and reset the breaker on success. On any failure other than caller cancellation, they
 * open the breaker for 30 seconds and carry on as a miss or no-op. The breaker state is a single
 * tick count shared by concurrent calls through Volatile and Interlocked.
 */
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Syrilix.Shared.Security;
using Syrilix.Shared.Serialization;

namespace Syrilix.Shared.Caching;

public class SharedTenantCacheService : ISharedCacheService
{
    private readonly IDistributedCache _distributedCache;
    private readonly ILogger<SharedTenantCacheService> _logger;
    private readonly IClientTenantProvider? _tenantProvider;
    private readonly IServerTenantProvider? _serverTenantProvider;
    private readonly JsonSerializerOptions _serializerOptions;

    public static readonly JsonSerializerOptions PlainOptions = JsonHelper.PlainPascalOptions;
    public static readonly JsonSerializerOptions PreserveOptions = JsonHelper.PreserveReferencesOptions;

    public SharedTenantCacheService(
        IDistributedCache distributedCache,
        ILogger<SharedTenantCacheService> logger,
        IClientTenantProvider? tenantProvider = null,
        IConfiguration? configuration = null,
        IServerTenantProvider? serverTenantProvider = null)
    {
        _distributedCache = distributedCache ?? throw new ArgumentNullException(nameof(distributedCache));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _tenantProvider = tenantProvider;
        _serverTenantProvider = serverTenantProvider;

        // Both settings are optional and default to no reference preservation and a depth of 64.
        var preserveRefs = configuration?.GetValue("Cache:PreserveReferences", false) ?? false;
        var maxDepth = configuration?.GetValue("Cache:MaxDepth", 64) ?? 64;
        // A zero or negative configured depth falls back to 64.
        if (maxDepth <= 0) maxDepth = 64;

        // When reference preservation is off, the shared plain options are used and maxDepth has
        // no effect.
        _serializerOptions = preserveRefs ? JsonHelper.GetPreserveReferencesOptions(maxDepth) : PlainOptions;
    }

    private static readonly TimeSpan CircuitBreakerDuration = TimeSpan.FromSeconds(30);
    /// <summary>
    /// Keys starting with any of these prefixes, compared case-insensitively, skip tenant scoping
    /// and are shared across tenants.
    /// </summary>
    private static readonly string[] GlobalKeyPrefixes = { "global:", "revoked_sid:", "revoked_session:", "pwd_rot:", "pwd_rotated:", "2fa:", "cm:oauth:state:", "tenant:validation:", "TenantValidation:", "TenantSlug:" };
    /// <summary>
    /// Zero means closed; otherwise it holds the UTC tick count until which every operation
    /// short-circuits.
    /// </summary>
    private long _circuitOpenUntilTicks;

    private string GetPrefixedKey(string originalKey)
    {
        // A null or empty key is passed through unchanged.
        if (string.IsNullOrEmpty(originalKey)) return originalKey!;
        foreach (var prefix in GlobalKeyPrefixes)
        {
            if (originalKey.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return originalKey;
        }
        
        // The server provider takes precedence over the client provider. With no tenant at all,
        // "user:5" becomes "global:user:5".
        var tenantId = _serverTenantProvider?.GetTenantId() ?? _tenantProvider?.GetTenantId() ?? Guid.Empty;
        if (tenantId == Guid.Empty) return "global:" + originalKey;
        // The "N" format gives 32 hex digits without hyphens, so the tenant prefix is those digits
        // plus a colon.
        var tenantPrefix = $"{tenantId:N}:";
        // A key that already starts with this tenant's prefix is left alone, which avoids double
        // prefixing.
        return originalKey.StartsWith(tenantPrefix, StringComparison.OrdinalIgnoreCase) ? originalKey : tenantPrefix + originalKey;
    }

    private bool IsCircuitOpen()
    {
        long circuitTicks = Volatile.Read(ref _circuitOpenUntilTicks);
        if (circuitTicks > 0L)
        {
            // After expiry this returns false, but the stored ticks stay set until a successful
            // call writes zero.
            return DateTime.UtcNow.Ticks < circuitTicks;
        }
        return false;
    }

    private void OpenCircuit(Exception ex, string operation, string prefixedKey)
    {
        var futureTicks = DateTime.UtcNow.Add(CircuitBreakerDuration).Ticks;
        // Each failure extends the window. The warning is logged only when the breaker was closed
        // or already expired, so repeated failures inside one window log once.
        var previous = Interlocked.Exchange(ref _circuitOpenUntilTicks, futureTicks);
        
        if (previous == 0L || DateTime.UtcNow.Ticks >= previous)
        {
            _logger.LogWarning(ex, "Circuito abierto 30s en Distributed Cache tras fallo en {Operation} ({CacheKey}). Continuando sin bloqueo.", operation, prefixedKey);
        }
    }

    public async Task<T?> GetAsync<T>(string key, CancellationToken ct = default)
    {
        // While open, reads behave as cache misses without contacting the cache.
        if (IsCircuitOpen()) return default;

        var prefixedKey = GetPrefixedKey(key);

        try
        {
            var cached = await _distributedCache.GetStringAsync(prefixedKey, ct);
            Volatile.Write(ref _circuitOpenUntilTicks, 0L);
            
            if (string.IsNullOrEmpty(cached)) return default;

            // Strings are stored raw by SetAsync, so they are returned without JSON parsing.
            if (typeof(T) == typeof(string)) return (T)(object)cached!;

            // A deserialization error also reaches the general catch and opens the circuit.
            return JsonSerializer.Deserialize<T>(cached, _serializerOptions);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // Only cancellation of the caller's own token propagates. Other cancellations fall
            // through and open the circuit.
            throw;
        }
        catch (Exception ex)
        {
            OpenCircuit(ex, "GET", prefixedKey);
            return default;
        }
    }

    public async Task SetAsync<T>(string key, T value, TimeSpan? absoluteExpirationRelativeToNow = null, CancellationToken ct = default)
    {
        if (IsCircuitOpen()) return;

        var prefixedKey = GetPrefixedKey(key);

        try
        {
            // A null value writes nothing and leaves any existing entry in place.
            if (value is null) return;

            var options = new DistributedCacheEntryOptions();
            // Without an expiry, the options are empty and the cache's own defaults apply.
            if (absoluteExpirationRelativeToNow.HasValue)
                options.AbsoluteExpirationRelativeToNow = absoluteExpirationRelativeToNow.Value;

            var json = typeof(T) == typeof(string)
                ? (string)(object)value
                : JsonSerializer.Serialize(value, _serializerOptions);

            await _distributedCache.SetStringAsync(prefixedKey, json, options, ct);
            Volatile.Write(ref _circuitOpenUntilTicks, 0L);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception ex)
        {
            OpenCircuit(ex, "SET", prefixedKey);
        }
    }

    public async Task RemoveAsync(string key, CancellationToken ct = default)
    {
        if (IsCircuitOpen()) return;

        var prefixedKey = GetPrefixedKey(key);

        try
        {
            // Removal uses the same prefixed key as get and set, so it deletes only this tenant's
            // entry.
            await _distributedCache.RemoveAsync(prefixedKey, ct);
            Volatile.Write(ref _circuitOpenUntilTicks, 0L);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception ex)
        {
            OpenCircuit(ex, "REMOVE", prefixedKey);
        }
    } 
}
