/*
 * Checks the figures the API host works out for bills of materials, routings, legacy formulas,
 * stock movements, expiry lots and batches. It reads them from the rendered list pages or straight
 * from the client services. Each test signs in as admin against the class fixture's host, seeds
 * its own products and records under ApiStandIn.Unique names, then asserts on derived values. The
 * class's tests share one fixture, and so one host, so the unique names are what keep one test's
 * rows out of another's assertions. SignedInAsync must come before Open, because the page is
 * rendered in the signed-in context.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Client.Services.Stock;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.ProductExpiration;
using Syrilix.ERP.Models.Manufacturing.Bom;
using Syrilix.ERP.Models.Manufacturing.Routing;
using Syrilix.ERP.Models.Production.ProductionFormula;
using Syrilix.ERP.Models.Stock;
using Syrilix.ERP.Models.Stock.Batch;
using Syrilix.Tests.DeskShell;
using static Syrilix.Tests.DeskJobs.DeskStandInJobsTests;

namespace Syrilix.Tests.DeskProduction;

/// <summary>What the stand-in works out for the production lists and the stock screens, read through the screens and client services.</summary>
public class DeskProductionFiguresTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Upper bound for each WaitForAssertion retry loop below. Rendering and the calls to the host
    /// finish asynchronously, so each assertion is retried until it passes or this time runs out.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Builds a bUnit context bound to the fixture's host and signs it in as admin. The caller owns
    /// the returned context and disposes it, as each test does with await using.
    /// </summary>
    internal static async Task<BunitContext> SignedInAsync(ApiStandIn stub)
    {
        var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        return ctx;
    }

    /// <summary>
    /// Navigation is set before Routes is rendered, so the first render already resolves the
    /// requested route.
    /// </summary>
    internal static IRenderedComponent<Routes> Open(BunitContext ctx, string route)
    {
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(route);
        return ctx.Render<Routes>();
    }

    /// <summary>The grid row's cells, one space between them.</summary>
    private static string Row(IRenderedComponent<Routes> page, string text) =>
        string.Join(' ', page.FindAll("tr").Single(r => r.TextContent.Contains(text)).TextContent.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));

    /// <summary>
    /// Creates an active product with a sale price of 1 and the given cost, failing with the
    /// service's message, and returns its id. The cost price is what the BOM and formula costs
    /// below multiply by quantity.
    /// </summary>
    private static async Task<Guid> ProductAsync(BunitContext ctx, string name, decimal costPrice)
    {
        var product = await Service<IProductService>(ctx).CreateProductAsync(new SaveProductRequest { Name = name, Price = 1, CostPrice = costPrice, Active = true });
        Assert.True(product.Status, product.Message);
        return product.Data!.EntityId;
    }

    [Fact]
    public async Task A_bom_costs_its_components_with_their_waste_and_explodes_them_for_the_target_quantity()
    {
        await using var ctx = await SignedInAsync(stub);
        var name = ApiStandIn.Unique("Torta");
        var flour = await ProductAsync(ctx, ApiStandIn.Unique("Harina"), 10);
        var sugar = await ProductAsync(ctx, ApiStandIn.Unique("Azúcar"), 4);
        // The output is two units with an indirect cost of 6. Flour carries 10 % waste and sugar
        // none, so only the flour quantity is scaled up.
        Assert.True((await Service<IBillOfMaterialsService>(ctx).CreateAsync(new SaveBomRequest
        {
            Code = name, Name = name, OutputProductId = await ProductAsync(ctx, name, 0), OutputQuantity = 2, OutputUnit = "u", IndirectCost = 6,
            Items = [new() { ComponentProductId = flour, Quantity = 2, WastagePercentage = 10, Unit = "kg" }, new() { ComponentProductId = sugar, Quantity = 3, Unit = "kg" }]
        })).Status);

        var page = Open(ctx, "/manufacturing/boms");
        // Row flattens the cells, so the material cost and then the total with the indirect cost
        // sit side by side. Both are formatted in the test's current culture.
        page.WaitForAssertion(() => Assert.Contains($"{34m:C2} {40m:C2}", Row(page, name)), Wait); // 2 × 1,1 × 10 + 3 × 4, plus 6
        // Clicking inside WaitForAssertion retries until the row and its first button exist. That
        // button opens the explosion dialog.
        page.WaitForAssertion(() => page.FindAll("tr").Single(r => r.TextContent.Contains(name)).QuerySelector("button")!.Click(), Wait);
        // 17 is the 34 of material divided by the output quantity of 2, so the indirect 6 is not
        // part of it.
        page.WaitForAssertion(() => Assert.Contains($"{17m:C2}", page.Find(".mud-dialog").TextContent), Wait); // one unit of a batch of two
        // One dialog row per component, flour and sugar.
        Assert.Equal(2, page.FindAll(".mud-dialog tbody tr").Count);
    }

    [Fact]
    public async Task A_routing_lists_the_time_and_cost_of_its_operations()
    {
        await using var ctx = await SignedInAsync(stub);
        var name = ApiStandIn.Unique("Ruta");
        // The first operation leaves Sequence at its default and the second sets it to 2.
        Assert.True((await Service<IRoutingService>(ctx).CreateAsync(new SaveRoutingRequest
        {
            Code = name, Name = name,
            Operations = [new() { Name = "Amasado", SetupTimeMinutes = 5, RunTimeMinutesPerUnit = 2, LaborCostPerUnit = 3, MachineCostPerUnit = 1.5m },
                new() { Sequence = 2, Name = "Horneado", SetupTimeMinutes = 10, RunTimeMinutesPerUnit = 20, LaborCostPerUnit = 1, MachineCostPerUnit = 4 }]
        })).Status);

        var page = Open(ctx, "/manufacturing/routings");
        // 37 minutes is both setups plus one unit's run time (5 + 2 + 10 + 20). 9.5 is the
        // per-unit labour and machine costs summed (3 + 1.5 + 1 + 4).
        page.WaitForAssertion(() => Assert.Contains($"{37m:N1} {9.5m:C2}", Row(page, name)), Wait);
    }

    [Fact]
    public async Task A_legacy_formula_lists_its_cost_and_status_and_opens_with_its_ingredients()
    {
        await using var ctx = await SignedInAsync(stub);
        var name = ApiStandIn.Unique("Receta");
        // Waste of 50 adds half again to the flour, and the labour and other costs apply per
        // output unit of one.
        Assert.True((await Service<IProductionFormulaService>(ctx).CreateAsync(new SaveProductionFormulaRequest
        {
            Name = name, ProductId = await ProductAsync(ctx, ApiStandIn.Unique("Pan"), 0), OutputQuantity = 1, OutputUnit = "u", Active = true,
            LaborCostPerUnit = 2, OtherCostPerUnit = 1,
            Ingredients = [new() { ProductId = await ProductAsync(ctx, ApiStandIn.Unique("Harina"), 10), Quantity = 2, WastagePercentage = 50, Sequence = 1 }]
        })).Status);

        var page = Open(ctx, "/production/formulas-legacy");
        page.WaitForAssertion(() => Assert.Contains($"{33m:C} Activo", Row(page, name)), Wait); // 2 × 1,5 × 10 + 2 + 1
        // The row's first button opens the formula dialog, which should list the single ingredient
        // and hold the formula's name in one of its inputs.
        page.WaitForAssertion(() => page.FindAll("tr").Single(r => r.TextContent.Contains(name)).QuerySelector("button")!.Click(), Wait);
        page.WaitForAssertion(() => Assert.Single(page.FindAll(".mud-dialog tbody tr")), Wait);
        Assert.Contains(page.FindAll(".mud-dialog input"), i => i.GetAttribute("value") == name);
    }

    [Fact]
    public async Task A_legacy_formulas_removed_ingredient_is_gone_when_it_is_opened_again()
    {
        await using var ctx = await SignedInAsync(stub);
        var formulas = Service<IProductionFormulaService>(ctx);
        // Flour at quantity 30 and salt at quantity 1, costing 10 and 50 each. The update below
        // tells them apart only by quantity.
        var saved = await formulas.CreateAsync(new SaveProductionFormulaRequest
        {
            Name = ApiStandIn.Unique("Receta"), ProductId = await ProductAsync(ctx, ApiStandIn.Unique("Pan"), 0), OutputQuantity = 1, OutputUnit = "u", Active = true,
            Ingredients = [new() { ProductId = await ProductAsync(ctx, ApiStandIn.Unique("Harina"), 10), Quantity = 30, Sequence = 1 },
                new() { ProductId = await ProductAsync(ctx, ApiStandIn.Unique("Sal"), 50), Quantity = 1, Sequence = 2 }]
        });
        var id = saved.Data!.EntityId;
        var formula = (await formulas.GetProductionFormulaAsync(id)).Data!;
        var request = new SaveProductionFormulaRequest // as the dialog reopens it, the salt removed ("Eliminar")
        {
            FormulaId = id, ProductId = formula.ProductId, Name = formula.Name, OutputQuantity = 1, OutputUnit = "u", Active = true,
            Ingredients = [.. formula.Ingredients.Select((i, n) => new SaveFormulaIngredientDto
                { IngredientId = i.IngredientId, ProductId = i.ProductId, Quantity = i.Quantity, Sequence = n + 1, IsDeleted = i.Quantity == 1 })]
        };
        // Each ingredient keeps its id so the update edits it in place. They are renumbered 1, 2
        // by position, and the one with quantity 1 is sent with IsDeleted set.
        Assert.True((await formulas.UpdateAsync(id, request)).Status);
        var reopened = (await formulas.GetProductionFormulaAsync(id)).Data!;
        // Only the flour remains, so the cost is 30 × 10 = 300; had the salt stayed, a further 1 ×
        // 50 would be added.
        Assert.Equal(30m, Assert.Single(reopened.Ingredients).Quantity);
        Assert.Equal(300m, reopened.TotalCost);
    }

    [Fact]
    public async Task The_stock_log_bounds_movements_by_date_and_matches_their_reference()
    {
        await using var ctx = await SignedInAsync(stub);
        var name = ApiStandIn.Unique("Tornillo");
        var (product, warehouse) = await ProductAndWarehouseAsync(ctx, name);
        var stock = Service<IStockClientService>(ctx);
        // Two adjustments: +5 with a reference and -2 without one, the null passed through the
        // non-nullable property.
        foreach (var (quantity, reference) in new[] { (5m, "FC-0001-00000012"), (-2m, null) })
            Assert.True((await stock.AdjustStockAsync(new AdjustStockRequest { ProductId = product, WarehouseId = warehouse, Quantity = quantity, Reference = reference! })).Status);

        // Searches by product name with optional date bounds and reference, and sorts the
        // quantities so the comparisons don't depend on the order the host returns them in.
        async Task<List<decimal>> Moved(DateTime? from, DateTime? to, string? reference = null) => (await stock.SearchStockMovementsAsync(new SearchStockMovementRequest
        {
            ProductSearchTerm = name, FromDate = from, ToDate = to, Reference = reference!
        })).Data!.Items.Select(m => m.Quantity).Order().ToList();
        // Only the trailing number of the reference is given, and the +5 movement is still found,
        // so a fragment of the reference is enough. The -2 movement has no reference and is left
        // out.
        Assert.Equal([5m], await Moved(null, null, "00000012"));
        // A UTC window from yesterday to tomorrow covers both movements made a moment ago. A
        // window starting tomorrow, or one ending yesterday, holds none.
        Assert.Equal([-2m, 5m], await Moved(DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddDays(1)));
        Assert.Empty(await Moved(DateTime.UtcNow.AddDays(1), null));
        Assert.Empty(await Moved(null, DateTime.UtcNow.AddDays(-1)));
    }

    [Fact]
    public async Task Lots_count_their_days_to_expiry_and_batches_get_their_status()
    {
        await using var ctx = await SignedInAsync(stub);
        var name = ApiStandIn.Unique("Yogur");
        var (product, _) = await ProductAndWarehouseAsync(ctx, name);
        var expirations = Service<IProductExpirationService>(ctx);
        var batches = Service<IBatchService>(ctx);
        // Four lots dated relative to today: already expired, within a month, well beyond it, and
        // one with zero quantity. Each gets an expiration record and a batch with the same number.
        foreach (var (lot, days, quantity) in new[] { ("VIEJO", -3, 5m), ("PRONTO", 10, 5m), ("LEJOS", 90, 5m), ("VACIO", 60, 0m) })
        {
            Assert.True((await expirations.SaveAsync(new SaveExpirationRequest { ProductId = product, Lot = lot, ExpirationDate = DateTime.Today.AddDays(days), Quantity = quantity })).Status);
            Assert.True((await batches.CreateAsync(new SaveBatchRequest
            {
                BatchNumber = lot, ProductId = product, ManufactureDate = DateTime.Today, ExpirationDate = DateTime.Today.AddDays(days), Quantity = quantity, Active = true
            })).Status);
        }

        // DaysUntilExpiration is set to 30 only when asking for lots expiring soon. Results are
        // ordered by date and flattened to lot, days left, expired flag and expiring-soon flag.
        async Task<List<string>> Lots(bool? expired = null, bool? soon = null) => (await expirations.SearchExpirationsAsync(new SearchExpirationRequest
        {
            ProductSearchTerm = name, Expired = expired, ExpiringSoon = soon, DaysUntilExpiration = soon == true ? 30 : null, PageSize = 50
        })).Data!.Items.OrderBy(e => e.ExpirationDate).Select(e => $"{e.Lot} {e.DaysUntilExpiration} {e.IsExpired} {e.IsExpiringSoon}").ToList();
        // Date order puts VACIO (60 days) before LEJOS (90). Of the unexpired lots, only PRONTO at
        // 10 days is flagged as expiring soon.
        Assert.Equal(["VIEJO -3 True False", "PRONTO 10 False True", "VACIO 60 False False", "LEJOS 90 False False"], await Lots());
        Assert.Equal(["VIEJO -3 True False"], await Lots(expired: true));
        Assert.Equal(["PRONTO 10 False True"], await Lots(soon: true));

        // ToDictionary throws on a repeated batch number, so this also checks that each lot's
        // batch is listed just once.
        var status = (await batches.SearchBatchesAsync(new SearchBatchRequest { ProductSearchTerm = name, PageSize = 50 })).Data!.Items.ToDictionary(b => b.BatchNumber, b => b.Status);
        // VACIO still has 60 days left, yet its zero quantity makes it Agotado. LEJOS, with stock
        // and 90 days, is Activo.
        Assert.Equal(("Vencido", "Próximo a vencer", "Activo", "Agotado"), (status["VIEJO"], status["PRONTO"], status["LEJOS"], status["VACIO"]));
    }
}
