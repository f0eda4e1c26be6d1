// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the figures it works out for the manufacturing
// documents from the stored rows. A BOM's and a legacy formula's costs come from their components' cost prices, a BOM's
// explosion lists its materials for a quantity, and a routing's time and cost come from its operations. A production order is
// made of its BOM's or formula's materials and its routing's operations, which start and finish.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Manufacturing
{
    private const string Boms = "billofmaterials";

    /// <summary>
    /// What component lines (a BOM's items, a legacy formula's ingredients) cost when they are made <paramref name="times"/> times
    /// (for a BOM: the quantity to make over its output quantity): each line's quantity with its waste (wastagePercentage), times
    /// <paramref name="times"/>, at its product's cost price (componentProductId, or productId). Lines marked isDeleted count for nothing.
    /// </summary>
    public static decimal ComponentsCost(Store s, JsonNode? lines, decimal times = 1) =>
        Lines(lines).Sum(l => Required(l, times) * CostPrice(Product(s, l)));

    public static IEnumerable<JsonObject> Lines(JsonNode? lines) =>
        (lines as JsonArray ?? []).OfType<JsonObject>().Where(l => J.Str(J.Get(l, "isDeleted")) != "true");

    private static Entry? Product(Store s, JsonObject line) => s.Find("products", J.Str(J.Get(line, "componentProductId", "productId")));

    private static decimal CostPrice(Entry? product) => J.Dec(J.Get(product?.Doc, "costPrice")) ?? 0;

    public static decimal Required(JsonObject line, decimal times) =>
        (J.Dec(J.Get(line, "quantity")) ?? 0) * (1 + (J.Dec(J.Get(line, "wastagePercentage")) ?? 0) / 100) * times;

    private static decimal Sum(JsonObject o, params string[] fields) => fields.Sum(f => J.Dec(J.Get(o, f)) ?? 0);

    /// <summary>
    /// Before a read of BOMs, routings or legacy formulas, each stored row gets what the API works out from its lines: a BOM its direct
    /// cost (its items) and total cost (plus its indirect cost); a routing its estimated minutes (setup plus run time) and cost per unit
    /// (labour plus machine) summed over its operations, as GetRoutingResponse sums them; a formula its direct, indirect
    /// (labour + overhead + equipment + other) and total cost, and its status.
    /// </summary>
    public static void Refresh(Store s, string coll)
    {
        foreach (var doc in s.Coll(coll).Select(e => e.Doc))
            switch (coll)
            {
                case Boms:
                    var direct = ComponentsCost(s, J.Get(doc, "items"));
                    J.Set(doc, "directCost", direct);
                    J.Set(doc, "totalCost", direct + Sum(doc, "indirectCost"));
                    break;
                case "routing":
                    var operations = Lines(J.Get(doc, "operations")).ToList();
                    J.Set(doc, "totalEstimatedTimeMinutes", operations.Sum(o => Sum(o, "setupTimeMinutes", "runTimeMinutesPerUnit")));
                    J.Set(doc, "totalEstimatedCostPerUnit", operations.Sum(o => Sum(o, "laborCostPerUnit", "machineCostPerUnit")));
                    break;
                case "productionformula":
                    var ingredients = ComponentsCost(s, J.Get(doc, "ingredients"));
                    var indirect = Sum(doc, "laborCostPerUnit", "overheadCostPerUnit", "equipmentCostPerUnit", "otherCostPerUnit");
                    J.Set(doc, "directCost", ingredients);
                    J.Set(doc, "totalIndirectCost", indirect);
                    J.Set(doc, "totalCost", ingredients + indirect);
                    J.Set(doc, "status", J.Str(J.Get(doc, "active")) == "true" ? "Activo" : "Inactivo");
                    break;
            }
    }

    /// <summary>
    /// What a new production order is made of: an item for each component of its BOM or formula (spec), with the quantity the order
    /// requires (Required, for its quantity over the spec's output quantity) at its cost price; and an operation for each of its routing's,
    /// pending, with its work centre's name and its planned minutes for the order's quantity (setup plus run time per unit).
    /// </summary>
    public static void Plan(Store s, JsonObject order, JsonObject? spec)
    {
        var quantity = J.Dec(J.Get(order, "quantityToProduce")) ?? 0;
        var times = quantity / (J.Dec(J.Get(spec, "outputQuantity")) is > 0 and var output ? output : 1);
        order["items"] = new JsonArray(Lines(J.Get(spec, "items", "ingredients")).Select(line => (JsonNode)new JsonObject
        {
            ["itemId"] = Guid.NewGuid(), ["productId"] = J.Get(line, "componentProductId", "productId")?.DeepClone(),
            ["productName"] = Product(s, line) is { } product ? J.NameOf(product) : null, ["requiredQuantity"] = Required(line, times),
            ["actualQuantity"] = 0, ["unitCost"] = CostPrice(Product(s, line)), ["isConsumed"] = false, ["unit"] = J.Get(line, "unit")?.DeepClone()
        }).ToArray());
        var routing = s.Find("routing", J.Str(J.Get(order, "routingId")))?.Doc;
        order["operations"] = new JsonArray(Lines(J.Get(routing, "operations")).OrderBy(o => J.Dec(J.Get(o, "sequence"))).Select(o => (JsonNode)new JsonObject
        {
            ["operationId"] = Guid.NewGuid(), ["sequence"] = (int)Sum(o, "sequence"), ["name"] = J.Get(o, "name")?.DeepClone(),
            ["workCenterId"] = J.Get(o, "workCenterId")?.DeepClone(),
            ["workCenterName"] = s.Find("workcenter", J.Str(J.Get(o, "workCenterId"))) is { } centre ? J.NameOf(centre) : null,
            ["statusCode"] = "Pending", ["plannedDurationMinutes"] = Sum(o, "setupTimeMinutes") + Sum(o, "runTimeMinutesPerUnit") * quantity,
            ["actualDurationMinutes"] = 0
        }).ToArray());
    }

    /// <summary>
    /// productionorder/operations/start and …/complete: the order's operation starts (InProgress, with the signed-in user and when) or
    /// finishes (Completed, when, with the actual minutes sent); answers ProductionOrderOperationResultResponse.
    /// </summary>
    public static Reply Operation(Req r, Store s)
    {
        var b = r.BodyObj;
        var order = s.Find("productionorder", J.Str(J.Get(b, "orderId")));
        if (Lines(J.Get(order?.Doc, "operations")).FirstOrDefault(o => J.Eq(J.Get(o, "operationId"), J.Str(J.Get(b, "operationId")))) is not { } op)
            return Reply.NotFound("la operación");
        if (r.S(2) == "start") (op["statusCode"], op["startedAt"], op["userId"], op["userName"]) = ("InProgress", DateTime.UtcNow, r.User?.User.C.Id, r.User?.User.C.UserName);
        else (op["statusCode"], op["completedAt"], op["actualDurationMinutes"]) = ("Completed", DateTime.UtcNow, Sum(b, "actualDurationMinutes"));
        if (J.Get(b, "notes") is { } notes) op["notes"] = notes.DeepClone();
        order!.Version++;
        return Reply.Ok(new JsonObject(new[] { "operationId", "statusCode", "startedAt", "completedAt", "actualDurationMinutes" }
            .Select(k => KeyValuePair.Create(k, op[k]?.DeepClone()))));
    }

    /// <summary>
    /// billofmaterials/{id}/explosion?targetQuantity=: the BOM's materials for that quantity (BomExplosionResponse), each at its cost price;
    /// a component that an active BOM of its own makes is a sub-assembly, exploded under it for the quantity it takes.
    /// </summary>
    public static Reply Explosion(Req r, Store s)
    {
        if (s.Find(Boms, r.Segs[1]) is not { } bom) return Reply.NotFound("la lista de materiales");
        var target = decimal.TryParse(r.Q("targetQuantity"), NumberStyles.Float, CultureInfo.InvariantCulture, out var t) ? t : 1;
        var nodes = Nodes(s, bom.Doc, target, 1);
        var output = s.Find("products", J.Str(J.Get(bom.Doc, "outputProductId")));
        return Reply.Ok(new JsonObject
        {
            ["bomId"] = bom.Id, ["bomName"] = J.NameOf(bom), ["outputProductId"] = J.Get(bom.Doc, "outputProductId")?.DeepClone(),
            ["outputProductName"] = output is null ? "" : J.NameOf(output), ["targetQuantity"] = target,
            ["totalCalculatedCost"] = nodes.Sum(n => J.Dec(n["totalCost"]) ?? 0), ["nodes"] = new JsonArray(nodes)
        });
    }

    private static JsonObject[] Nodes(Store s, JsonObject bom, decimal quantity, int level)
    {
        var times = quantity / (J.Dec(J.Get(bom, "outputQuantity")) is > 0 and var batch ? batch : 1);
        return Lines(J.Get(bom, "items")).Select(line =>
        {
            var product = Product(s, line);
            var required = Required(line, times);
            var sub = product is null || level >= 10 ? null : s.Coll(Boms).FirstOrDefault(b =>
                J.Eq(J.Get(b.Doc, "outputProductId"), product.Key) && J.Str(J.Get(b.Doc, "inactive")) != "true");
            return new JsonObject
            {
                ["level"] = level, ["productId"] = J.Get(line, "componentProductId")?.DeepClone(), ["productCode"] = J.Str(J.Get(product?.Doc, "productCode")),
                ["productName"] = product is null ? "" : J.NameOf(product), ["productTypeCode"] = J.Str(J.Get(product?.Doc, "productTypeCode")) ?? "",
                ["isSubAssembly"] = sub is not null, ["requiredQuantity"] = required, ["wastagePercentage"] = Sum(line, "wastagePercentage"),
                ["unitCost"] = CostPrice(product), ["totalCost"] = required * CostPrice(product),
                ["children"] = new JsonArray(sub is null ? [] : Nodes(s, sub.Doc, required, level + 1))
            };
        }).ToArray();
    }
}
