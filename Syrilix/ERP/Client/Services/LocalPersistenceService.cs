/*
 * Caches products, clients, sales waiting to be transmitted and JSON-serialized settings in a
 * local LiteDB file. Each data method first awaits EnsureInitializedAsync, which registers BSON id
 * mappings once per process and creates the folder and indexes. The work then runs through
 * ExecuteDbSafeAsync, which opens a fresh LiteDatabase for that one call and disposes it
 * afterwards. One static semaphore serializes initialization and all database work across every
 * instance, so this class holds at most one open connection at a time. An IOException is retried
 * with a short, growing delay.
 */
using System.IO;
using System.Text.Json;
using LiteDB;
using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Models.Admin.Client;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Service that uses LiteDB as high-performance edge caching storage for cloud resources and offline transmitted sales.
/// </summary>
public class LocalPersistenceService : ILocalPersistenceService
{
    /// <summary>
    /// Static, so shared by every instance; it is set only once index setup succeeds, so a failed
    /// setup is attempted again on the next call.
    /// </summary>
    private static bool _isInitialized;
    /// <summary>
    /// Kept apart from _isInitialized because BsonMapper.Global is process-wide: if index setup
    /// fails, a later retry skips registering the mappings a second time.
    /// </summary>
    private static bool _mappersRegistered;
    /// <summary>
    /// A count of 1 makes this an async lock, and it is not reentrant. ExecuteDbSafeAsync must
    /// never be called from inside an operation, and initialization must run before that lock is
    /// taken, which is why each method awaits EnsureInitializedAsync first.
    /// </summary>
    private static readonly SemaphoreSlim _semaphore = new(1, 1);

    /// <summary>
    /// The whole operation runs inside the retry, so an IOException thrown partway through reruns
    /// it on a new connection. Operations must therefore tolerate being repeated, which upserts and
    /// deletes do. On the third attempt the IOException is not filtered and propagates to the
    /// caller.
    /// </summary>
    private static async Task<T> ExecuteDbSafeAsync<T>(Func<LiteDatabase, T> operation)
    {
        await _semaphore.WaitAsync();
        try 
        {
            for (int attempt = 1; attempt <= 3; attempt++)
            {
                try 
                {
                    // Construct direct LiteDatabase connected via centralized factory to ensure settings sync and proper disposal
                    using var db = new LiteDatabase(LiteDbDatabaseFactory.ConnectionString);
                    return operation(db);
                }
                catch (IOException) when (attempt < 3)
                {
                    // The delay is 60 ms after the first failure and 120 ms after the second; the
                    // semaphore stays held while waiting, so other callers queue behind it.
                    await Task.Delay(60 * attempt);
                }
            }
            
            using var finalDb = new LiteDatabase(LiteDbDatabaseFactory.ConnectionString);
            return operation(finalDb);
        }
        finally
        {
            // Released in finally so an exception from the operation or from the last attempt
            // cannot leave the lock held and block every later call.
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Wraps the action in a function returning a dummy value so it shares the same locking and
    /// retry path.
    /// </summary>
    private static Task ExecuteDbSafeAsync(Action<LiteDatabase> operation)
    {
        return ExecuteDbSafeAsync<bool>(db => {
            operation(db);
            return true;
        });
    }

    public async Task InitializeAsync()
    {
        // Unlocked fast path; both flags are checked again under the semaphore because two callers
        // can pass this line together.
        if (_isInitialized && _mappersRegistered) return;
        
        await _semaphore.WaitAsync();
        try
        {
            // Mapping these properties as ids makes them the document _id, so Upsert replaces by
            // ProductId, ClientId, Id or Key, and FindById and Delete(id) look them up directly.
            if (!_mappersRegistered)
            {
                // Configure LiteDB BSON mappings for strongly-typed shared models
                BsonMapper.Global.Entity<ProductModel>()
                    .Id(p => p.ProductId);

                BsonMapper.Global.Entity<ClientItem>()
                    .Id(c => c.ClientId);

                BsonMapper.Global.Entity<OfflinePendingSaleItem>()
                    .Id(s => s.Id);

                BsonMapper.Global.Entity<LocalSetting>()
                    .Id(s => s.Key);

                _mappersRegistered = true;
            }

            // Returning here still releases the semaphore through finally.
            if (_isInitialized) return;

            // Ensure directory exists
            var dir = Path.GetDirectoryName(LiteDbDatabaseFactory.DatabasePath);
            // GetDirectoryName can return null or empty, for example for a bare file name, so the
            // folder is created only when there is one to create.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Uses the same retry scheme as ExecuteDbSafeAsync; a third IOException escapes and
            // leaves _isInitialized false.
            for (int attempt = 1; attempt <= 3; attempt++)
            {
                try
                {
                    using var db = new LiteDatabase(LiteDbDatabaseFactory.ConnectionString);

                    // Setup Products collection
                    var products = db.GetCollection<ProductModel>("products");
                    // EnsureIndex creates an index only if it is missing, so rerunning
                    // initialization on an existing file is harmless.
                    products.EnsureIndex(x => x.ProductCode);
                    products.EnsureIndex(x => x.Barcode);
                    products.EnsureIndex(x => x.Description);

                    // Setup Clients collection
                    var clients = db.GetCollection<ClientItem>("clients");
                    clients.EnsureIndex(x => x.Name);
                    clients.EnsureIndex(x => x.CuitOrCuil);

                    // Setup Pending Sales collection
                    var sales = db.GetCollection<OfflinePendingSaleItem>("pending_sales");
                    sales.EnsureIndex(x => x.CreatedAt);

                    break;
                }
                catch (IOException) when (attempt < 3)
                {
                    await Task.Delay(60 * attempt);
                }
            }

            _isInitialized = true;
        }
        finally
        {
            _semaphore.Release();
        }
    }

    private async Task EnsureInitializedAsync()
    {
        if (!_isInitialized)
        {
            await InitializeAsync();
        }
    }

    #region Product Cache

    public async Task SaveProductsAsync(IEnumerable<ProductModel> products)
    {
        await EnsureInitializedAsync();
        await ExecuteDbSafeAsync(db =>
        {
            var collection = db.GetCollection<ProductModel>("products");
            // The batch is committed all or nothing; on any exception it is rolled back and
            // rethrown, so the caller sees the failure and an IOException is still retried.
            db.BeginTrans();
            try
            {
                collection.Upsert(products);
                db.Commit();
            }
            catch
            {
                db.Rollback();
                throw;
            }
        });
    }

    public async Task<List<ProductModel>> GetProductsAsync()
    {
        await EnsureInitializedAsync();
        return await ExecuteDbSafeAsync(db =>
        {
            // Loads the whole collection into memory.
            return db.GetCollection<ProductModel>("products").FindAll().ToList();
        });
    }

    public async Task<ProductModel?> GetProductByCodeAsync(int code)
    {
        await EnsureInitializedAsync();
        return await ExecuteDbSafeAsync(db =>
        {
            return db.GetCollection<ProductModel>("products").FindOne(x => x.ProductCode == code);
        });
    }

    public async Task<ProductModel?> GetProductByBarcodeAsync(string barcode)
    {
        await EnsureInitializedAsync();
        // A null barcode is compared as an empty string rather than as null.
        string barcodeQuery = barcode ?? string.Empty;
        return await ExecuteDbSafeAsync(db =>
        {
            return db.GetCollection<ProductModel>("products").FindOne(x => 
                x.Barcode == barcodeQuery);
        });
    }

    public async Task<List<ProductModel>> SearchProductsAsync(string query)
    {
        await EnsureInitializedAsync();
        // A blank query returns an empty list without taking the lock.
        if (string.IsNullOrWhiteSpace(query)) return new List<ProductModel>();

        return await ExecuteDbSafeAsync(db =>
        {
            var collection = db.GetCollection<ProductModel>("products");
            // Matching is case-insensitive substring matching on description and barcode, and on
            // the digits of the product code, so the query "12" matches code 3120.
            string lowerQuery = query.ToLowerInvariant();
            
            return collection.Find(p => 
                (p.Description != null && p.Description.ToLower().Contains(lowerQuery)) ||
                (p.ProductCode.ToString().Contains(lowerQuery)) ||
                (p.Barcode != null && p.Barcode.ToLower().Contains(lowerQuery))
            ).ToList();
        });
    }

    #endregion

    #region Client Cache

    public async Task SaveClientsAsync(IEnumerable<ClientItem> clients)
    {
        await EnsureInitializedAsync();
        await ExecuteDbSafeAsync(db =>
        {
            var collection = db.GetCollection<ClientItem>("clients");
            db.BeginTrans();
            try
            {
                collection.Upsert(clients);
                db.Commit();
            }
            catch
            {
                db.Rollback();
                throw;
            }
        });
    }

    public async Task<List<ClientItem>> GetClientsAsync()
    {
        await EnsureInitializedAsync();
        return await ExecuteDbSafeAsync(db =>
        {
            return db.GetCollection<ClientItem>("clients").FindAll().ToList();
        });
    }

    public async Task<List<ClientItem>> SearchClientsAsync(string query)
    {
        await EnsureInitializedAsync();
        if (string.IsNullOrWhiteSpace(query)) return new List<ClientItem>();

        return await ExecuteDbSafeAsync(db =>
        {
            var collection = db.GetCollection<ClientItem>("clients");
            // Every space-separated term must appear in the name or in CuitOrCuil. For example,
            // "gomez 30" matches a name containing "gomez" whose CuitOrCuil contains "30". Unlike
            // the product search, this filtering runs in memory after FindAll.
            string[] terms = query.ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            
            if (terms.Length == 0) return new List<ClientItem>();

            return collection.FindAll().Where(c => 
            {
                string name = c.Name?.ToLowerInvariant() ?? string.Empty;
                string cuit = c.CuitOrCuil?.ToLowerInvariant() ?? string.Empty;
                
                return terms.All(term => 
                    name.Contains(term) || cuit.Contains(term)
                );
            }).ToList();
        });
    }

    #endregion

    #region Pending Sales (Offline Transmission)

    public async Task SavePendingSaleAsync(SaveSaleRequest sale)
    {
        await EnsureInitializedAsync();
        // Mutates the caller's object, so the caller holds the generated id for a later
        // DeletePendingSaleAsync.
        if (sale.Id == Guid.Empty)
        {
            sale.Id = Guid.NewGuid();
        }

        await ExecuteDbSafeAsync(db =>
        {
            var collection = db.GetCollection<OfflinePendingSaleItem>("pending_sales");
            // Saving again with the same id replaces the earlier entry and resets CreatedAt, which
            // moves it to the end of the ordering.
            var item = new OfflinePendingSaleItem
            {
                Id = sale.Id,
                Sale = sale,
                CreatedAt = DateTime.Now
            };
            collection.Upsert(item);
        });
    }

    public async Task<List<SaveSaleRequest>> GetPendingSalesAsync()
    {
        await EnsureInitializedAsync();
        return await ExecuteDbSafeAsync(db =>
        {
            // Oldest first, so sales are returned in the order they were saved; the first ToList
            // materializes the stored wrappers before projecting out each Sale.
            return db.GetCollection<OfflinePendingSaleItem>("pending_sales")
                     .Query()
                     .OrderBy(x => x.CreatedAt)
                     .ToList()
                     .Select(item => item.Sale)
                     .ToList();
        });
    }

    public async Task DeletePendingSaleAsync(Guid id)
    {
        await EnsureInitializedAsync();
        await ExecuteDbSafeAsync(db =>
        {
            var collection = db.GetCollection<OfflinePendingSaleItem>("pending_sales");
            // An id with no matching entry is not an error.
            collection.Delete(id);
        });
    }

    public async Task RemovePendingSaleAsync(string id)
    {
        // A string that does not parse as a Guid is ignored silently.
        if (Guid.TryParse(id, out var guid))
        {
            await DeletePendingSaleAsync(guid);
        }
    }

    #endregion

    #region Setting & Storage Utilities

    public async Task ClearAllDataAsync()
    {
        await EnsureInitializedAsync();
        await ExecuteDbSafeAsync(db =>
        {
            // Clears the three data collections in one transaction; local_settings is left
            // untouched.
            db.BeginTrans();
            try 
            {
                db.GetCollection<ProductModel>("products").DeleteAll();
                db.GetCollection<ClientItem>("clients").DeleteAll();
                db.GetCollection<OfflinePendingSaleItem>("pending_sales").DeleteAll();
                db.Commit();
            }
            catch
            {
                db.Rollback();
                throw;
            }
        });
    }

    public async Task SetItemAsync<T>(string key, T value)
    {
        await EnsureInitializedAsync();
        // A null key is stored and looked up as the empty-string key.
        string keyQuery = key ?? string.Empty;
        await ExecuteDbSafeAsync(db =>
        {
            var collection = db.GetCollection<LocalSetting>("local_settings");
            // The value is stored as JSON text, so any type fits the string Value field;
            // GetItemAsync must be called with a type that can deserialize it.
            var setting = new LocalSetting
            {
                Key = keyQuery,
                Value = System.Text.Json.JsonSerializer.Serialize(value)
            };
            collection.Upsert(setting);
        });
    }

    public async Task<T?> GetItemAsync<T>(string key)
    {
        await EnsureInitializedAsync();
        string keyQuery = key ?? string.Empty;
        return await ExecuteDbSafeAsync(db =>
        {
            var collection = db.GetCollection<LocalSetting>("local_settings");
            var setting = collection.FindById(keyQuery);
            // A missing entry or empty stored text yields default(T), for example null for a
            // reference type or 0 for int.
            if (setting != null && !string.IsNullOrEmpty(setting.Value))
            {
                return System.Text.Json.JsonSerializer.Deserialize<T>(setting.Value);
            }
            return default;
        });
    }

    public async Task RemoveItemAsync(string key)
    {
        await EnsureInitializedAsync();
        string keyQuery = key ?? string.Empty;
        await ExecuteDbSafeAsync(db =>
        {
            var collection = db.GetCollection<LocalSetting>("local_settings");
            collection.Delete(keyQuery);
        });
    }

    /// <summary>
    /// The stored wrapper: Id is mapped as _id in InitializeAsync, and Sale is embedded as a nested
    /// document.
    /// </summary>
    private sealed class OfflinePendingSaleItem
    {
        public Guid Id { get; set; }
        public SaveSaleRequest Sale { get; set; } = null!;
        public DateTime CreatedAt { get; set; } = DateTime.Now;
    }

    #endregion
}
