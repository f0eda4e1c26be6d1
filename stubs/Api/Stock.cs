// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the stock that moves. Every write that moves stock
// (Stock/adjust, a purchase or its edit, a sale or ticket, a credit note, a completed transfer, physical inventory or production
// order) books each movement here: the product's line of that warehouse (stockSettings, made when missing) and its total change,
// and the movement (Stock/search-movements) keeps that warehouse's balance before and after, its type's name and its user.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Stock
{
    /// <summary>The name of each movement type, as the stock log's "Tipo de Movimiento" list names it.</summary>
    private static readonly Dictionary<string, string> TypeNames = new()
    {
        ["ManualAdjustment"] = "Ajuste Manual", ["Expiration"] = "Vencimiento / Descarte", ["Purchase"] = "Compra", ["Sale"] = "Venta",
        ["Ticket"] = "Ticket", ["Production"] = "Producción", ["TransferIn"] = "Transf. Entrante", ["TransferOut"] = "Transf. Saliente",
        ["PhysicalInventory"] = "Inventario Físico"
    };

    /// <summary>The product's stockSettings line of a warehouse.</summary>
    public static JsonObject? Line(Entry product, string? warehouseId) =>
        (J.Get(product.Doc, "stockSettings") as JsonArray)?.OfType<JsonObject>().FirstOrDefault(l => J.Eq(J.Get(l, "warehouseId"), warehouseId));

    /// <summary>The product's line of the warehouse, added with no stock when missing.</summary>
    public static JsonObject LineOf(Entry product, Entry warehouse)
    {
        if (Line(product, warehouse.Key) is { } line) return line;
        line = new JsonObject
        {
            ["warehouseId"] = warehouse.Id, ["name"] = J.NameOf(warehouse), ["isMain"] = J.Get(warehouse.Doc, "isMain")?.DeepClone() ?? false,
            ["currentStock"] = 0
        };
        if (J.Get(product.Doc, "stockSettings") is not JsonArray lines) J.Set(product.Doc, "stockSettings", lines = []);
        lines.Add(line);
        return line;
    }

    /// <summary>
    /// Books a movement of <paramref name="qty"/> (or to <paramref name="qty"/> when <paramref name="to"/>) of a product in a
    /// warehouse (the one named, else the main one) where it has a line or the warehouse is stored: its line and total change,
    /// and the movement keeps the warehouse's balances.
    /// </summary>
    public static void Book(Store s, JsonNode? productId, JsonNode? warehouseId, decimal qty, string? type, string? reference,
        JsonObject? movement = null, bool to = false)
    {
        var id = J.IsEmptyId(warehouseId) ? s.Coll("warehouses").OrderByDescending(w => J.Str(J.Get(w.Doc, "isMain")) == "true").FirstOrDefault()?.Key
            : J.Str(warehouseId);
        if (s.Find("products", J.Str(productId)) is not { } product
            || (Line(product, id) ?? (s.Find("warehouses", id) is { } warehouse ? LineOf(product, warehouse) : null)) is not { } line) return;
        var before = J.Dec(J.Get(line, "currentStock")) ?? 0;
        if (to) qty -= before;
        if (qty == 0) return;
        J.Set(line, "currentStock", before + qty);
        var totals = new[] { "stock", "currentStock", "stockQuantity", "quantity" }.Where(f => J.IsNumber(J.Get(product.Doc, f))).ToList();
        foreach (var f in totals) J.Set(product.Doc, f, J.Dec(J.Get(product.Doc, f)) + qty);
        if (totals.Count == 0)
            J.Set(product.Doc, "stock", ((JsonArray)J.Get(product.Doc, "stockSettings")!).Sum(l => J.Dec(J.Get(l as JsonObject, "currentStock")) ?? 0));
        product.Version++;

        movement ??= [];
        J.Set(movement, "stockMovementId", Guid.NewGuid());
        J.Set(movement, "productId", product.Id);
        J.Set(movement, "warehouseId", J.Get(line, "warehouseId")?.DeepClone());
        J.Set(movement, "quantity", qty);
        J.Set(movement, "movementType", type);
        J.Set(movement, "movementTypeName", type is not null && TypeNames.TryGetValue(type, out var typeName) ? typeName : type);
        J.Set(movement, "userName", s.UserName);
        J.Set(movement, "reference", reference);
        J.Set(movement, "timestamp", DateTime.UtcNow);
        J.Set(movement, "productName", J.NameOf(product));
        J.Set(movement, "balanceBefore", before);
        J.Set(movement, "balanceAfter", before + qty);
        s.Add("stock", movement);
    }

    private static IEnumerable<JsonObject> Items(JsonObject? doc, params string[] list) => (J.Get(doc, list) as JsonArray ?? []).OfType<JsonObject>();

    /// <summary>Books each line (productId, quantity) of a document's list into (+1) or out of (−1) a warehouse.</summary>
    private static void Lines(Store s, JsonObject doc, string list, JsonNode? warehouse, int sign, string type, string? reference)
    {
        foreach (var line in Items(doc, list))
            Book(s, J.Get(line, "productId"), warehouse, sign * (J.Dec(J.Get(line, "quantity")) ?? 0), type, reference);
    }

    /// <summary>A list of a sale's or ticket's lines out of (−1) or back into (+1) its point of sale's warehouse, under its number (or the credit note's).</summary>
    private static void SaleLines(Store s, Entry sale, JsonObject doc, string list, int sign, string? reference = null)
    {
        var source = Sales.SourceOf(sale.Doc, 2);
        Lines(s, doc, list, J.Get(sale.Doc, "warehouseId"), sign, source == 3 ? "Ticket" : "Sale", reference ?? J.Str(Sales.Summary(sale, source)["invoiceInfo"]));
    }

    /// <summary>The BOM, else the formula, an order is made by.</summary>
    private static Entry? Spec(Store s, JsonObject order) => J.Str(J.Get(order, "bomId", "formulaId")) is { } id ? s.FindAnywhere(id) : null;

    /// <summary>
    /// What a new document books: a purchase's lines come into its warehouse, a sale's or ticket's go out of its point of sale's
    /// (an invoice made from a ticket, which moved them, moves none), a credit note's come back into its sale's. A production
    /// order gets its number, the product and unit of its BOM or formula, its quantity and date as the list reads them, and the pending status.
    /// </summary>
    public static void Created(Store s, string coll, Entry e)
    {
        var d = e.Doc;
        switch (coll)
        {
            case "purchase":
                Lines(s, d, "purchaseProducts", J.Get(d, "warehouseId"), 1, "Purchase", J.Str(J.Get(d, "invoiceNumber")));
                break;
            case "sales" or "tickets" when J.IsEmptyId(J.Get(d, "ticketId")):
                SaleLines(s, e, d, "saleProducts", -1);
                break;
            case "creditnote" when (s.Find("sales", J.Str(J.Get(d, "saleId"))) ?? s.Find("tickets", J.Str(J.Get(d, "ticketId")))) is { } sale:
                SaleLines(s, sale, d, "creditNoteProducts", 1, $"Nota de Crédito {J.Str(J.Get(d, "creditNoteNumber"))}");
                break;
            case "productionorder":
                var spec = Spec(s, d)?.Doc;
                var product = s.Find("products", J.Str(J.Get(spec, "outputProductId", "productId")));
                var unit = s.FindAnywhere(J.Str(J.Get(product?.Doc, "unitId")) ?? "")?.Doc;
                d["orderNumber"] = s.Coll(coll).Count.ToString("D6", CultureInfo.InvariantCulture);
                d["productId"] = product?.Id;
                d["unit"] = (J.Get(unit, "abbreviation", "name") ?? J.Get(spec, "outputUnit"))?.DeepClone();
                d["quantity"] = J.Get(d, "quantityToProduce")?.DeepClone();
                d["scheduledDate"] = J.Get(d, "scheduledStartDate")?.DeepClone();
                d["quantityProduced"] = 0;
                d["status"] = "Draft";
                Manufacturing.Plan(s, d, spec);
                break;
        }
    }

    /// <summary>
    /// What an edited purchase books: what changed in each line, its quantity before going out of the warehouse it came into and its
    /// quantity now coming into the purchase's warehouse now (a line left as it was moves nothing).
    /// </summary>
    public static void Edited(Store s, string coll, Entry e, JsonObject before)
    {
        if (coll != "purchase") return;
        static string? Warehouse(JsonObject doc) => J.IsEmptyId(J.Get(doc, "warehouseId")) ? null : J.Str(J.Get(doc, "warehouseId"));
        var lines = Items(before, "purchaseProducts").Select(l => (Line: l, Warehouse: Warehouse(before), Sign: -1))
            .Concat(Items(e.Doc, "purchaseProducts").Select(l => (Line: l, Warehouse: Warehouse(e.Doc), Sign: 1)));
        foreach (var g in lines.GroupBy(l => (J.Str(J.Get(l.Line, "productId")), l.Warehouse)))
            Book(s, J.Get(g.First().Line, "productId"), g.Key.Warehouse, g.Sum(l => l.Sign * (J.Dec(J.Get(l.Line, "quantity")) ?? 0)),
                "Purchase", J.Str(J.Get(e.Doc, "invoiceNumber")));
    }

    /// <summary>
    /// What "Completar" books, once: a transfer's items go out of its origin and into its destination, a physical inventory's
    /// counted lines set its warehouse's stock, a production order produces (Produce). Answers the status a production order gets.
    /// </summary>
    public static string? Completed(Store s, string coll, Entry e)
    {
        var d = e.Doc;
        if (J.Eq(J.Get(d, "statusCode", "status"), "Completed")) return null;
        var number = J.Str(J.Get(d, "transferNumber", "inventoryNumber", "orderNumber"));
        switch (coll)
        {
            case "warehousetransfers":
                Lines(s, d, "items", J.Get(d, "fromWarehouseId"), -1, "TransferOut", number);
                Lines(s, d, "items", J.Get(d, "toWarehouseId"), 1, "TransferIn", number);
                break;
            case "physicalinventories":
                foreach (var line in Items(d, "items"))
                    Book(s, J.Get(line, "productId"), J.Get(d, "warehouseId"), J.Dec(J.Get(line, "physicalStock")) ?? 0, "PhysicalInventory", number, to: true);
                break;
            case "productionorder":
                return Produce(s, d, number);
        }
        return null;
    }

    /// <summary>
    /// "Completar orden" (CompleteProductionOrderRequest merged into the order): the components of its BOM or formula for the
    /// quantity produced, with their waste, go out of its warehouse, and the product comes in with the lot. The order adds the
    /// quantity and the components' cost at their cost price, and is completed when final or when all of it is produced.
    /// </summary>
    private static string Produce(Store s, JsonObject d, string? number)
    {
        var spec = Spec(s, d)?.Doc;
        var produced = J.Dec(J.Get(d, "actualQuantityProduced")) ?? 0;
        var batches = produced / (J.Dec(J.Get(spec, "outputQuantity")) is > 0 and var output ? output : 1);
        var lines = J.Get(spec, "items", "ingredients");
        var cost = Manufacturing.ComponentsCost(s, lines, batches);
        foreach (var line in Manufacturing.Lines(lines))
        {
            var (component, used) = (J.Get(line, "componentProductId", "productId"), Manufacturing.Required(line, batches));
            Book(s, component, J.Get(d, "warehouseId"), -used, "Production", number);
            if (Items(d, "items").FirstOrDefault(i => J.Eq(J.Get(i, "productId"), J.Str(component))) is { } item) // the order's line of that material
                (item["actualQuantity"], item["isConsumed"]) = ((J.Dec(J.Get(item, "actualQuantity")) ?? 0) + used, true);
        }
        Book(s, J.Get(d, "productId"), J.Get(d, "warehouseId"), produced, "Production", number, new JsonObject { ["lot"] = J.Get(d, "lotNumber")?.DeepClone() });
        var total = (J.Dec(J.Get(d, "quantityProduced")) ?? 0) + produced;
        d["quantityProduced"] = total;
        d["actualCost"] = (J.Dec(J.Get(d, "actualCost")) ?? 0) + cost;
        d["completionDate"] = DateTime.UtcNow;
        return J.Str(J.Get(d, "isFinal")) == "true" || total >= (J.Dec(J.Get(d, "quantityToProduce")) ?? 0) ? "Completed" : "PartiallyCompleted";
    }
}
