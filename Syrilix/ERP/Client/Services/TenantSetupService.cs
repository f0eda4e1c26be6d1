using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using Syrilix.Shared.Models;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Service for setting up and managing the client tenant identifier.
/// Persists the tenant ID in secure storage, preferences and a local file across sessions.
/// </summary>
public class TenantSetupService(HttpClient httpClient, ISecureStorageService secureStorage) : ITenantSetupService
{
  private readonly HttpClient _httpClient = httpClient;
  private readonly ISecureStorageService _secureStorage = secureStorage;

  /// <summary>
  /// Occurs when the configured tenant ID changes, prompting HttpClient default headers rebind.
  /// </summary>
  public static event Action? OnTenantChanged;

  /// <inheritdoc />
  public async Task<ServiceResponse<bool>> ValidateTenantExistsAsync(Guid tenantId, CancellationToken ct = default)
  {
    try
    {
      // Public endpoint (claims-free context)
      var response = await _httpClient.GetAsync($"auth/validate-tenant?tenantId={tenantId}&appCode=ERP", ct);
      
      if (response.IsSuccessStatusCode)
      {
        var result = await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct);
        return result ?? new ServiceResponse<bool>().AddError(Err.Net.ResponseProcessingError);
      }

      // A non-success body that is not valid JSON throws here and is turned into an error response
      // by the catch.
      var error = await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct);
      return error ?? new ServiceResponse<bool>().AddError($"Error de validación: {response.StatusCode}");
    }
    catch (Exception ex)
    {
      return new ServiceResponse<bool>().AddError(ex);
    }
  }

  /// <inheritdoc />
  public async Task SaveTenantIdAsync(Guid tenantId)
  {
    // Save locally to persistent secure storage
    await _secureStorage.SetAsync("TenantId", tenantId.ToString());

    // Save into auxiliary 'Preferences' store
    try
    {
      // A failure in this store is ignored, so it may lack a value the secure store holds.
      Preferences.Default.Set("TenantId", tenantId.ToString());
    }
    catch { }

    // Save into plain physical configuration file as ultimate fallback for offline sessions
    try
    {
      var baseDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SyrilixCore");
      Directory.CreateDirectory(baseDir);
      var path = Path.Combine(baseDir, "tenant.cfg");
      // The file is overwritten, so it only ever holds the latest tenant ID.
      await File.WriteAllTextAsync(path, tenantId.ToString());
    }
    catch { }

    // The event fires after all three stores have been attempted, whether or not the last two
    // succeeded.
    OnTenantChanged?.Invoke();
  }

  /// <inheritdoc />
  public async Task ClearTenantIdAsync()
  {
    // As with saving, only the secure-storage call can abort the clear before the event fires.
    await _secureStorage.RemoveAsync("TenantId");

    try
    {
      Preferences.Default.Remove("TenantId");
    }
    catch { }

    try
    {
      var baseDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SyrilixCore");
      var path = Path.Combine(baseDir, "tenant.cfg");
      if (File.Exists(path))
      {
        File.Delete(path);
      }
    }
    catch { }

    OnTenantChanged?.Invoke();
  }
}
