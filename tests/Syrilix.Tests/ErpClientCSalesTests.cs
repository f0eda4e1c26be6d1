/*
 * Tests for sales-side client services, signed in against the shared ApiStandIn: sales, sale
 * orders with their delivery notes and invoices, delivery notes, drafts, credit-note items and
 * effective prices. NewOrderAsync creates a one-line order for tests that need an existing order.
 * Fresh GUIDs and unique names keep each test's records apart, and ids that were never created are
 * expected to fail with NOT_FOUND.
 */
using Microsoft.Extensions.DependencyInjection;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Draft;
using Syrilix.ERP.Models.Admin.ClientSpecialPrice;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Pricing;
using Syrilix.ERP.Models.Draft;
using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Models.Sales.DeliveryNote;
using Syrilix.ERP.Models.Sales.Order;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;
using Syrilix.Tests.ErpClientA;

namespace Syrilix.Tests.ErpClientC;

public class ErpClientCSalesTests(ApiStandIn stub) : SignedInErpTests(stub)
{

    /// <summary>
    /// A false status is not enough; the error code must also be NOT_FOUND.
    /// </summary>
    private static void NotFound<T>(ServiceResponse<T> r)
    {
        Assert.False(r.Status);
        Assert.Equal("NOT_FOUND", r.ErrorCode);
    }

    /// <summary>
    /// The client and product ids are random. The single line's subtotal equals the order total, 2
    /// × 350 = 700.
    /// </summary>
    private async Task<Guid> NewOrderAsync() =>
        Ok(await Get<ISaleOrderService>().CreateAsync(new SaveSaleOrderRequest
        {
            ClientId = Guid.NewGuid(), OrderDate = DateTime.Today, Total = 700m,
            Products = [new SaveSaleOrderProductRequest { SaleOrderProductId = Guid.NewGuid(), ProductId = Guid.NewGuid(), Quantity = 2m, UnitPrice = 350m, SubTotal = 700m }]
        })).SaleOrderId;

    [Fact]
    public async Task Sale_is_saved_online_and_found_by_search()
    {
        var svc = Get<ISaleService>();
        var pos = ApiStandIn.Unique("Caja");
        // The unique POS name serves as the search key below.
        var saved = Ok(await svc.SaveSaleAsync(new SaveSaleRequest
        {
            ClientId = Guid.NewGuid(), InvoiceDt = DateTime.Today, PosName = pos, PosId = 1, NetAmount = 1000m, Total = 1210m,
            SaleProducts = [new ProductModel { ProductId = Guid.NewGuid(), Quantity = 1m }]
        }, enableOfflineFallback: false));
        Assert.NotEqual(Guid.Empty, saved.EntityId);

        var found = Ok(await svc.SearchSalesAsync(new SearchSalesReport { SearchTerm = pos }));
        var row = Assert.Single(found.Items);
        Assert.Equal((1210m, pos), (row.Total, row.PosName));
        // Appending a character gives a term that the stored POS name does not contain, so the
        // count drops to zero.
        Assert.Equal(0, Ok(await svc.SearchSalesAsync(new SearchSalesReport { SearchTerm = pos + "x" })).TotalCount);
    }

    [Fact]
    public async Task Sale_order_status_is_set_and_an_unknown_order_is_refused()
    {
        var svc = Get<ISaleOrderService>();
        var order = await NewOrderAsync();
        // A random status id is accepted for an existing order. The same call on an unknown order
        // gives NOT_FOUND.
        Assert.True(Ok(await svc.UpdateStatusAsync(order, Guid.NewGuid())));
        NotFound(await svc.UpdateStatusAsync(Guid.NewGuid(), Guid.NewGuid()));
    }

    [Fact]
    public async Task Sale_order_delivery_note_and_invoice_are_generated()
    {
        var svc = Get<ISaleOrderService>();
        var order = await NewOrderAsync();
        // Each order line becomes a fulfilment item for its full quantity, 2 here. The same list
        // feeds both the delivery note and the invoice.
        var lines = Ok(await svc.GetAsync(order)).Products.Select(p => new FulfillmentItemRequest { SaleOrderProductId = p.SaleOrderProductId, QuantityToProcess = p.Quantity }).ToList();
        Assert.Single(lines);

        var note = Ok(await svc.GenerateDeliveryNoteAsync(new GenerateDeliveryNoteRequest { SaleOrderId = order, WarehouseId = Guid.NewGuid(), Items = lines }));
        var invoice = Ok(await svc.GenerateInvoiceAsync(new GenerateInvoiceRequest { SaleOrderId = order, PosId = 1, PosName = "Caja 1", WarehouseId = Guid.NewGuid(), Items = lines }));
        Assert.NotEqual(Guid.Empty, note.EntityId);
        Assert.NotEqual(Guid.Empty, invoice.EntityId);
        // The delivery note and the invoice are separate documents with different ids.
        Assert.NotEqual(note.EntityId, invoice.EntityId);
    }

    [Fact]
    public async Task Delivery_note_round_trip()
    {
        var svc = Get<IDeliveryNoteService>();
        var client = Guid.NewGuid();
        var created = Ok(await svc.CreateAsync(new SaveDeliveryNoteRequest { Number = "R-0001-00000042", Date = DateTime.Today, ClientId = client, Carrier = "Andreani" }));
        // The created id is nullable and is expected to be set.
        var id = created.DeliveryNoteId!.Value;
        Assert.NotEqual(Guid.Empty, id);

        // A random client id makes the client filter return only this note.
        Assert.Equal(id, Assert.Single(Ok(await svc.SearchDeliveryNotesAsync(new SearchDeliveryNoteRequest { ClientId = client })).Items).DeliveryNoteId);
        var read = Ok(await svc.GetAsync(id));
        Assert.Equal(("R-0001-00000042", "Andreani"), (read.Number, read.Carrier));

        // The update resends the number, date and RowVersion that were read, so only the carrier
        // changes.
        Ok(await svc.UpdateAsync(new SaveDeliveryNoteRequest { DeliveryNoteId = id, Number = read.Number, Date = read.Date, ClientId = client, Carrier = "OCA", RowVersion = read.RowVersion }));
        Assert.Equal("OCA", Ok(await svc.GetAsync(id)).Carrier);

        Assert.True(Ok(await svc.DeleteAsync(id)));
        NotFound(await svc.GetAsync(id));
    }

    [Fact]
    public async Task Draft_is_saved_read_listed_taken_over_and_deleted()
    {
        var svc = Get<IDraftClientService>();
        // An empty request is enough to create a draft. Its id as text is the key for lookup and
        // delete.
        var draft = Ok(await svc.SaveDraftAsync(new SaveDraftDocumentRequest()));
        Assert.NotEqual(Guid.Empty, draft.Id);
        var key = draft.Id.ToString();

        Assert.Equal(draft.Id, Ok(await svc.GetDraftByKeyAsync(key)).Id);
        var mine = Ok(await svc.GetMyDraftsAsync()).Count;
        Assert.True(mine >= 1);
        // Only counts are compared: the tenant-wide list must be the same size as the user's own
        // list.
        Assert.Equal(mine, Ok(await svc.GetAllTenantDraftsAsync()).Count);
        // Taking over the draft returns the same draft id.
        Assert.Equal(draft.Id, Ok(await svc.TakeOverDraftAsync(draft.Id)).Id);

        Assert.True(Ok(await svc.DeleteDraftAsync(key)));
        NotFound(await svc.GetDraftByKeyAsync(key));
        // After delete, both the key lookup and taking the draft over report NOT_FOUND.
        NotFound(await svc.TakeOverDraftAsync(draft.Id));
    }

    [Fact]
    public async Task Credit_note_available_items_are_the_sale_lines_and_an_unknown_sale_is_refused()
    {
        var product = Guid.NewGuid();
        var client = Guid.NewGuid();
        // The total of 2420 is 2 units at 1000 plus 21% tax. POS 4 reappears in the credit-note
        // document number.
        var saved = Ok(await Get<ISaleService>().SaveSaleAsync(new SaveSaleRequest
        {
            ClientId = client, InvoiceDt = DateTime.Today, PosName = "Caja 1", PosId = 4, Total = 2420m,
            SaleProducts = [new ProductModel { ProductId = product, Description = "Yerba 1kg", Quantity = 2m, Price = 1000m, TaxRate = 21m, UnitAbbreviation = "un" }]
        }, enableOfflineFallback: false));
        var sale = saved.EntityId;

        var svc = Get<ICreditNoteService>();
        var doc = Ok(await svc.GetAvailableItemsForCreditNoteAsync("FE", sale));
        // The invoice number must parse as an integer. It is padded to eight digits after the POS
        // padded to four, so POS 4 and invoice 17 give 0004-00000017.
        Assert.Equal((client, 4, $"0004-{int.Parse(saved.InvoiceNumber!):D8}"), (doc.ClientId, doc.PointOfSale, doc.DocumentNumber)); // "Comprobante: FE 0004-…"
        var item = Assert.Single(doc.Items);
        // Nothing has been returned yet, so all 2 units are available. The line keeps its price of
        // 1000 and tax rate of 21.
        Assert.Equal((product, "Yerba 1kg", 2m, 0m, 2m, 1000m, 21m), (item.ProductId, item.ProductName, item.OriginalQuantity, item.ReturnedQuantity, item.AvailableQuantity, item.UnitPrice, item.Iva));

        // An id that matches no sale gives NOT_FOUND instead of an empty document.
        NotFound(await svc.GetAvailableItemsForCreditNoteAsync("FE", Guid.NewGuid()));
    }

    [Fact]
    public async Task Price_calculator_gives_the_client_special_price_over_the_product_price()
    {
        var products = Get<IProductService>();
        var first = Ok(await products.CreateProductAsync(new SaveProductRequest { Name = ApiStandIn.Unique("Aceite"), Price = 1500m, Active = true })).EntityId;
        var second = Ok(await products.CreateProductAsync(new SaveProductRequest { Name = ApiStandIn.Unique("Arroz"), Price = 900m, Active = true })).EntityId;
        var client = Guid.NewGuid();
        Ok(await Get<IClientSpecialPriceService>().CreateSpecialPriceAsync(new SaveClientSpecialPriceRequest { ClientId = client, ProductId = first, Price = 1200m }));

        var svc = Get<IPriceCalculatorClientService>();
        // With no client, the base price of 1500 is also the effective price.
        var plain = Ok(await svc.GetEffectivePriceAsync(first, null));
        Assert.Equal((1500m, 1500m, PriceSource.BasePrice), (plain.BasePrice, plain.EffectivePrice, plain.PriceSource));
        // With the client and a quantity of 3, the special 1200 wins over 1500, while BasePrice
        // still reports 1500.
        var special = Ok(await svc.GetEffectivePriceAsync(first, client, 3));
        Assert.Equal((1500m, 1200m, PriceSource.ClientSpecialPrice), (special.BasePrice, special.EffectivePrice, special.PriceSource));

        var batch = Ok(await svc.GetEffectivePricesAsync([first, second], client));
        // Results come back in request order. The second product has no special price and keeps
        // its own 900.
        Assert.Equal([(first, 1200m), (second, 900m)], batch.Select(p => (p.ProductId, p.EffectivePrice)));

        // An unknown product gives NOT_FOUND even when a client is given.
        NotFound(await svc.GetEffectivePriceAsync(Guid.NewGuid(), client));
    }
}
