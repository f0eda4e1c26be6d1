/*
 * Works out which tenant this client runs for and caches the answer. A configured License:TenantId
 * comes first and is looked up by id through the license HttpClient. Without it, the first label
 * of the host name is sent to the subdomain resolver. A successful lookup, or a fall-through with
 * no tenant, is cached for later calls. A failed lookup by configured id returns a placeholder
 * that is not cached.
 */
using Syrilix.Tenant.Models.Tenant;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using System.Net.Http.Json;
using Syrilix.Shared.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Tenant.Client.Services.Tenant;

/// <summary>
/// Manages the client-side state for the currently resolved tenant
/// </summary>
public class TenantStateService : ITenantStateService
{
    private readonly IConfiguration _configuration;
    private readonly NavigationManager _navigationManager;
    private readonly HttpClient _licenseHttpClient;
    
    private ResolveTenantResponse _cachedTenant;
    private bool _isResolved;

    public TenantStateService(
        IConfiguration configuration, 
        NavigationManager navigationManager,
        IHttpClientFactory httpClientFactory)
    {
        _configuration = configuration;
        _navigationManager = navigationManager;
        _licenseHttpClient = httpClientFactory.CreateClient("SyrilixAPI.License");
    }

    public async Task<ResolveTenantResponse> GetCurrentTenantAsync(CancellationToken ct = default)
    {
        // A cached null is returned here too, so an unresolved tenant is not looked up again.
        if (_isResolved)
            return _cachedTenant;
            
        // 1. Try License:TenantId
        var localConfigId = _configuration["License:TenantId"];
        // A value that is not a GUID counts as missing, and control falls through to the subdomain
        // route.
        if (!string.IsNullOrWhiteSpace(localConfigId) && Guid.TryParse(localConfigId, out var localTenantId))
        {
            try
            {
                var result = await _licenseHttpClient.GetFromJsonAsync<ServiceResponse<ResolveTenantResponse>>(
                    $"api/tenant/resolve-id/{localTenantId}", ct);
                    
                // The null check covers an empty body. Only a successful ServiceResponse marks the
                // tenant as resolved.
                if (result?.Status == true)
                {
                    _cachedTenant = result.Data;
                    _isResolved = true;
                    return _cachedTenant;
                }
            }
            catch { /* Fallback if offline/error */ }

            // If remote fails, create a minimal representation
            _cachedTenant = new ResolveTenantResponse
            {
                Id = localTenantId,
                Name = "Cargando..."
            };
            // _isResolved stays false here, so each later call retries the remote lookup and
            // replaces the placeholder once it succeeds.
            return _cachedTenant;
        }

        // 2. Try Subdomain (only if 1 is not set)
        string subdomain = null;
        try
        {
            // If parsing fails, subdomain stays null and the method ends with the unresolved
            // result.
            var uri = new Uri(_navigationManager.BaseUri);
            subdomain = uri.Host;
        }
        catch { /* Ignore */ }

        // A host without a dot, such as "localhost", is never sent to the resolver.
        if (!string.IsNullOrEmpty(subdomain) && subdomain.Contains('.'))
        {
            var part = subdomain.Split('.')[0];
            if (!new[] { "www", "admin", "api", "localhost" }.Contains(part, StringComparer.OrdinalIgnoreCase))
            {
                try
                {
                    var result = await _licenseHttpClient.GetFromJsonAsync<ServiceResponse<ResolveTenantResponse>>(
                        $"api/tenant/resolve/{part}", ct);
                        
                    if (result?.Status == true)
                    {
                        _cachedTenant = result.Data;
                        _isResolved = true;
                        return _cachedTenant;
                    }
                }
                catch { /* Ignore */ }
            }
        }

        // Neither route found a tenant, so null is cached and later calls skip the network.
        _isResolved = true;
        return null;
    }

    public async Task<Guid?> GetCurrentTenantIdAsync(CancellationToken ct = default)
    {
        var tenant = await GetCurrentTenantAsync(ct);
        // Null when no tenant was resolved. With the placeholder, this still yields the configured
        // id.
        return tenant?.Id;
    }
}
