using System;
using System.Collections.Generic;
using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Models.Admin.Client;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Service for local persistence management of products and clients.
/// </summary>
public interface ILocalPersistenceService
{
    /// <summary>
    /// Initializes the local database and creates object stores if they do not exist.
    /// </summary>
    Task InitializeAsync();

    /// <summary>
    /// Saves the full product catalog.
    /// </summary>
    Task SaveProductsAsync(IEnumerable<ProductModel> products);

    /// <summary>
    /// Retrieves the full locally stored product catalog.
    /// </summary>
    Task<List<ProductModel>> GetProductsAsync();

    /// <summary>
    /// Retrieves a product by its unique code.
    /// </summary>
    Task<ProductModel?> GetProductByCodeAsync(int code);

    /// <summary>
    /// Retrieves a product by its barcode.
    /// </summary>
    Task<ProductModel?> GetProductByBarcodeAsync(string barcode);

    /// <summary>
    /// Searches products by description or code.
    /// </summary>
    Task<List<ProductModel>> SearchProductsAsync(string query);

    /// <summary>
    /// Saves the full client catalog.
    /// </summary>
    Task SaveClientsAsync(IEnumerable<ClientItem> clients);

    /// <summary>
    /// Retrieves the full locally stored client catalog.
    /// </summary>
    Task<List<ClientItem>> GetClientsAsync();

    /// <summary>
    /// Searches clients by name, tax ID, or code.
    /// </summary>
    Task<List<ClientItem>> SearchClientsAsync(string query);

    /// <summary>
    /// Persists a pending offline sale in the sales sync queue.
    /// </summary>
    Task SavePendingSaleAsync(SaveSaleRequest sale);

    /// <summary>
    /// Retrieves all pending offline sales not yet synced with the server.
    /// </summary>
    Task<List<SaveSaleRequest>> GetPendingSalesAsync();

    /// <summary>
    /// Deletes a specific pending sale by ID after successful sync.
    /// </summary>
    Task DeletePendingSaleAsync(Guid id);

    /// <summary>
    /// Deletes a specific pending sale by ID after successful sync (alias for flexibility).
    /// </summary>
    Task RemovePendingSaleAsync(string id);

    /// <summary>
    /// Clears the entire local database.
    /// </summary>
    Task ClearAllDataAsync();

    /// <summary>
    /// Saves an item (serialized object) under the given key.
    /// </summary>
    Task SetItemAsync<T>(string key, T value);

    /// <summary>
    /// Retrieves an item (serialized object) stored under the given key.
    /// </summary>
    Task<T?> GetItemAsync<T>(string key);

    /// <summary>
    /// Removes an item stored under the given key.
    /// </summary>
    Task RemoveItemAsync(string key);
}
