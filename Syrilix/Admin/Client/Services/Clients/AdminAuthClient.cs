/*
 * Calls the admin authentication and account HTTP endpoints: login, two-factor verification, token
 * refresh, tenant lookup, password reset and change, profile read and update, unlock and tenant
 * validation. Most methods build a message with AdminClientHttpHelper.CreateRequest, passing the
 * optional client options and any tenant or auth-token values, then send it on the injected
 * HttpClient and parse a ServiceResponse envelope. ResolveTenantAsync instead reads the "data"
 * property of the JSON body itself. Login, 2FA and refresh first fill a blank HardwareId from
 * options, which changes the caller's request object. Only refresh keeps state: two static
 * dictionaries, shared by every instance in the process, serialize refreshes and briefly cache a
 * successful rotation.
 */
using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Text.Json;
using Syrilix.Tenant.Models.Tenant;
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.Auth;
using Syrilix.Authorization.Contracts.Models;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients;

public class AdminAuthClient : IAdminAuthClient
{
  // One semaphore per base address and refresh-token value; refreshes of the
  // same session run serially, different sessions stay fully concurrent.
  private static readonly ConcurrentDictionary<string, SemaphoreSlim> _refreshLocks = new(StringComparer.Ordinal);

  // Last successful rotation, keyed like the locks: callers that present the
  // same refresh token shortly after a successful rotation get that result
  // instead of sending the spent token again. A token value with no
  // successful refresh stays uncached, so a failed refresh is never replayed.
  private static readonly ConcurrentDictionary<string, (AuthResponse Response, DateTime At)> _recentRotations = new(StringComparer.Ordinal);

  /// <summary>
  /// A cached rotation is reused only while it is younger than this: stored at time t, a call at
  /// t+9.9 s gets it back, while a call at t+10 s goes to the server.
  /// </summary>
  private static readonly TimeSpan RotationReuseWindow = TimeSpan.FromSeconds(10);
  /// <summary>
  /// The sweep runs only on an insertion that takes the cache past 256 entries, so on the 257th.
  /// Below that, expired entries stay in the dictionary, and the age check in RefreshTokenAsync
  /// ignores them.
  /// </summary>
  private const int RecentRotationsSweepThreshold = 256;

  private readonly HttpClient _httpClient;
  /// <summary>
  /// May be null. In that case no hardware id or default tenant slug is filled in, and
  /// CreateRequest receives null options.
  /// </summary>
  private readonly IOptions<SyrilixAdminClientOptions>? _options;

  public AdminAuthClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
  {
    _httpClient = httpClient;
    _options = options;
  }

  public async Task<AuthResponse?> LoginAsync(AuthRequest request, CancellationToken ct = default)
  {
    var response = await LoginWithDetailsAsync(request, ct);
    // Any failure becomes null here. LoginWithDetailsAsync keeps the full envelope for callers
    // that need the server's status and message.
    return response.Status ? response.Data : null;
  }

  public async Task<ServiceResponse<AuthResponse>> LoginWithDetailsAsync(AuthRequest request, CancellationToken ct = default)
  {
    var options = _options?.Value;

    if (options is not null)
    {
      // A HardwareId the caller already set always wins over the configured one.
      if (string.IsNullOrWhiteSpace(request.HardwareId) && !string.IsNullOrWhiteSpace(options.HardwareId))
      {
        request.HardwareId = options.HardwareId;
      }

      // The default slug applies only when neither a TenantId nor a TenantSlug was given, so an
      // explicit tenant id is never paired with the default slug.
      if (request.TenantId is null && string.IsNullOrWhiteSpace(request.TenantSlug) && !string.IsNullOrWhiteSpace(options.DefaultTenantSlug))
      {
        request.TenantSlug = options.DefaultTenantSlug;
      }
    }

    // Tenant values are read after the defaults above, so CreateRequest sees the filled-in slug.
    using var req = AdminClientHttpHelper.CreateRequest(
        HttpMethod.Post, "api/auth/login", request, options,
        tenantId: request.TenantId, tenantSlug: request.TenantSlug);

    using var response = await _httpClient.SendAsync(req, ct);
    return await AdminClientHttpHelper.ParseServiceResponseAsync<AuthResponse>(response, ct);
  }

  public async Task<AuthResponse?> Verify2FaAsync(Verify2FaRequest request, CancellationToken ct = default)
  {
    var options = _options?.Value;

    // Unlike login, no tenant id or slug is passed to CreateRequest for this call.
    if (string.IsNullOrWhiteSpace(request.HardwareId))
    {
      if (!string.IsNullOrWhiteSpace(options?.HardwareId))
      {
        request.HardwareId = options.HardwareId;
      }
    }

    using var req = AdminClientHttpHelper.CreateRequest(
        HttpMethod.Post, "api/auth/verify-2fa", request, options);

    using var response = await _httpClient.SendAsync(req, ct);
    var result = await AdminClientHttpHelper.ParseServiceResponseAsync<AuthResponse>(response, ct);
    return result.Status ? result.Data : null;
  }

  public async Task<AuthResponse?> RefreshTokenAsync(RefreshTokenRequest request, CancellationToken ct = default)
  {
    // The semaphore serializes refreshes for the same session (keyed by the
    // base address and refresh-token value); different sessions stay fully
    // concurrent.
    var sourceRefreshToken = request.RefreshToken ?? string.Empty;
    // For example, base address B and token abc give the key "B|abc". A null or blank token gives
    // "B|", so all such refreshes share one lock and are never cached.
    var lockKey = $"{_httpClient.BaseAddress}|{sourceRefreshToken}";
    var tokenLock = _refreshLocks.GetOrAdd(lockKey, _ => new SemaphoreSlim(1, 1));
    // The wait comes before the try, so a cancellation while waiting throws without reaching
    // Release. This is correct, because the semaphore was not taken.
    await tokenLock.WaitAsync(ct);
    try
    {
      // Delegate to the most recent rotation of this exact token value.
      // Bounded by age so a token that legitimately fails later can't be
      // replayed.
      if (!string.IsNullOrWhiteSpace(sourceRefreshToken) &&
          _recentRotations.TryGetValue(lockKey, out var recent) &&
          DateTime.UtcNow - recent.At < RotationReuseWindow)
      {
        return recent.Response;
      }

      var options = _options?.Value;

      if (string.IsNullOrWhiteSpace(request.HardwareId))
      {
        if (!string.IsNullOrWhiteSpace(options?.HardwareId))
        {
          request.HardwareId = options.HardwareId;
        }
      }

      // The tenant id comes from the request, but the slug always comes from options, never from
      // the request.
      using var req = AdminClientHttpHelper.CreateRequest(
          HttpMethod.Post, "api/auth/refresh", request, options,
          tenantId: request.TenantId, tenantSlug: options?.DefaultTenantSlug);

      using var response = await _httpClient.SendAsync(req, ct);
      var result = await AdminClientHttpHelper.ParseServiceResponseAsync<AuthResponse>(response, ct);
      // A failed or empty result returns null and leaves the cache unchanged. The next caller with
      // the same token therefore sends it to the server again once it holds the lock.
      if (result.Status && result.Data is not null)
      {
        if (!string.IsNullOrWhiteSpace(sourceRefreshToken))
        {
          var now = DateTime.UtcNow;
          _recentRotations[lockKey] = (result.Data, now);
          // Bounded sweep: entries expire by age, so prune eagerly once the
          // cache grows past a sane ceiling (keys vary per session/tenant).
          if (_recentRotations.Count > RecentRotationsSweepThreshold)
          {
            foreach (var stale in _recentRotations)
            {
              // Removes only entries at least 15 s old, the 10 s window plus a 5 s margin. Entries
              // aged 10 to 15 s are already unusable but are kept until a later sweep.
              // ConcurrentDictionary allows removal while it is being enumerated.
              if (now - stale.Value.At >= RotationReuseWindow + TimeSpan.FromSeconds(5))
              {
                _recentRotations.TryRemove(stale.Key, out _);
              }
            }
          }
        }

        return result.Data;
      }

      return null;
    }
    finally
    {
      // Never-rotated keys leak one idle semaphore for the process lifetime;
      // bounded by distinct stale-token values this admin app sees.
      tokenLock.Release();
    }
  }

  public async Task<ResolveTenantResponse?> ResolveTenantAsync(string slug, CancellationToken ct = default)
  {
    // Anonymous — the operator is still being identified, there is no token
    // to send yet.
    var httpResponse = await _httpClient.GetAsync($"api/tenants/resolve/{slug}", ct);
    // Any non-success status maps to null. Error bodies are not parsed here.
    if (!httpResponse.IsSuccessStatusCode)
    {
      return null;
    }

    using var body = await httpResponse.Content.ReadAsStreamAsync(ct);
    using var doc = await JsonDocument.ParseAsync(body, cancellationToken: ct);
    // A success body without a root "data" property yields null. TryGetProperty throws if the root
    // is not a JSON object.
    return doc.RootElement.TryGetProperty("data", out var dataElement)
        ? JsonSerializer.Deserialize<ResolveTenantResponse>(dataElement.GetRawText(), JsonHelper.DefaultOptions)
        : null;
  }

  public async Task<ServiceResponse<bool>> ForgotPasswordAsync(AdminForgotPasswordRequest request, CancellationToken ct = default)
  {
    using var req = AdminClientHttpHelper.CreateRequest(
        HttpMethod.Post, "api/auth/forgot-password", request, _options?.Value,
        tenantId: request.TenantId, tenantSlug: request.TenantSlug);

    using var response = await _httpClient.SendAsync(req, ct);
    return await AdminClientHttpHelper.ParseServiceResponseAsync<bool>(response, ct);
  }

  public async Task<ServiceResponse<bool>> ResetPasswordAsync(AdminResetPasswordRequest request, CancellationToken ct = default)
  {
    using var req = AdminClientHttpHelper.CreateRequest(
        HttpMethod.Post, "api/auth/reset-password", request, _options?.Value,
        tenantId: request.TenantId, tenantSlug: request.TenantSlug);

    using var response = await _httpClient.SendAsync(req, ct);
    return await AdminClientHttpHelper.ParseServiceResponseAsync<bool>(response, ct);
  }

  /// <summary>
  /// The token and tenant come from the caller on each call. Unlike login, no option defaults are
  /// applied to the request.
  /// </summary>
  public async Task<ServiceResponse<bool>> ChangePasswordAsync(AccountChangePasswordRequest request, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default)
  {
    using var req = AdminClientHttpHelper.CreateRequest(
        HttpMethod.Post, "api/auth/change-password", request, _options?.Value,
        authToken: authToken, tenantId: tenantId);

    using var response = await _httpClient.SendAsync(req, ct);
    return await AdminClientHttpHelper.ParseServiceResponseAsync<bool>(response, ct);
  }

  public async Task<ServiceResponse<UserProfileDto>> GetProfileAsync(string? authToken = null, Guid? tenantId = null, CancellationToken ct = default)
  {
    using var req = AdminClientHttpHelper.CreateRequest(
        HttpMethod.Get, "api/auth/profile", null, _options?.Value,
        authToken: authToken, tenantId: tenantId);

    using var response = await _httpClient.SendAsync(req, ct);
    return await AdminClientHttpHelper.ParseServiceResponseAsync<UserProfileDto>(response, ct);
  }

  public async Task<ServiceResponse<UserProfileDto>> UpdateProfileAsync(UpdateUserProfileRequest request, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default)
  {
    using var req = AdminClientHttpHelper.CreateRequest(
        HttpMethod.Put, "api/auth/profile", request, _options?.Value,
        authToken: authToken, tenantId: tenantId);

    using var response = await _httpClient.SendAsync(req, ct);
    return await AdminClientHttpHelper.ParseServiceResponseAsync<UserProfileDto>(response, ct);
  }

  public async Task<ServiceResponse<bool>> UnlockAsync(string password, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default)
  {
    using var req = AdminClientHttpHelper.CreateRequest(
        HttpMethod.Post, "api/auth/unlock", new AdminUnlockRequest { Password = password }, _options?.Value,
        authToken: authToken, tenantId: tenantId);

    using var response = await _httpClient.SendAsync(req, ct);
    return await AdminClientHttpHelper.ParseServiceResponseAsync<bool>(response, ct);
  }

  public async Task<ServiceResponse<bool>> ValidateTenantAsync(Guid tenantId, string appCode = "ERP", CancellationToken ct = default)
  {
    // A blank appCode falls back to "ERP"; otherwise it is trimmed and escaped, so " my app "
    // becomes "my%20app". The Guid needs no escaping.
    var safeApp = string.IsNullOrWhiteSpace(appCode) ? "ERP" : Uri.EscapeDataString(appCode.Trim());
    var url = $"api/auth/validate-tenant?tenantId={tenantId}&appCode={safeApp}";
    using var req = AdminClientHttpHelper.CreateRequest(
        HttpMethod.Get, url, null, _options?.Value,
        tenantId: tenantId);

    using var response = await _httpClient.SendAsync(req, ct);
    return await AdminClientHttpHelper.ParseServiceResponseAsync<bool>(response, ct);
  }
}
