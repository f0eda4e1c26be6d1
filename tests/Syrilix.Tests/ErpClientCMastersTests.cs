/*
 * Round-trip tests for master-data client services, signed in against the shared ApiStandIn:
 * special prices, provider payments, points of sale, warehouses and their stock limits, email
 * accounts, payment integrations and price history. Most tests create a record, find it by search
 * or lookup, read it, change it and read it again. They then delete it and expect the next read to
 * fail with NOT_FOUND. Fresh GUIDs and ApiStandIn.Unique names keep each test's rows apart, so
 * searches can assert a single match. Calls that need an outside service are expected to fail with
 * EXTERNAL_SERVICE_UNAVAILABLE.
 */
using Microsoft.Extensions.DependencyInjection;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.ClientSpecialPrice;
using Syrilix.ERP.Models.Admin.PaymentProvider;
using Syrilix.ERP.Models.Admin.PriceHistory;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Warehouse;
using Syrilix.ERP.Models.Admin.WarehouseStock;
using Syrilix.ERP.Models.Email;
using Syrilix.ERP.Models.Payment;
using Syrilix.Shared.Models;
using Syrilix.Shared.Models.Admin;
using Syrilix.Tests.ErpClientA;

namespace Syrilix.Tests.ErpClientC;

public class ErpClientCMastersTests(ApiStandIn stub) : SignedInErpTests(stub)
{

    /// <summary>
    /// Requires both a false status and the NOT_FOUND code. A failure with any other code still
    /// fails the test.
    /// </summary>
    private static void NotFound<T>(ServiceResponse<T> r)
    {
        Assert.False(r.Status);
        Assert.Equal("NOT_FOUND", r.ErrorCode);
    }

    [Fact]
    public async Task Client_special_price_round_trip()
    {
        var svc = Get<IClientSpecialPriceService>();
        // Fresh client and product ids make the client filter match only the price created here.
        var client = Guid.NewGuid();
        var product = Guid.NewGuid();
        var id = Ok(await svc.CreateSpecialPriceAsync(new SaveClientSpecialPriceRequest { ClientId = client, ProductId = product, Price = 850m })).EntityId;

        var found = Ok(await svc.SearchSpecialPricesAsync(new SearchClientSpecialPriceRequest { ClientId = client }));
        Assert.Equal(id, Assert.Single(found.Items).Id);
        Assert.Equal(product, Ok(await svc.GetSpecialPriceAsync(id)).ProductId);

        // The id goes both in the path and in the body, and the price changes from 850 to 800.
        Ok(await svc.UpdateSpecialPriceAsync(id, new SaveClientSpecialPriceRequest { Id = id, ClientId = client, ProductId = product, Price = 800m }));
        Assert.Equal(800m, Ok(await svc.GetSpecialPriceAsync(id)).Price);

        // Delete echoes the removed id back, and a read afterwards is expected to miss.
        Assert.Equal(id, Ok(await svc.DeleteSpecialPriceAsync(id)).EntityId);
        NotFound(await svc.GetSpecialPriceAsync(id));
    }

    [Fact]
    public async Task Payment_provider_is_saved_found_by_provider_read_and_deleted()
    {
        var svc = Get<IPaymentProviderService>();
        // A random provider id lets the search by provider return exactly this payment.
        var provider = Guid.NewGuid();
        var id = Ok(await svc.SavePaymentProviderAsync(new SavePaymentProviderRequest
        {
            ProviderId = provider, InvoiceNumber = "0001-00001234", InvoiceDt = DateTime.Today, Total = 15000m,
            Payment = new() { PaymentDt = DateTime.Today, Amount = 15000m, PaymentWayId = Guid.NewGuid() }
        })).EntityId;

        // The search row exposes the id as PaymentProviderId, and its total must equal the 15000
        // that was saved.
        var found = Ok(await svc.SearchPaymentProvidersAsync(new SearchPaymentProviderRequest { ProviderId = provider }));
        var row = Assert.Single(found.Items);
        Assert.Equal(id, row.PaymentProviderId);
        Assert.Equal(15000m, row.Total);
        var payment = Ok(await svc.GetPaymentProviderAsync(id));
        Assert.Equal(provider, payment.ProviderId);
        Assert.Equal("0001-00001234", payment.InvoiceNumber);

        Assert.Equal(id, Ok(await svc.DeletePaymentProviderAsync(id)).EntityId);
        NotFound(await svc.GetPaymentProviderAsync(id));
    }

    [Fact]
    public async Task Point_of_sale_is_saved_listed_found_by_hardware_and_deleted()
    {
        var svc = Get<IPointOfSaleServiceClient>();
        // The N format yields 32 hex digits without hyphens, so the hardware id is unique per run.
        var hardware = "HW-" + Guid.NewGuid().ToString("N");
        // Saving a point of sale returns its id directly rather than an EntityId wrapper.
        var id = Ok(await svc.SavePointOfSaleAsync(new SavePointOfSaleRequest { Number = 3, Name = "Caja 3", HardwareId = hardware }));
        Assert.NotEqual(Guid.Empty, id);

        Assert.Contains(Ok(await svc.GetPointOfSalesAsync()), p => p.Id == id && p.Name == "Caja 3");
        var byHardware = Ok(await svc.GetPointOfSaleByHardwareIdAsync(hardware));
        // The hardware lookup returns the same record, including its number 3.
        Assert.Equal(id, byHardware!.Id);
        Assert.Equal(3, byHardware.Number);

        // After delete, the list no longer holds the id, and the hardware lookup reports NOT_FOUND
        // instead of an empty result.
        Assert.True(Ok(await svc.DeletePointOfSaleAsync(id)));
        Assert.DoesNotContain(Ok(await svc.GetPointOfSalesAsync()), p => p.Id == id);
        NotFound(await svc.GetPointOfSaleByHardwareIdAsync(hardware));
    }

    [Fact]
    public async Task Warehouse_round_trip_and_lookup()
    {
        var svc = Get<IWarehouseService>();
        // A unique name makes both the search and the lookup return only this warehouse.
        var name = ApiStandIn.Unique("Depósito");
        var id = Ok(await svc.CreateAsync(new SaveWarehouseRequest { Name = name, Address = "Av. Siempreviva 742" })).EntityId;

        Assert.Equal(id, Assert.Single(Ok(await svc.SearchWarehousesAsync(new SearchWarehouseRequest { SearchTerm = name })).Items).WarehouseId);
        // Lookup items are converted with AsGuid before comparing, since they do not expose the id
        // as a Guid property here.
        Assert.Equal(id, Assert.Single(Ok(await svc.GetWarehouseLookupAsync(new LookupRequest { SearchTerm = name }))).AsGuid());
        var read = Ok(await svc.GetWarehouseAsync(id));
        Assert.Equal(name, read.Name);

        var renamed = ApiStandIn.Unique("Depósito");
        // The update resends the address and RowVersion that were read, so only the name changes.
        Ok(await svc.UpdateAsync(id, new SaveWarehouseRequest { WarehouseId = id, Name = renamed, Address = read.Address, RowVersion = read.RowVersion }));
        Assert.Equal(renamed, Ok(await svc.GetWarehouseAsync(id)).Name);

        // Delete takes the version as an int, cast here from the RowVersion read before the
        // rename. The test expects it to succeed.
        Assert.True((await svc.DeleteAsync(id, (int)read.RowVersion)).Status);
        NotFound(await svc.GetWarehouseAsync(id));
    }

    [Fact]
    public async Task Warehouse_geocoding_reports_the_service_is_unavailable()
    {
        // Geocoding returns no coordinates here. It is expected to fail with
        // EXTERNAL_SERVICE_UNAVAILABLE.
        var geo = await Get<IWarehouseService>().GeocodeAddressAsync(new GeocodeAddressRequest { Address = "Av. Corrientes 1234" });
        Assert.False(geo.Status);
        Assert.Equal("EXTERNAL_SERVICE_UNAVAILABLE", geo.ErrorCode);
    }

    [Fact]
    public async Task Warehouse_stock_limits_are_saved_and_read_back()
    {
        var svc = Get<IWarehouseStockService>();
        // A real warehouse and product are created first, so the stock configuration points at
        // existing records.
        var warehouse = Ok(await Get<IWarehouseService>().CreateAsync(new SaveWarehouseRequest { Name = ApiStandIn.Unique("Depósito") })).EntityId;
        var product = Ok(await Get<IProductService>().CreateProductAsync(new SaveProductRequest { Name = ApiStandIn.Unique("Yerba"), Active = true })).EntityId;
        Ok(await svc.SaveConfigAsync(warehouse, new SaveWarehouseStockRequest
        {
            WarehouseId = warehouse,
            Items = [new WarehouseStockItemConfig { ProductId = product, MinimumStock = 5m, MaximumStock = 40m }]
        }));

        var config = Ok(await svc.GetConfigAsync(warehouse));
        Assert.Equal(warehouse, config.WarehouseId);
        // The configuration may hold other products, so the item is picked by product id before
        // its limits of 5 and 40 are checked.
        var item = config.Items.Single(i => i.ProductId == product);
        Assert.Equal((5m, 40m), (item.MinimumStock, item.MaximumStock));
    }

    [Fact]
    public async Task Email_account_is_saved_listed_read_and_deleted_and_its_test_send_is_unavailable()
    {
        var svc = Get<IEmailAccountClientService>();
        var name = ApiStandIn.Unique("Ventas");
        // No host or port is sent, and the save returns the new id directly.
        var id = Ok(await svc.SaveAccountAsync(new SaveEmailAccountRequest
        {
            Name = name, Purpose = "Orders", Password = "clave-app", FromEmail = "ventas@demo.com.ar", FromName = "Ventas Demo"
        }));
        Assert.NotEqual(Guid.Empty, id);

        var listed = Assert.Single(Ok(await svc.GetAccountsAsync()), a => a.Id == id);
        // Host and port come back filled although the request left them out, with port 587 among
        // the expected defaults.
        Assert.Equal((name, "Orders", "smtp.gmail.com", 587, "ventas@demo.com.ar"), (listed.Name, listed.Purpose, listed.Host, listed.Port, listed.FromEmail));
        Assert.True((await svc.GetAccountByIdAsync(id)).Status);

        // The test send needs an outside mail service and is expected to fail with
        // EXTERNAL_SERVICE_UNAVAILABLE. The account itself stays readable and deletable
        // afterwards.
        var test = await svc.SendTestEmailAsync(new TestEmailAccountRequest { AccountId = id, TargetEmail = "destino@demo.com.ar" });
        Assert.False(test.Status);
        Assert.Equal("EXTERNAL_SERVICE_UNAVAILABLE", test.ErrorCode);

        Assert.True(Ok(await svc.DeleteAccountAsync(id)));
        Assert.DoesNotContain(Ok(await svc.GetAccountsAsync()), a => a.Id == id);
        NotFound(await svc.GetAccountByIdAsync(id));
    }

    [Fact]
    public async Task Payment_integration_is_saved_read_updated_toggled_by_provider_and_deleted()
    {
        var svc = Get<IPaymentIntegrationClientService>();
        var name = ApiStandIn.Unique("MP Local");
        var id = Ok(await svc.SaveIntegrationAsync(new SavePaymentIntegrationRequest
        {
            Name = name, Provider = "MercadoPago", BaseUrl = "https://api.mercadopago.com", AccessToken = "TEST-123"
        }));

        // UseSandbox reads back as true even though the request never set it.
        Assert.Contains(Ok(await svc.GetIntegrationsAsync()), i => i.Id == id && i.Name == name && i.UseSandbox);
        var read = Ok(await svc.GetIntegrationByIdAsync(id));
        // Channel was not sent either and is expected to read back as InStore.
        Assert.Equal(("MercadoPago", "InStore"), (read.Provider, read.Channel));

        // Saving again with the same Id updates that record in place and returns the same id. This
        // save sets Inactive, which the next read confirms.
        Assert.Equal(id, Ok(await svc.SaveIntegrationAsync(new SavePaymentIntegrationRequest
        {
            Id = id, Name = name, Provider = "MercadoPago", BaseUrl = read.BaseUrl, AccessToken = "TEST-456", Inactive = true
        })));
        Assert.True(Ok(await svc.GetIntegrationByIdAsync(id)).Inactive);
        // Toggling is addressed by provider name, not by id, and here reactivates the integration
        // saved above.
        Assert.True(Ok(await svc.ToggleIntegrationAsync("MercadoPago", inactive: false)));
        Assert.False(Ok(await svc.GetIntegrationByIdAsync(id)).Inactive);
        // A provider name with no integration behind it gives NOT_FOUND rather than a no-op
        // success.
        NotFound(await svc.ToggleIntegrationAsync("Payway", inactive: true));

        Assert.True(Ok(await svc.DeleteIntegrationAsync(id)));
        NotFound(await svc.GetIntegrationByIdAsync(id));
    }

    [Fact]
    public async Task Price_history_holds_each_price_the_product_was_saved_with()
    {
        var products = Get<IProductService>();
        var name = ApiStandIn.Unique("Harina");
        // The price is saved at 1000, then at 1100 twice. History should hold only 1000 and 1100,
        // because a save that leaves the price unchanged adds no entry.
        var id = Ok(await products.CreateProductAsync(new SaveProductRequest { Name = name, Price = 1000m, Active = true })).EntityId;
        Ok(await products.UpdateProductAsync(id, new SaveProductRequest { ProductId = id, Name = name, Price = 1100m }));
        Ok(await products.UpdateProductAsync(id, new SaveProductRequest { ProductId = id, Name = name, Price = 1100m }));

        var svc = Get<IPriceHistoryService>();
        var year = DateTime.Now.Year;
        // The window runs from last year through the current year, so it covers the entries just
        // written.
        var history = Ok(await svc.GetPriceHistoryAsync(new GetPriceHistoryRequest { ProductId = id, YearFrom = year - 1, YearTo = year })).PriceHistories;
        Assert.Equal([1000m, 1100m], history.Select(h => h.NewPrice));
        // Each entry repeats the product id and name. Its month number and year text must match
        // its own UpdateDt.
        Assert.All(history, h => Assert.Equal((id, name, h.UpdateDt.Month, h.UpdateDt.Year.ToString()), (h.ProductId, h.Name, h.MontValue, h.MontYear)));
        // Only non-emptiness of the month name is checked, so its wording is not pinned by the
        // test.
        Assert.False(string.IsNullOrEmpty(history[0].MontName));

        // An older window and an unknown product both succeed with an empty list rather than
        // NOT_FOUND.
        Assert.Empty(Ok(await svc.GetPriceHistoryAsync(new GetPriceHistoryRequest { ProductId = id, YearFrom = year - 3, YearTo = year - 2 })).PriceHistories);
        Assert.Empty(Ok(await svc.GetPriceHistoryAsync(new GetPriceHistoryRequest { ProductId = Guid.NewGuid(), YearFrom = year - 1, YearTo = year })).PriceHistories);
    }
}
