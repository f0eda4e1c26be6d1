using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Shared;
using Microsoft.Extensions.Logging;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Service that orchestrates the synchronization of device catalogs (products, clients, company)
/// between the remote server and the local persistence repository.
/// </summary>
public class CatalogSyncService(
  IProductService productService,
  IClientService clientService,
  ILocalPersistenceService localPersistence,
  ICompanyService companyService,
  ILogger<CatalogSyncService> logger) : ICatalogSyncService
{
  private readonly IProductService _productService = productService;
  private readonly IClientService _clientService = clientService;
  private readonly ILocalPersistenceService _localPersistence = localPersistence;
  private readonly ICompanyService _companyService = companyService;
  private readonly ILogger<CatalogSyncService> _logger = logger;
  /// <summary>
  /// Gets whether a synchronization is currently running.
  /// </summary>
  public bool IsSyncing { get; private set; }

  /// <summary>
  /// Starts a complete download and synchronization of active products, clients and company configuration.
  /// </summary>
  /// <param name="ct">Cancellation token.</param>
  /// <returns>Service response with sync result status.</returns>
  public async Task<ServiceResponse<bool>> SyncAllAsync(CancellationToken ct = default)
  {
    // A second call while a sync is running returns an error at once; it does not wait for the
    // running sync or queue behind it.
    if (IsSyncing)
    {
      return new ServiceResponse<bool>().AddError("Sincronización ya en curso");
    }

    try
    {
      // The flag is set inside the try so the finally clears it on every exit, including an early
      // error return or an exception.
      IsSyncing = true;
      _logger.LogInformation("Iniciando sincronización completa de catálogos...");

      // The three steps run in sequence, and each runs even if an earlier one failed, because each
      // reports failure as a response instead of throwing. A failed product sync still refreshes
      // clients and company.
      var productsRes = await SyncProductsAsync(ct);
      var clientsRes = await SyncClientsAsync(ct);
      var companyRes = await SyncCompanyAsync(ct);

      // Any single failure skips the timestamp, so LastCatalogSync only records runs where all
      // three catalogs were saved.
      if (!productsRes.Status || !clientsRes.Status || !companyRes.Status)
      {
        return new ServiceResponse<bool>().AddError("Error parcial en la sincronización de catálogos");
      }

      // Persist sync timestamp in local cache
      await _localPersistence.SetItemAsync("LastCatalogSync", DateTime.Now);

      return new ServiceResponse<bool> { Data = true };
    }
    finally
    {
      IsSyncing = false;
    }
  }

  /// <summary>
  /// Downloads products from server and caches them in local database.
  /// </summary>
  public async Task<ServiceResponse<bool>> SyncProductsAsync(CancellationToken ct = default)
  {
    try
    {
      _logger.LogInformation("Sincronizando productos...");
      // Only page 0 is requested, so one run caches at most PageSize active products.
      var request = new SearchProductRequest 
      { 
        Active = true,
        PageSize = 5000, // Bulk download for optimal cache
        PageIndex = 0
      };
      var response = await _productService.SearchProductsAsync(request, ct);

      if (response.Status && response.Data != null)
      {
        // Select is lazy, so this mapping runs while SaveProductsAsync enumerates it. IsExempt
        // holds only when Iva is exactly 0, so 21 is taxed and 0 is exempt. IsService needs an
        // exact, case-sensitive match on "Service".
        var localProducts = response.Data.Items.Select(item => new ProductModel
        {
          ProductId = item.ProductId,
          ProductCode = item.ProductCode,
          Description = item.Name,
          Price = item.Price,
          TaxRate = item.Iva,
          UnitAbbreviation = item.UnitName ?? string.Empty,
          IsExempt = item.Iva == 0m,
          Barcode = item.Barcode,
          IsPromo = item.Promotion,
          IsService = item.ProductTypeCode == "Service"
        });

        await _localPersistence.SaveProductsAsync(localProducts);
        // TotalCount is the server's total across pages, not the number of items saved from this
        // page.
        _logger.LogInformation("Sincronizados {Count} productos", response.Data.TotalCount);
        return new ServiceResponse<bool> { Data = true };
      }

      return new ServiceResponse<bool>().AddError(response.Message ?? "Error al obtener productos del servidor");
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Error sincronizando productos");
      // Cancellation is also caught here and becomes an error response, so SyncAllAsync still goes
      // on to the next step.
      return new ServiceResponse<bool>().AddError(ex.Message);
    }
  }

  /// <summary>
  /// Downloads clients from server and caches them in local database.
  /// </summary>
  public async Task<ServiceResponse<bool>> SyncClientsAsync(CancellationToken ct = default)
  {
    try
    {
      _logger.LogInformation("Sincronizando clientes...");
      var request = new SearchClientRequest 
      { 
        Active = true,
        PageSize = 5000, // Bulk download for optimal cache
        PageIndex = 0
      };
      var response = await _clientService.SearchClientsAsync(request, ct);

      if (response.Status && response.Data != null)
      {
        // The client items are saved as the server returned them, with no local mapping.
        await _localPersistence.SaveClientsAsync(response.Data.Items);
        _logger.LogInformation("Sincronizados {Count} clientes", response.Data.TotalCount);
        return new ServiceResponse<bool> { Data = true };
      }

      return new ServiceResponse<bool>().AddError(response.Message ?? "Error al obtener clientes del servidor");
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Error sincronizando clientes");
      return new ServiceResponse<bool>().AddError(ex.Message);
    }
  }

  /// <summary>
  /// Downloads fiscal company configuration and caches it locally (offline mirror).
  /// </summary>
  public async Task<ServiceResponse<bool>> SyncCompanyAsync(CancellationToken ct = default)
  {
    try
    {
      _logger.LogInformation("Sincronizando configuración de empresa...");
      var response = await _companyService.GetCompanyAsync(null, ct);

      if (response.Status && response.Data != null)
      {
        // Save company configuration in the local offline cache
        await _localPersistence.SetItemAsync("OfflineCompany", response.Data);
        _logger.LogInformation("Sincronizada configuración de empresa offline.");
        return new ServiceResponse<bool> { Data = true };
      }

      return new ServiceResponse<bool>().AddError(response.Message ?? "Error al obtener empresa del servidor");
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Error sincronizando configuración de empresa");
      return new ServiceResponse<bool>().AddError(ex.Message);
    }
  }
}
