/*
 * Builds the ERP client's dependency-injection container with configuration, two named
 * HttpClients, auth, permissions, connectivity, local persistence and the stock, production and
 * manufacturing services, then exercises those services against the ApiStandIn ERP API.
 * ErpBRegistration.Build returns a new root on every call and accepts an optional callback for
 * extra registrations. LoginAsync signs in through the admin client, and ErpBTenantProvider reads
 * the tenant from that signed-in user. ErpClientBStockTests creates one root, one scope and one
 * login per test instance and resolves its services from that scope. Each test uses new Guids or
 * ApiStandIn.Unique names, so searches and lookups match only the data that test created.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Stock;
using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Client.Services.Notifications;
using Syrilix.ERP.Models.Admin.PhysicalInventory;
using Syrilix.ERP.Models.Admin.ProductExpiration;
using Syrilix.ERP.Models.Admin.WarehouseTransfer;
using Syrilix.ERP.Models.Manufacturing.Bom;
using Syrilix.ERP.Models.Manufacturing.Routing;
using Syrilix.ERP.Models.Manufacturing.WorkCenter;
using Syrilix.ERP.Models.Production.ProductionFormula;
using Syrilix.ERP.Models.Notifications;
using Syrilix.ERP.Models.Production.PastryOrder;
using Syrilix.ERP.Models.Production.ProductionOrder;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Security.Authentication;
using Syrilix.ERP.Models.Stock;
using Syrilix.ERP.Models.Stock.Batch;
using Syrilix.ERP.Models.Stock.SerialNumber;
using Syrilix.Shared.Security;
using Syrilix.Stub;

namespace Syrilix.Tests.ErpClientB;

/// <summary>
/// The ERP client services as 005's RegisterApplicationServices registers them: "SyrilixAPI" (BaseAddress = ErpApiUrl),
/// "AdminApiClient", the scoped HttpClient from "SyrilixAPI", the auth state, permissions and AddScoped&lt;IX, X&gt;.
/// Its CustomHttpHandler and pooled handler are left out (the services attach the bearer token themselves).
/// </summary>
public static class ErpBRegistration
{
    public static ServiceProvider Build(string erpApiUrl, string adminApiUrl, Action<IServiceCollection>? more = null)
    {
        var services = new ServiceCollection();
        // Only the two API addresses are configured, so any service that reads ApiSettings sees
        // the same values the HttpClients are given.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ApiSettings:ErpApiUrl"] = erpApiUrl,
            ["ApiSettings:AdminApiUrl"] = adminApiUrl
        }).Build();
        services.AddSingleton<IConfiguration>(configuration);
        services.AddLogging();
        // The admin base address drops any trailing slash and then appends "/api/", so an address
        // given with or without a final "/" ends up the same. The ERP address is used unchanged,
        // which is why callers pass DeadUrl("api/") with the path already included.
        services.AddHttpClient("AdminApiClient", c => { c.BaseAddress = new Uri(adminApiUrl.TrimEnd('/') + "/api/"); c.Timeout = TimeSpan.FromMinutes(3); });
        services.AddHttpClient("SyrilixAPI", c => { c.BaseAddress = new Uri(erpApiUrl); c.Timeout = TimeSpan.FromMinutes(3); });
        // Services that take a plain HttpClient get a new "SyrilixAPI" client from the factory per
        // scope.
        services.AddScoped<HttpClient>(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("SyrilixAPI"));
        services.AddScoped<ActiveUser>();
        services.AddScoped<IActiveUserLoader, ActiveUserLoader>();
        services.AddScoped<IPermissionService, FrontendPermissionService>();
        services.AddSingleton<SettingsService>();
        // Auth state, secure storage and settings are singletons, so every scope of one root
        // shares the signed-in user. A root from another Build call starts signed out and needs
        // its own LoginAsync.
        services.AddSingleton<IAuthStateService, AuthStateService>();
        services.AddSingleton<ISecureStorageService, SecureStorageService>();
        // AuthService is constructed by hand so that it uses the admin client rather than the
        // scoped ERP HttpClient.
        services.AddScoped<IAuthService>(sp => new AuthService(sp.GetRequiredService<IHttpClientFactory>().CreateClient("AdminApiClient"),
            sp.GetRequiredService<IAuthStateService>(), sp.GetRequiredService<IPermissionService>(), sp.GetRequiredService<ISecureStorageService>()));

        // Connectivity is a singleton probing the ERP client, so its offline flag belongs to one
        // root and follows that root's ERP address.
        services.AddSingleton<IConnectivityStatusService>(sp => new ConnectivityStatusService(
            sp.GetRequiredService<IHttpClientFactory>().CreateClient("SyrilixAPI"), sp.GetRequiredService<ILogger<ConnectivityStatusService>>(),
            sp.GetRequiredService<IAuthStateService>(), null));
        services.AddScoped<ILocalPersistenceService, LocalPersistenceService>();
        // A singleton, yet it reads the current user from the singleton auth state on each call,
        // so it always reflects the latest login on this root.
        services.AddSingleton<IClientTenantProvider, ErpBTenantProvider>();
        services.AddScoped<IProductService, ProductService>();
        services.AddScoped<IStockClientService, StockClientService>();
        services.AddScoped<IBatchService, BatchService>();
        services.AddScoped<ISerialNumberService, SerialNumberService>();
        services.AddScoped<IProductExpirationService, ProductExpirationService>();
        services.AddScoped<IPhysicalInventoryService, PhysicalInventoryService>();
        services.AddScoped<IWarehouseTransferService, WarehouseTransferService>();
        services.AddScoped<IStockNotificationService, StockNotificationService>();
        services.AddScoped<IProductionFormulaService, ProductionFormulaService>();
        services.AddScoped<IProductionOrderService, ProductionOrderService>();
        services.AddScoped<IWorkCenterService, WorkCenterService>();
        services.AddScoped<IRoutingService, RoutingService>();
        services.AddScoped<IBillOfMaterialsService, BillOfMaterialsService>();
        services.AddScoped<IPastryOrderService, PastryOrderService>();
        // Extra registrations are added last. With Microsoft's container, GetRequiredService
        // returns the last registration of a service type, so a callback can also replace any
        // earlier entry.
        more?.Invoke(services);
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// Fails the test at once when login does not succeed, so a later service failure is not
    /// mistaken for a service fault.
    /// </summary>
    public static async Task LoginAsync(IServiceProvider sp)
    {
        var login = await sp.GetRequiredService<IAuthService>().LoginAsync(new LoginRequest { UserName = "admin", Password = "Admin123!" });
        Assert.True(login.Status, login.Message);
    }
}

/// <summary>The tenant of the signed-in user, in place of the desk's TenantProvider.</summary>
public sealed class ErpBTenantProvider(IAuthStateService auth) : IClientTenantProvider
{
    /// <summary>
    /// With no signed-in user this returns Guid.Empty rather than throwing.
    /// </summary>
    public Guid GetTenantId() => auth.CurrentUser?.TenantId ?? Guid.Empty;
}

/// <summary>
/// Stock, inventory, production and manufacturing client services called against the ERP API, each
/// test through its own signed-in scope.
/// </summary>
public class ErpClientBStockTests(ApiStandIn stub) : IClassFixture<ApiStandIn>, IAsyncLifetime
{
    /// <summary>
    /// One root and one signed-in scope per test instance; Get&lt;T&gt; resolves from the scope, so
    /// all scoped services share its HttpClient and the login.
    /// </summary>
    private ServiceProvider _root = null!;
    private IServiceScope _scope = null!;

    public async Task InitializeAsync()
    {
        _root = ErpBRegistration.Build(stub.ErpApiUrl, stub.Host.AdminUrl);
        _scope = _root.CreateScope();
        await ErpBRegistration.LoginAsync(_scope.ServiceProvider);
    }

    public async Task DisposeAsync()
    {
        _scope.Dispose();
        await _root.DisposeAsync();
    }

    private T Get<T>() where T : notnull => _scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// Creates a product with a unique name and one main-warehouse stock row holding the given
    /// quantity, and returns the server's EntityId.
    /// </summary>
    private async Task<Guid> NewProduct(Guid warehouseId, decimal stock)
    {
        var saved = await Get<IProductService>().CreateProductAsync(new SaveProductRequest
        {
            Name = ApiStandIn.Unique("Yerba"),
            StockSettings = [new WarehouseStockDto { WarehouseId = warehouseId, IsMain = true, CurrentStock = stock }]
        });
        Assert.True(saved.Status, saved.Message);
        return saved.Data!.EntityId;
    }

    [Fact]
    public async Task Adjust_adds_to_the_warehouse_stock_and_the_movement_is_found_by_product()
    {
        // A new warehouse Guid keeps this product's stock row apart from every other test's.
        var warehouse = Guid.NewGuid();
        var productId = await NewProduct(warehouse, 5);
        var stock = Get<IStockClientService>();

        // The quantity is added to the current stock: 5 + 3 = 8 is asserted below, and the single
        // movement found by product must carry the 3 and the "Conteo" reference.
        var adjusted = await stock.AdjustStockAsync(new AdjustStockRequest
        {
            ProductId = productId, WarehouseId = warehouse, Quantity = 3, StockMovementTypeCode = "ADJ", Reference = "Conteo", Observations = ""
        });
        Assert.True(adjusted.Status, adjusted.Message);
        Assert.True(adjusted.Data);

        var product = await Get<IProductService>().GetProductAsync(productId);
        Assert.Equal(8, Assert.Single(product.Data!.StockSettings).CurrentStock);

        var movements = await stock.SearchStockMovementsAsync(new SearchStockMovementRequest { ProductId = productId, PageSize = 10 });
        Assert.True(movements.Status, movements.Message);
        var movement = Assert.Single(movements.Data!.Items);
        Assert.Equal(3, movement.Quantity);
        Assert.Equal("Conteo", movement.Reference);
    }

    [Fact]
    public async Task Adjust_of_an_unknown_product_reports_not_found()
    {
        // Both ids are new, so the lookup must fail with the NOT_FOUND code and the exact message.
        var adjusted = await Get<IStockClientService>().AdjustStockAsync(new AdjustStockRequest
        {
            ProductId = Guid.NewGuid(), WarehouseId = Guid.NewGuid(), Quantity = 1, StockMovementTypeCode = "ADJ", Reference = "", Observations = ""
        });
        Assert.False(adjusted.Status);
        Assert.Equal("NOT_FOUND", adjusted.Error.ErrorCode);
        Assert.Equal("No se encontró el producto.", adjusted.Error.ErrorMessage);
    }

    [Fact]
    public async Task Batches_of_a_product_and_the_expiring_ones()
    {
        var batches = Get<IBatchService>();
        var productId = Guid.NewGuid();
        var number = ApiStandIn.Unique("L");
        // Expires in 7 days, inside the 30-day window passed to GetExpiringBatchesAsync below.
        // That check uses Contains rather than Single because batches from other tests may fall in
        // the same window.
        var created = await batches.CreateAsync(new SaveBatchRequest
        {
            BatchNumber = number, ProductId = productId, ManufactureDate = DateTime.Today.AddDays(-10),
            ExpirationDate = DateTime.Today.AddDays(7), Quantity = 12, Active = true
        });
        Assert.True(created.Status, created.Message);

        var byProduct = await batches.GetBatchesByProductAsync(productId);
        Assert.True(byProduct.Status, byProduct.Message);
        Assert.Equal(number, Assert.Single(byProduct.Data!).BatchNumber);

        var expiring = await batches.GetExpiringBatchesAsync(30);
        Assert.True(expiring.Status, expiring.Message);
        Assert.Contains(expiring.Data!, b => b.BatchNumber == number);

        var found = await batches.SearchBatchesAsync(new SearchBatchRequest { SearchTerm = number });
        Assert.Equal(12, Assert.Single(found.Data!.Items).Quantity);
    }

    [Fact]
    public async Task Serial_number_is_available_then_its_status_change_shows_in_the_trace()
    {
        var serials = Get<ISerialNumberService>();
        var productId = Guid.NewGuid();
        var number = ApiStandIn.Unique("SN");
        var created = await serials.CreateAsync(new SaveSerialNumberRequest { Number = number, ProductId = productId, StatusCode = "Available", Active = true });
        Assert.True(created.Status, created.Message);
        var id = created.Data!.EntityId;

        // The product id is new, so the single available serial must be the one just created.
        var available = await serials.GetAvailableAsync(productId);
        Assert.True(available.Status, available.Message);
        Assert.Equal(number, Assert.Single(available.Data!).Number);

        // After the status changes to Sold, a trace by number must show the new status and the
        // same id.
        var sold = await serials.UpdateStatusAsync(new UpdateSerialNumberStatusRequest { SerialNumberId = id, NewStatusCode = "Sold" });
        Assert.True(sold.Status, sold.Message);

        var trace = await serials.TraceAsync(number);
        Assert.True(trace.Status, trace.Message);
        Assert.Equal("Sold", trace.Data!.StatusCode);
        Assert.Equal(id, trace.Data.SerialNumberId);
    }

    [Fact]
    public async Task Trace_of_an_unknown_serial_reports_not_found()
    {
        // A suffix from the first six characters of a new Guid, so the number matches no serial
        // created elsewhere; a failed trace must carry no data.
        var trace = await Get<ISerialNumberService>().TraceAsync("NO-EXISTE-" + Guid.NewGuid().ToString("N")[..6]);
        Assert.False(trace.Status);
        Assert.Null(trace.Data);
    }
    [Fact]
    public async Task Expiration_saved_for_a_lot_is_found_by_product_and_deleted_by_product_and_lot()
    {
        var expirations = Get<IProductExpirationService>();
        var productId = Guid.NewGuid();
        var lot = ApiStandIn.Unique("LOTE");
        // Expirations are addressed by product and lot, which is how DeleteAsync removes them;
        // after deletion a search by the product returns no items.
        var saved = await expirations.SaveAsync(new SaveExpirationRequest { ProductId = productId, Lot = lot, ExpirationDate = DateTime.Today.AddDays(20), Quantity = 4 });
        Assert.True(saved.Status, saved.Message);

        var found = await expirations.SearchExpirationsAsync(new SearchExpirationRequest { ProductId = productId });
        Assert.True(found.Status, found.Message);
        Assert.Equal(lot, Assert.Single(found.Data!.Items).Lot);

        var deleted = await expirations.DeleteAsync(productId, lot);
        Assert.True(deleted.Status, deleted.Message);
        Assert.Empty((await expirations.SearchExpirationsAsync(new SearchExpirationRequest { ProductId = productId })).Data!.Items);
    }

    [Fact]
    public async Task Physical_inventory_completes()
    {
        var inventories = Get<IPhysicalInventoryService>();
        var warehouse = Guid.NewGuid();
        // Difference is supplied by the caller (9 − 10 = −1). Completing must set Status to
        // Completed and keep the counted PhysicalStock of 9, and the new warehouse id makes the
        // search return exactly this inventory.
        var created = await inventories.CreateAsync(new SaveInventoryRequest
        {
            WarehouseId = warehouse, InventoryDate = DateTime.Today, InventoryNumber = ApiStandIn.Unique("INV"), Status = "Draft",
            Items = [new InventoryItem { ProductId = Guid.NewGuid(), SystemStock = 10, PhysicalStock = 9, Difference = -1 }]
        });
        Assert.True(created.Status, created.Message);
        var id = created.Data!.EntityId;

        Assert.True((await inventories.CompleteAsync(id)).Status);
        var inventory = await inventories.GetByIdAsync(id);
        Assert.Equal("Completed", inventory.Data!.Status);
        Assert.Equal(9, Assert.Single(inventory.Data.Items).PhysicalStock);
        Assert.Single((await inventories.SearchPhysicalInventoriesAsync(new SearchInventoryRequest { WarehouseId = warehouse })).Data!.Items);
    }

    [Fact]
    public async Task Warehouse_transfer_completes()
    {
        var transfers = Get<IWarehouseTransferService>();
        var from = Guid.NewGuid();
        // Created Pending with one item. CompleteAsync must move it to Completed, and this shows
        // both in a get by id and in a search on the new source warehouse.
        var created = await transfers.CreateAsync(new SaveTransferRequest
        {
            FromWarehouseId = from, ToWarehouseId = Guid.NewGuid(), TransferDate = DateTime.Today, TransferNumber = ApiStandIn.Unique("TR"),
            StatusCode = "Pending", Items = [new TransferItem { ProductId = Guid.NewGuid(), Quantity = 2, Lot = "" }]
        });
        Assert.True(created.Status, created.Message);
        var id = created.Data!.EntityId;

        Assert.True((await transfers.CompleteAsync(id)).Status);
        Assert.Equal("Completed", (await transfers.GetByIdAsync(id)).Data!.StatusCode);
        var found = await transfers.SearchWarehouseTransfersAsync(new SearchTransferRequest { FromWarehouseId = from });
        Assert.Equal("Completed", Assert.Single(found.Data!.Items).StatusCode);
    }

    [Fact]
    public async Task Completing_a_transfer_that_does_not_exist_reports_not_found()
    {
        // A random id, so completion must fail with NOT_FOUND.
        var completed = await Get<IWarehouseTransferService>().CompleteAsync(Guid.NewGuid());
        Assert.False(completed.Status);
        Assert.Equal("NOT_FOUND", completed.Error.ErrorCode);
    }

    /// <summary>Create, search finds it, get, update, get shows the change, delete, get finds nothing.</summary>
    private static async Task RoundTrip(string prefix, Func<string, Task<Guid>> create, Func<string, Task<int>> count,
        Func<Guid, Task<string?>> name, Func<Guid, string, Task<bool>> update, Func<Guid, Task<bool>> delete)
    {
        // The delegates adapt each service to one shape: create returns the new id, count returns
        // the search total for a name, name returns the stored name or null, and update and delete
        // return a success flag.
        var original = ApiStandIn.Unique(prefix);
        var id = await create(original);
        // The unique name must match exactly one record, so the search path is checked as well as
        // get by id.
        Assert.Equal(1, await count(original));
        Assert.Equal(original, await name(id));
        Assert.True(await update(id, original + " v2"));
        Assert.Equal(original + " v2", await name(id));
        Assert.True(await delete(id));
        // After delete, name must yield null, meaning a get on the deleted id returns no data.
        Assert.Null(await name(id));
    }

    [Fact]
    public async Task Production_formula_round_trip()
    {
        var svc = Get<IProductionFormulaService>();
        var productId = Guid.NewGuid();
        // Req builds the same body for create and update, so only the name differs between the two
        // calls.
        SaveProductionFormulaRequest Req(string n) => new() { ProductId = productId, Name = n, OutputQuantity = 10, OutputUnit = "u", Active = true };
        await RoundTrip("Receta",
            async n => (await svc.CreateAsync(Req(n))).Data!.EntityId,
            async n => (await svc.SearchProductionFormulasAsync(new SearchProductionFormulaRequest { Name = n })).Data!.TotalCount,
            async id => (await svc.GetProductionFormulaAsync(id)).Data?.Name,
            async (id, n) => (await svc.UpdateAsync(id, Req(n))).Status,
            async id => (await svc.DeleteAsync(id)).Status);
    }

    [Fact]
    public async Task Bill_of_materials_round_trip_and_explosion()
    {
        var svc = Get<IBillOfMaterialsService>();
        var product = Guid.NewGuid();
        SaveBomRequest Req(string n) => new() { Code = "BOM", Name = n, OutputProductId = product, OutputUnit = "u", OutputQuantity = 1 };
        // BOM, routing and work-center deletes report success in Data, while formula deletes
        // report it in Status.
        await RoundTrip("Lista",
            async n =>
            {
                var id = (await svc.CreateAsync(Req(n))).Data!.EntityId;
                // The explosion is requested right after creation and must succeed before the
                // round trip continues.
                Assert.True((await svc.GetBomExplosionAsync(id, 2)).Status);
                return id;
            },
            async n => (await svc.SearchBomsAsync(new SearchBomRequest { Term = n })).Data!.TotalCount,
            async id => (await svc.GetBomAsync(id)).Data?.Name,
            async (id, n) => (await svc.UpdateAsync(id, Req(n))).Status,
            async id => (await svc.DeleteAsync(id)).Data);
    }

    [Fact]
    public async Task Routing_round_trip()
    {
        var svc = Get<IRoutingService>();
        await RoundTrip("Ruta",
            async n => (await svc.CreateAsync(new SaveRoutingRequest { Code = "R1", Name = n })).Data!.EntityId,
            async n => (await svc.SearchRoutingsAsync(new SearchRoutingRequest { Term = n })).Data!.TotalCount,
            async id => (await svc.GetRoutingAsync(id)).Data?.Name,
            async (id, n) => (await svc.UpdateAsync(id, new SaveRoutingRequest { Id = id, Code = "R1", Name = n })).Status,
            async id => (await svc.DeleteAsync(id)).Data);
    }

    [Fact]
    public async Task Work_center_round_trip()
    {
        var svc = Get<IWorkCenterService>();
        await RoundTrip("Horno",
            async n => (await svc.CreateAsync(new SaveWorkCenterRequest { Code = "H1", Name = n, CostPerHour = 500 })).Data!.EntityId,
            async n => (await svc.SearchWorkCentersAsync(new SearchWorkCenterRequest { Term = n })).Data!.TotalCount,
            async id => (await svc.GetWorkCenterAsync(id)).Data?.Name,
            async (id, n) => (await svc.UpdateAsync(id, new SaveWorkCenterRequest { Id = id, Code = "H1", Name = n, CostPerHour = 500 })).Status,
            async id => (await svc.DeleteAsync(id)).Data);
    }

    [Fact]
    public async Task Production_order_is_created_moved_to_a_status_and_completed()
    {
        var orders = Get<IProductionOrderService>();
        // The formula and warehouse ids are new Guids. The order is created, moved to InProgress
        // and completed with 23 of the 24 planned units.
        var created = await orders.CreateAsync(new CreateProductionOrderRequest { FormulaId = Guid.NewGuid(), QuantityToProduce = 24, WarehouseId = Guid.NewGuid() });
        Assert.True(created.Status, created.Message);
        var id = created.Data!.EntityId;

        var started = await orders.UpdateStatusAsync(new UpdateProductionOrderStatusRequest { OrderId = id, NewStatusCode = "InProgress" });
        Assert.True(started.Status, started.Message);
        var completed = await orders.CompleteAsync(new CompleteProductionOrderRequest { OrderId = id, ActualQuantityProduced = 23, LotNumber = "P-1", IsFinal = true });
        Assert.True(completed.Status, completed.Message);
        Assert.Equal(id, completed.Data!.EntityId);
        // Completion leaves the planned quantity at 24 even though 23 were produced.
        Assert.Equal(24, (await orders.GetProductionOrderAsync(id)).Data!.QuantityToProduce);

        // An unknown order id must give NOT_FOUND.
        var unknown = await orders.UpdateStatusAsync(new UpdateProductionOrderStatusRequest { OrderId = Guid.NewGuid(), NewStatusCode = "InProgress" });
        Assert.Equal("NOT_FOUND", unknown.Error.ErrorCode);
    }
    [Fact]
    public async Task Pastry_order_is_created_moved_to_a_status_completed_and_found()
    {
        var pastry = Get<IPastryOrderService>();
        var address = ApiStandIn.Unique("Calle Falsa");
        // Create returns the new id directly in Data, and status changes and completion report
        // success in Data as well. The total of 18000 less the 5000 deposit leaves the 13000 paid
        // at completion.
        var created = await pastry.CreateAsync(new CreatePastryOrderRequest
        {
            ClientId = Guid.NewGuid(), DeliveryDate = DateTime.Today.AddDays(2), IsDelivery = true, DeliveryAddress = address, TotalAmount = 18000, DepositAmount = 5000
        });
        Assert.True(created.Status, created.Message);
        var id = created.Data;
        Assert.NotEqual(Guid.Empty, id);

        Assert.True((await pastry.UpdateStatusAsync(new UpdatePastryOrderStatusRequest { OrderId = id, StatusCode = "InProduction" })).Data);
        Assert.True((await pastry.CompleteAsync(new CompletePastryOrderRequest { OrderId = id, PaymentAmount = 13000 })).Data);
        // The delivery address is unique, so exactly one order must match the search.
        var found = await pastry.SearchPastryOrdersAsync(new SearchPastryOrderRequest { SearchTerm = address });
        Assert.Equal(1, found.Data!.TotalCount);

        var unknown = await pastry.UpdateStatusAsync(new UpdatePastryOrderStatusRequest { OrderId = Guid.NewGuid(), StatusCode = "InProduction" });
        Assert.False(unknown.Status);
        Assert.Equal("NOT_FOUND", unknown.Error.ErrorCode);
    }

    [Fact]
    public async Task Stock_notifications_analysis_answers_and_the_list_is_empty_without_notifications()
    {
        var notifications = Get<IStockNotificationService>();
        // The analysis must succeed. Listing unread notifications filtered to a new product id
        // must then return no items.
        var analysis = await notifications.AnalyzeStockLevelsAsync(new AnalyzeStockLevelsRequest { ForceAnalysis = true });
        Assert.True(analysis.Status, analysis.Message);
        var list = await notifications.GetStockNotificationsAsync(new GetStockNotificationsRequest { OnlyUnread = true, ProductId = Guid.NewGuid() });
        Assert.True(list.Status, list.Message);
        Assert.Empty(list.Data!.Items);
    }
}
