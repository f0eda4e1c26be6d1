/*
 * Prepares each outgoing request in the HttpClient pipeline and then sends it. It attaches or
 * clears the bearer token based on the path and the Accept header, and adds device id,
 * impersonation and tenant headers. A buffered copy of the prepared request is kept so that it can
 * be rebuilt and sent again. On a 401 it refreshes the token under a lock shared by every instance
 * and replays the copy once. On an HttpRequestException for a read-only method it waits and
 * resends, with at most three passes in total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Security;
using Syrilix.ERP.Desk.Core.Client.Services;
using Syrilix.Shared.Models;
using Syrilix.Shared.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace Syrilix.ERP.Desk.Handlers;

/// <summary>
/// Custom HTTP handler that automates token attachment and refresh.
/// It integrates with the authentication service to silently acquire new tokens on 401 responses.
/// </summary>
public class CustomHttpHandler : DelegatingHandler
{
    /// <summary>
    /// IAuthService is resolved from this provider on every send.
    /// </summary>
    private readonly IServiceProvider _serviceProvider;
    private readonly IAuthStateService _authStateService;
    private readonly IImpersonationService _impersonationService;
    private readonly IClientTenantProvider _tenantProvider;
    /// <summary>
    /// This is static, so only one token refresh runs at a time across every handler instance, and
    /// requests that get a 401 together wait in line for it.
    /// </summary>
    private static readonly SemaphoreSlim _refreshLock = new(1, 1);
    /// <summary>
    /// Set to true on the buffered copy once it is about to be replayed after a refresh; while it
    /// is true, a second refresh is never started for that request.
    /// </summary>
    private static readonly HttpRequestOptionsKey<bool> _isRetriedKey = new("Syrilix_TokenRefreshed");
    /// <summary>
    /// No bearer header is added for these paths; matching is a case-insensitive substring test on
    /// the path, so "api/auth/login" matches "auth/login".
    /// </summary>
    private static readonly string[] _authExcludedPaths = ["auth/validate", "auth/login", "auth/verify-2fa", "auth/refresh-token", "auth/refresh"];
    /// <summary>
    /// The Authorization header is cleared for these paths when no bearer was attached;
    /// "auth/validate" is left out of this list, so any header a caller set on it stays as is.
    /// </summary>
    private static readonly string[] _anonymousAuthPaths = ["auth/login", "auth/verify-2fa", "auth/refresh-token", "auth/refresh", "auth/forgot-password", "auth/reset-password"];
    /// <summary>
    /// A 401 from any of these paths is returned without a refresh attempt, so a failing login,
    /// refresh or logout call never starts a refresh itself.
    /// </summary>
    private static readonly string[] _refreshExcludedPaths = ["auth/login", "auth/verify-2fa", "auth/validate", "auth/refresh-token", "auth/refresh", "auth/logout", "auth/unlock", "auth/forgot-password", "auth/reset-password"];
    /// <summary>
    /// Kept per instance and filled on first use; it stays null while DeviceIdentifierService
    /// reports it is unavailable, so later sends look it up again.
    /// </summary>
    private string? _cachedHardwareId;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomHttpHandler" /> class.
    /// </summary>
    /// <param name="serviceProvider">The service provider.</param>
    /// <param name="authStateService">The authentication state service.</param>
    /// <param name="impersonationService">The impersonation service.</param>
    /// <param name="tenantProvider">The tenant provider.</param>
    public CustomHttpHandler(
        IServiceProvider serviceProvider,
        IAuthStateService authStateService,
        IImpersonationService impersonationService,
        IClientTenantProvider tenantProvider)
    {
        _serviceProvider = serviceProvider;
        _authStateService = authStateService;
        _impersonationService = impersonationService;
        _tenantProvider = tenantProvider;
    }

    /// <inheritdoc/>
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var authService = _serviceProvider.GetRequiredService<IAuthService>();

        var requestPath = (request.RequestUri?.AbsolutePath ?? string.Empty).TrimStart('/');
        var acceptsBinaryFileResponse = request.Headers.Accept.Any(header =>
            string.Equals(header.MediaType, "*/*", StringComparison.OrdinalIgnoreCase)
            || header.MediaType.StartsWith("image/", StringComparison.OrdinalIgnoreCase)
            || string.Equals(header.MediaType, "application/octet-stream", StringComparison.OrdinalIgnoreCase));

        // 1. Automation: Only attach bearer token if it's not an auth-lifestyle endpoint and not a binary file request
        var token = await authService.GetTokenAsync();
        if (!string.IsNullOrEmpty(token) && !_authExcludedPaths.Any(p => requestPath.Contains(p, StringComparison.OrdinalIgnoreCase)) && !acceptsBinaryFileResponse)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
        else if (_anonymousAuthPaths.Any(p => requestPath.Contains(p, StringComparison.OrdinalIgnoreCase)))
        {
            // Removes any caller-set header so that login, reset and refresh calls go out
            // anonymous whenever no bearer was attached.
            request.Headers.Authorization = null;
        }

        // 1.1. Attach device identifier (only to auth/security-sensitive endpoints, cached for performance)
        if (_cachedHardwareId == null && DeviceIdentifierService.IsAvailable())
        {
            _cachedHardwareId = await DeviceIdentifierService.GetHardwareIdAsync();
        }
        // The device id goes only to paths containing "auth/", "security/" or "files/"; removing
        // it first leaves a single value even if the caller already set one.
        if (!string.IsNullOrEmpty(_cachedHardwareId) && (
            requestPath.Contains("auth/", StringComparison.OrdinalIgnoreCase) ||
            requestPath.Contains("security/", StringComparison.OrdinalIgnoreCase) ||
            requestPath.Contains("files/", StringComparison.OrdinalIgnoreCase)))
        {
            request.Headers.Remove("X-Device-Id");
            request.Headers.TryAddWithoutValidation("X-Device-Id", _cachedHardwareId);
        }

        // 2. Attach Impersonation Context
        if (_impersonationService.IsImpersonating)
        {
            // Removing each header before adding it keeps one value per header even when the
            // caller already set some of them.
            request.Headers.Remove("X-Tenant-Id");
            request.Headers.Remove("X-Request-Tenant-Id");
            request.Headers.Remove(AuthenticationConstants.ImpersonationCodeHeader);

            // X-Tenant-Id carries the tenant from the tenant provider, while the impersonated
            // tenant id goes into both X-Request-Tenant-Id and the impersonation code header.
            request.Headers.TryAddWithoutValidation("X-Tenant-Id", _tenantProvider.GetTenantId().ToString());
            // Requires ImpersonatedTenantId to have a value whenever IsImpersonating is true,
            // because .Value throws otherwise.
            request.Headers.TryAddWithoutValidation("X-Request-Tenant-Id", _impersonationService.ImpersonatedTenantId!.Value.ToString());
            request.Headers.TryAddWithoutValidation(
                AuthenticationConstants.ImpersonationCodeHeader,
                _impersonationService.ImpersonatedTenantId!.Value.ToString());
        }
        
        // Ensure the active tenant code is attached to every outgoing request
        request.Headers.Remove(AuthenticationConstants.TenantCodeHeader);

        // The tenant code header was removed above in every case, so a request with no active code
        // carries no such header.
        var activeTenantCode = _tenantProvider.GetTenantCodeOrNull();
        if (!string.IsNullOrEmpty(activeTenantCode))
        {
            request.Headers.TryAddWithoutValidation(AuthenticationConstants.TenantCodeHeader, activeTenantCode);
        }

        // Clone for safe replay after refresh
        var cloned = await CloneHttpRequestMessageAsync(request);
        if (Uri.TryCreate(ApiEndpoints.BaseApiUrl, UriKind.Absolute, out var baseApiUri)
            && request.RequestUri is { IsAbsoluteUri: false }
            && request.RequestUri.OriginalString.StartsWith("api/", StringComparison.OrdinalIgnoreCase))
        {
            cloned.RequestUri = new Uri(baseApiUri, request.RequestUri.OriginalString);
        }
        else
        {
            cloned.RequestUri = request.RequestUri;
        }

        // A pass ends in one of three ways: it returns, it continues after a refresh or a
        // network-error retry, or an exception escapes the catch filter.
        const int maxRetries = 3;
        for (int i = 0; i < maxRetries; i++)
        {
            try
            {
                // The first pass sends the prepared request itself; each later pass sends a new
                // message rebuilt from the buffered copy.
                HttpResponseMessage response = await base.SendAsync(request, cancellationToken);

                // Every status other than 401, including 5xx, is handed back to the caller
                // unchanged.
                if (response.StatusCode != HttpStatusCode.Unauthorized)
                {
                    return response;
                }

                // Make sure the refresh process is not triggered on the already retried request, or on refresh endpoints scoped to http status unauthorized
                if (!cloned.Options.TryGetValue(_isRetriedKey, out var isRetried) || !isRetried)
                {
                    // A refresh is tried only when the copy is not yet marked as retried and the
                    // path is not on the refresh-excluded list, so a second 401 after a replay
                    // falls through to the empty 401 below.
                    if (!_refreshExcludedPaths.Any(p => requestPath.Contains(p, StringComparison.OrdinalIgnoreCase)))
                    {
                        System.Diagnostics.Debug.WriteLine("[CustomHttpHandler] Received 401 from server, attempting automated silent refresh...");

                        // The wait happens before the try block, so a cancelled wait throws
                        // without calling Release on a lock it never took.
                        await _refreshLock.WaitAsync(cancellationToken);
                        try
                        {
                            // Attempt refresh
                            var refreshResult = await authService.RefreshTokenAsync();

                            // A null result or a Status other than true skips the replay and ends
                            // in the empty 401 below.
                            if (refreshResult?.Status == true)
                            {
                                // Get the new token
                                var newToken = await authService.GetTokenAsync();
                                if (!string.IsNullOrEmpty(newToken))
                                {
                                    // Clone and mark as retried to prevent infinite loops
                                    cloned.Options.Set(_isRetriedKey, true);

                                    // The token is read again into token, and that value becomes
                                    // the bearer header on the copy.
                                    token = await authService.GetTokenAsync();
                                    if (!string.IsNullOrEmpty(token))
                                    {
                                        cloned.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

                                        System.Diagnostics.Debug.WriteLine("[CustomHttpHandler] Token successfully refreshed silently. Retrying original request...");

                                        // Retry the request with the new token
                                        response.Dispose();
                                        // CloneHttpRequestMessageAsync copies Options, so the
                                        // rebuilt message keeps the retried mark; continue still
                                        // runs the finally block, which releases the lock before
                                        // the next pass.
                                        request = await CloneHttpRequestMessageAsync(cloned);
                                        continue;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            _refreshLock.Release();
                        }
                    }
                }

                // This point is reached when the request was already replayed, its path is
                // refresh-excluded, or the refresh or token lookup failed; the caller then gets a
                // new 401 with an empty body instead of the server's response.
                System.Diagnostics.Debug.WriteLine("[CustomHttpHandler] Silent token refresh failed or not applicable. Returning 401 Unauthorized.");

                // If refresh fails or is not applicable, return the 401 Unauthorized
                return new HttpResponseMessage(HttpStatusCode.Unauthorized)
                {
                    Content = new StringContent(string.Empty)
                };
            }
            catch (HttpRequestException ex) when (i < maxRetries - 1 && IsSafeRetryMethod(cloned.Method))
            {
                // Only an HttpRequestException on a safe method, and never on the last pass, lands
                // here; any other exception goes straight to the caller.
                System.Diagnostics.Debug.WriteLine($"[CustomHttpHandler] HttpRequestException on attempt {i + 1}, retrying: {ex.Message}");
                // The wait grows with each pass: 500 ms after the first failure and 1000 ms after
                // the second.
                await Task.Delay(500 * (i + 1), cancellationToken);
                // Each retry sends a new message rebuilt from the buffered copy, using its
                // absolute URI.
                request = await CloneHttpRequestMessageAsync(cloned);
                request.RequestUri = cloned.RequestUri;

                // When signed in, the bearer is reset from the currently stored token, which picks
                // up any refresh another request made during the delay.
                if (_authStateService.IsAuthenticated)
                {
                    var latestToken = await authService.GetTokenAsync();
                    if (!string.IsNullOrEmpty(latestToken))
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", latestToken);
                    }
                }

                continue;
            }
        }

        // Reached only when the third pass ended in continue after a successful refresh; that
        // replay is sent with no further 401 or error handling.
        return await base.SendAsync(request, cancellationToken);
    }

    /// <summary>
    /// Clones an HttpRequestMessage. Note that the original stream will be fully buffered in memory.
    /// </summary>
    private static async Task<HttpRequestMessage> CloneHttpRequestMessageAsync(HttpRequestMessage req)
    {
        // The copy keeps the method, URI, version, headers, content bytes with their headers, and
        // options.
        var clone = new HttpRequestMessage(req.Method, req.RequestUri)
        {
            Version = req.Version
        };

        foreach (var header in req.Headers)
        {
            clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }

        if (req.Content != null)
        {
            // Reading the content here holds the whole body in memory once, and ByteArrayContent
            // lets the same bytes go out on every replay.
            var contentBytes = await req.Content.ReadAsByteArrayAsync();
            var clonedContent = new ByteArrayContent(contentBytes);

            foreach (var header in req.Content.Headers)
            {
                clonedContent.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            clone.Content = clonedContent;
        }

        foreach (var option in req.Options)
        {
            // Options are re-added under object-typed keys with the same names; the stored value
            // is still a bool, so TryGetValue with _isRetriedKey can read it.
            clone.Options.Set(new HttpRequestOptionsKey<object?>(option.Key), option.Value);
        }

        return clone;
    }

    private static bool IsSafeRetryMethod(HttpMethod method)
    {
        // Only GET, HEAD, OPTIONS and QUERY are retried after a network error; POST, PUT and other
        // methods surface the first failure.
        return method == HttpMethod.Get
               || method == HttpMethod.Head
               || method == HttpMethod.Options
               || string.Equals(method.Method, "QUERY", StringComparison.OrdinalIgnoreCase);
    }

    private static bool IsTransientGatewayStatus(HttpStatusCode statusCode)
    {
        return statusCode is
            HttpStatusCode.BadGateway or
            HttpStatusCode.ServiceUnavailable or
            HttpStatusCode.GatewayTimeout;
    }
}
