using Bunit;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Client.Services.Stock;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Models.Admin.PhysicalInventory;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.ERP.Models.Admin.Warehouse;
using Syrilix.ERP.Models.Admin.WarehouseTransfer;
using Syrilix.ERP.Models.CreditNote;
using Syrilix.ERP.Models.Manufacturing.Bom;
using Syrilix.ERP.Models.Manufacturing.Routing;
using Syrilix.ERP.Models.Manufacturing.WorkCenter;
using Syrilix.ERP.Models.Production.ProductionOrder;
using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Models.Stock;
using Syrilix.Tests.DeskShell;
using static Syrilix.Tests.DeskJobs.DeskStandInJobsTests;

namespace Syrilix.Tests.DeskJobs;

/// <summary>The writes that move stock, read back on the stock screen (/stock), the product's stock lines and the stock log.</summary>
public class DeskStockMovesTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Upper bound for every WaitForAssertion here; the pages render after asynchronous API calls,
    /// so assertions are retried until this elapses.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// On a warehouse line that starts at zero, as in every call here, the line ends at the given
    /// quantity; callers assert Status themselves.
    /// </summary>
    private static Task<Syrilix.Shared.Models.ServiceResponse<bool>> AdjustAsync(BunitContext ctx, Guid product, Guid warehouse, decimal quantity) =>
        Service<IStockClientService>(ctx).AdjustStockAsync(new AdjustStockRequest { ProductId = product, WarehouseId = warehouse, Quantity = quantity });

    /// <summary>Waits until the stock screen's row of the product shows that stock.</summary>
    private static void Shows(IRenderedComponent<Routes> page, string name, decimal stock) =>
        page.WaitForAssertion(() => Assert.Equal(UnitHelper.FormatQuantity(stock, ""),
            page.FindAll("tr").Single(r => r.TextContent.Contains(name)).QuerySelector("td[data-label='Stock Actual']")!.TextContent.Trim()), Wait);

    /// <summary>A product and its own warehouse, made by a BOM of half a kilo of flour ($2) with 10 % waste for each <paramref name="batch"/> units.</summary>
    private static async Task<(Guid Output, Guid Warehouse, Guid Flour, string FlourName, Guid Bom)> BreadAsync(BunitContext ctx, string name, decimal batch)
    {
        // The output product and its warehouse come from the shared helper; only the flour and the
        // BOM are made here.
        var (output, warehouse) = await ProductAndWarehouseAsync(ctx, name);
        // A unique flour name lets Shows find the flour's own row on the stock screen.
        var flourName = ApiStandIn.Unique("Harina");
        var flour = (await Service<IProductService>(ctx).CreateProductAsync(new SaveProductRequest { Name = flourName, CostPrice = 2, Active = true })).Data!.EntityId;
        // Per batch units the BOM needs 0.5 kg × 1.1 = 0.55 kg of flour. With batch 1 an order for
        // 10 needs 5.5 kg; with batch 2 it needs 2.75 kg.
        var bom = await Service<IBillOfMaterialsService>(ctx).CreateAsync(new SaveBomRequest
        {
            Code = "B-" + name, Name = name, OutputProductId = output, OutputQuantity = batch, OutputUnit = "u",
            Items = [new SaveBomItemDto { ComponentProductId = flour, Quantity = 0.5m, Unit = "kg", WastagePercentage = 10 }]
        });
        // The null-forgiving Data assumes the BOM was created; a failed create throws here rather
        // than later.
        return (output, warehouse, flour, flourName, bom.Data!.EntityId);
    }

    [Fact]
    public async Task Fijar_stock_books_the_difference_in_the_warehouse_line_with_its_balances()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var name = ApiStandIn.Unique("Arroz");
        // The helper's warehouse plays "norte" and a second warehouse "sur" is made beside it, so
        // the product has two lines.
        var (product, norte) = await ProductAndWarehouseAsync(ctx, name);
        var sur = (await Service<IWarehouseService>(ctx).CreateAsync(new SaveWarehouseRequest { Name = "Sur " + name })).Data!.EntityId;
        // Norte starts at 100 and sur at 50, so the stock screen sums them to 150.
        Assert.True((await AdjustAsync(ctx, product, norte, 100)).Status);
        Assert.True((await AdjustAsync(ctx, product, sur, 50)).Status);

        var page = await OpenAsync(ctx, "/stock");
        Shows(page, name, 150);
        // The row's first button opens the adjustment dialog, which the next line shows opening on
        // the line holding 100, that is norte.
        await page.InvokeAsync(() => page.FindAll("tr").Single(r => r.TextContent.Contains(name)).QuerySelector("button")!.Click());
        page.WaitForAssertion(() => Assert.Contains("Actual en Depósito: " + UnitHelper.FormatQuantity(100, ""), page.Find(".mud-dialog").TextContent), Wait);
        // Entering 90 against 100 makes the confirm button carry the difference, so the click
        // below matches its text with the sign.
        page.FindComponent<MudNumericField<decimal>>().Find("input").Input("90");
        Click(page, "Confirmar Ajuste (-10");

        // 150 − 10 = 140: only norte's line dropped.
        Shows(page, name, 140);
        // A page of 10 is enough for the two movements this product has.
        var moves = (await Service<IStockClientService>(ctx).SearchStockMovementsAsync(new SearchStockMovementRequest { ProductSearchTerm = name, PageSize = 10 })).Data!.Items;
        Assert.Equal((0m, 50m), moves.Where(m => m.Quantity == 50).Select(m => (m.BalanceBefore, m.BalanceAfter)).Single()); // Sur's balances, not the product's
        // Setting 90 is booked as a −10 movement with norte's own balances 100 → 90, not as an
        // absolute value.
        Assert.Equal((100m, 90m), moves.Where(m => m.Quantity == -10).Select(m => (m.BalanceBefore, m.BalanceAfter)).Single());
    }

    [Fact]
    public async Task A_purchase_comes_in_a_sale_goes_out_of_its_warehouse_and_a_credit_note_returns()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var name = ApiStandIn.Unique("Aceite");
        var (product, warehouse) = await ProductAndWarehouseAsync(ctx, name);
        // The purchase, sale and credit note are written after signing in.
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        Assert.True((await Service<IPurchaseService>(ctx).SavePurchaseAsync(new SavePurchaseRequest // as PurchaseFormDialog saves it: no warehouse
        {
            InvoiceNumber = "0001-00000077", InvoiceDt = DateTime.Today, PurchaseProducts = [new PurchaseProductModel { ProductId = product, Quantity = 10, CostPrice = 5 }]
        })).Status);
        // With the offline fallback turned off the sale has to be saved through the API. Its Data
        // is dereferenced below, so a failed sale throws at the credit note.
        var sale = await Service<ISaleService>(ctx).SaveSaleAsync(new SaveSaleRequest // as /pos saves it: its point of sale's warehouse
        {
            InvoiceDt = DateTime.Now, WarehouseId = warehouse, PosId = 2, PosName = "Caja",
            SaleProducts = [new ProductModel { ProductId = product, Description = name, Quantity = 3, Price = 10, Size = "", Color = "" }]
        }, enableOfflineFallback: false);
        // The credit note returns 1 of the 3 sold, against the sale just saved.
        Assert.True((await Service<ICreditNoteService>(ctx).SaveCreditNoteAsync(new SaveCreditNoteRequest
        {
            SaleId = sale.Data!.EntityId, Reason = "Devolución", CreditNoteProducts = [new CreditNoteProductModel { ProductId = product, Quantity = 1 }]
        })).Status);

        // 10 bought − 3 sold + 1 returned = 8 across all warehouses.
        Shows(await OpenAsync(ctx, "/stock"), name, 8);
        // The sale's 3 out and the credit note's 1 back both land on this warehouse's line: 0 − 3
        // + 1 = −2, so a line may go negative.
        var line = (await Service<IProductService>(ctx).GetProductAsync(product)).Data!.StockSettings.Single(l => l.WarehouseId == warehouse);
        Assert.Equal(-2m, line.CurrentStock); // the purchase went into the main warehouse
    }

    [Fact]
    public async Task Editing_a_purchase_books_what_changed_in_its_lines()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var name = ApiStandIn.Unique("Azúcar");
        var (product, warehouse) = await ProductAndWarehouseAsync(ctx, name);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var purchases = Service<IPurchaseService>(ctx);
        // Builds the same invoice with a given quantity. Without an id it is a new purchase; with
        // the saved id it is the edit of that purchase.
        SavePurchaseRequest Purchase(decimal quantity, Guid? id = null) => new()
        {
            PurchaseId = id, WarehouseId = warehouse, InvoiceNumber = "0001-00000078", InvoiceDt = DateTime.Today,
            PurchaseProducts = [new PurchaseProductModel { ProductId = product, Quantity = quantity, CostPrice = 5 }]
        };
        var saved = await purchases.SavePurchaseAsync(Purchase(10));
        Assert.True((await purchases.SavePurchaseAsync(Purchase(12, saved.Data!.EntityId))).Status); // "Guardar" on the reopened purchase

        // 12 and not 22: the edit books only the +2 change on the line.
        Shows(await OpenAsync(ctx, "/stock"), name, 12);
    }

    [Fact]
    public async Task A_completed_transfer_and_inventory_move_each_warehouse_line()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var name = ApiStandIn.Unique("Fideos");
        var (product, from) = await ProductAndWarehouseAsync(ctx, name);
        var to = (await Service<IWarehouseService>(ctx).CreateAsync(new SaveWarehouseRequest { Name = "Destino " + name })).Data!.EntityId;
        // 10 units start in the source warehouse before the transfer.
        Assert.True((await AdjustAsync(ctx, product, from, 10)).Status);
        var transfers = Service<IWarehouseTransferService>(ctx);
        // The transfer is created as a draft; the CompleteAsync call after it is what the
        // assertions rely on to move the 4 units.
        var transfer = await transfers.CreateAsync(new SaveTransferRequest
        {
            FromWarehouseId = from, ToWarehouseId = to, TransferDate = DateTime.Today, TransferNumber = "TR-" + name, StatusCode = "Draft",
            Items = [new TransferItem { ProductId = product, Quantity = 4, Lot = "" }]
        });
        Assert.True((await transfers.CompleteAsync(transfer.Data!.EntityId)).Status);
        var inventories = Service<IPhysicalInventoryService>(ctx);
        // The count on the destination finds 3 against a system stock of 4. The test fills
        // Difference itself as physical − system = −1.
        var inventory = await inventories.CreateAsync(new SaveInventoryRequest
        {
            WarehouseId = to, InventoryDate = DateTime.Today, InventoryNumber = "INV-" + name, Status = "InProgress",
            Items = [new InventoryItem { ProductId = product, SystemStock = 4, PhysicalStock = 3, Difference = -1 }]
        });
        Assert.True((await inventories.CompleteAsync(inventory.Data!.EntityId)).Status);

        // 10 − 1 = 9 in total; the transfer only moves stock between lines.
        Shows(await OpenAsync(ctx, "/stock"), name, 9);
        var lines = (await Service<IProductService>(ctx).GetProductAsync(product)).Data!.StockSettings;
        // Source 10 − 4 = 6; destination 4 − 1 = 3.
        Assert.Equal((6m, 3m), (lines.Single(l => l.WarehouseId == from).CurrentStock, lines.Single(l => l.WarehouseId == to).CurrentStock));
    }

    [Fact]
    public async Task A_production_order_is_listed_pending_and_completing_it_consumes_its_bom_at_cost()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var name = ApiStandIn.Unique("Pan");
        // Batch 1, so each unit produced needs 0.55 kg of flour.
        var (_, warehouse, flour, flourName, bom) = await BreadAsync(ctx, name, 1);
        // 100 kg of flour in the order's warehouse, enough for the 5.5 kg used below.
        Assert.True((await AdjustAsync(ctx, flour, warehouse, 100)).Status);
        var orders = Service<IProductionOrderService>(ctx);
        Assert.True((await orders.CreateAsync(new CreateProductionOrderRequest { BomId = bom, QuantityToProduce = 10, WarehouseId = warehouse })).Status);

        var page = await OpenAsync(ctx, "/production/orders");
        page.WaitForAssertion(() =>
        {
            // Row cells are trimmed texts in order: order number, product, quantity, unit, status.
            var cells = page.FindAll("tr").Single(r => r.TextContent.Contains(name)).QuerySelectorAll("td").Select(c => c.TextContent.Trim()).ToList();
            // The order number shows as six digits; its value isn't checked.
            Assert.Matches(@"^\d{6}$", cells[0]);
            Assert.Equal([name, "10", "u", "Pendiente"], cells.Skip(1).Take(4));
        }, Wait);
        // Only the create's Status was kept, so the order is found by its unique product name
        // among up to 50 orders.
        var order = (await orders.SearchProductionOrdersAsync(new SearchProductionOrderRequest { PageSize = 50 })).Data!.Items.Single(o => o.ProductName == name);
        var done = await orders.CompleteAsync(new CompleteProductionOrderRequest { OrderId = order.OrderId, ActualQuantityProduced = 10, LotNumber = "L-1" });
        Assert.Equal(11m, done.Data!.ActualCost); // 10 × 0,5 kg × 1,1 (waste) × $2

        var view = (await orders.GetProductionOrderAsync(order.OrderId)).Data!;
        Assert.Equal((name, 10m, "Completed"), (view.ProductName, view.QuantityProduced, view.StatusCode));
        // Navigating reuses the rendered Routes, so `page` now shows the stock screen and Shows
        // can poll it.
        Service<NavigationManager>(ctx).NavigateTo("/stock");
        Shows(page, name, 10);
        // 100 − 10 × 0.55 = 94.5 kg of flour left.
        Shows(page, flourName, 94.5m);
    }

    [Fact]
    public async Task A_production_orders_view_lists_the_materials_it_consumed_and_runs_its_route_operations()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var name = ApiStandIn.Unique("Galleta");
        // Batch 2, so each unit needs 0.275 kg of flour. Flour stock isn't adjusted in this test.
        var (output, warehouse, _, flourName, bom) = await BreadAsync(ctx, name, 2);
        var oven = ApiStandIn.Unique("Horno");
        var centre = await Service<IWorkCenterService>(ctx).CreateAsync(new SaveWorkCenterRequest { Code = oven, Name = oven });
        // A single operation planned at 5 minutes setup plus 2 per unit.
        var routing = await Service<IRoutingService>(ctx).CreateAsync(new SaveRoutingRequest
        {
            Code = "R-" + name, Name = name, OutputProductId = output,
            Operations = [new() { Name = "Horneado", WorkCenterId = centre.Data!.EntityId, SetupTimeMinutes = 5, RunTimeMinutesPerUnit = 2 }]
        });
        var orders = Service<IProductionOrderService>(ctx);
        var order = await orders.CreateAsync(new CreateProductionOrderRequest
        {
            BomId = bom, RoutingId = routing.Data!.EntityId, QuantityToProduce = 10, WarehouseId = warehouse
        });
        Assert.True((await orders.CompleteAsync(new CompleteProductionOrderRequest { OrderId = order.Data!.EntityId, ActualQuantityProduced = 10 })).Status);

        var page = await OpenAsync(ctx, "/production/orders");
        // Clicking inside WaitForAssertion retries until the order's row and its button have
        // rendered.
        page.WaitForAssertion(() => page.FindAll("tr").Single(r => r.TextContent.Contains(name)).QuerySelector("button")!.Click(), Wait); // "Ver Detalle"
        // Splitting with a null separator splits on any whitespace and drops empties. The dialog
        // row's cells are then joined with single spaces, so the expected strings need no
        // knowledge of the markup's spacing.
        string Row(string text) => string.Join(' ', page.FindAll(".mud-dialog tr").Single(r => r.TextContent.Contains(text)).TextContent
            .Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));
        var required = UnitHelper.FormatQuantity(2.75m, null); // 10 / 2 × 0,5 kg × 1,1 (waste)
        page.WaitForAssertion(() => Assert.Equal($"{flourName} {required} {required}", Row(flourName)), Wait); // required and consumed
        // The row holds sequence, operation, work centre, no operator ("-"), status, planned 25.0
        // m, actual 0.0 m and the action button. {:N1} uses the current culture, as the page's
        // numbers do.
        Assert.Equal($"1 Horneado {oven} - Pendiente {25m:N1} m {0m:N1} m Iniciar", Row("Horneado")); // 5 + 2 × 10 minutes
        Click(page, "Iniciar");
        // Starting the operation fills the operator with admin, and the button becomes Finalizar.
        page.WaitForAssertion(() => Assert.Equal($"1 Horneado {oven} admin En Progreso {25m:N1} m {0m:N1} m Finalizar", Row("Horneado")), Wait);
        Click(page, "Finalizar");
        // Once finished, the actual time equals the planned 25 minutes and no action button is
        // left in the row.
        page.WaitForAssertion(() => Assert.Equal($"1 Horneado {oven} admin Completada {25m:N1} m {25m:N1} m", Row("Horneado")), Wait);
    }
}
