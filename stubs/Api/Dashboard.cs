// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the home dashboard (query/dashboard/home),
// worked out from the stored sales documents (invoices and tickets, Sales.cs), the products with their stock lines,
// and the audit rows the store writes on every change.
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Dashboard
{
    // DocType 0 invoices, 1 tickets (as sales/search); the collection each is kept in.
    private static readonly (int DocType, string Coll)[] Sources = [(0, "sales"), (1, "tickets")];

    /// <summary>
    /// HomeDashboardResponse: the month's sales total, today's sales count, the products at or under their minimum stock,
    /// the latest sales, the month's top products, the latest audit rows, and the charts (today against yesterday by hour,
    /// top products, sales by category, the month's heatmap). Times are the caller's (UTC plus timezoneOffset minutes);
    /// without docType both kinds count, a ticket already invoiced once, as its invoice.
    /// </summary>
    public static Reply Home(Req r, StubState st)
    {
        var s = st.Erp;
        var offset = int.TryParse(r.Q("timezoneOffset"), out var minutes) ? minutes : 0;
        var docType = int.TryParse(r.Q("docType"), out var d) ? d : (int?)null;
        var now = DateTime.UtcNow.AddMinutes(offset);
        var month = new DateTime(now.Year, now.Month, 1);

        var sales = Sources.Where(k => docType is null || docType == k.DocType)
            .SelectMany(k => s.Coll(k.Coll)
                .Where(e => docType is not null || k.DocType == 0 || J.IsEmptyId(J.Get(e.Doc, "saleId")))
                .Select(e => (Row: Sales.Summary(e, k.DocType + 2), Lines: (J.Get(e.Doc, "saleProducts") as JsonArray ?? []).OfType<JsonObject>())))
            .Select(x => (x.Row, x.Lines, At: (Sales.Date(x.Row["invoiceDt"]) ?? DateTime.UtcNow).AddMinutes(offset), Total: J.Dec(x.Row["total"]) ?? 0))
            .OrderByDescending(x => x.At)
            .ToList();
        var monthSales = sales.Where(x => x.At >= month).ToList();
        var lines = monthSales.SelectMany(x => x.Lines)
            .Select(l => (Line: l, Product: s.Find("products", J.Str(J.Get(l, "productId"))), Quantity: J.Dec(J.Get(l, "quantity")) ?? 0,
                Total: J.Dec(J.Get(l, "totalLine")) ?? 0))
            .ToList();
        var top = lines.GroupBy(x => x.Product?.Key ?? J.Str(J.Get(x.Line, "description")) ?? "")
            .Select(g => (Id: g.First().Product?.Key, Name: g.First().Product is { } p ? J.NameOf(p) : g.Key,
                Quantity: g.Sum(x => x.Quantity), Total: g.Sum(x => x.Total)))
            .OrderByDescending(x => x.Quantity).Take(5).ToList();
        var categories = lines.GroupBy(x => J.Str(J.Get(x.Product?.Doc, "categoryId")) is { } c && s.Find("categories", c) is { } category ? J.NameOf(category) : "Sin rubro")
            .Select(g => (Name: g.Key, Total: g.Sum(x => x.Total))).ToList();
        var categoriesTotal = categories.Sum(c => c.Total);

        double[] ByHour(DateTime day) => Enumerable.Range(0, 24)
            .Select(h => (double)sales.Where(x => x.At.Date == day && x.At.Hour == h).Sum(x => x.Total)).ToArray();

        return Reply.Ok(new JsonObject
        {
            ["monthSalesTotal"] = monthSales.Sum(x => x.Total),
            ["todaySalesCount"] = sales.Count(x => x.At.Date == now.Date),
            ["lowStockCount"] = s.Coll("products").Count(p => (J.Get(p.Doc, "stockSettings") as JsonArray ?? []).OfType<JsonObject>()
                .Any(l => J.Dec(J.Get(l, "minStock")) is > 0m and var min && (J.Dec(J.Get(l, "currentStock")) ?? 0) <= min)),
            ["charts"] = new JsonObject
            {
                ["salesComparison"] = new JsonArray(
                    new JsonObject { ["name"] = "Hoy", ["data"] = new JsonArray(ByHour(now.Date).Select(v => (JsonNode)v).ToArray()) },
                    new JsonObject { ["name"] = "Ayer", ["data"] = new JsonArray(ByHour(now.Date.AddDays(-1)).Select(v => (JsonNode)v).ToArray()) }),
                ["comparisonLabels"] = new JsonArray(Enumerable.Range(0, 24).Select(h => (JsonNode)$"{h}:00").ToArray()),
                ["topProducts"] = new JsonArray(top.Select(x => (JsonNode)new JsonObject { ["name"] = x.Name, ["quantity"] = (double)x.Quantity }).ToArray()),
                ["categorySales"] = new JsonArray(categories.Select(c => (JsonNode)new JsonObject
                {
                    ["categoryName"] = c.Name, ["total"] = (double)c.Total,
                    ["percentage"] = categoriesTotal == 0 ? 0d : (double)(c.Total * 100 / categoriesTotal)
                }).ToArray()),
                ["heatmap"] = Analytics.Heatmap(monthSales.Select(x => (x.At, x.Total)))
            },
            ["latestSales"] = new JsonArray(sales.Take(5).Select(x => (JsonNode)new JsonObject
            {
                ["saleId"] = x.Row["invoiceId"]?.DeepClone(), ["invoiceNumber"] = x.Row["invoiceInfo"]?.DeepClone(),
                ["clientName"] = x.Row["clientName"]?.DeepClone() ?? "", ["invoiceDt"] = x.Row["invoiceDt"]?.DeepClone(), ["total"] = x.Total
            }).ToArray()),
            ["topProductsList"] = new JsonArray(top.Select(x => (JsonNode)new JsonObject
            {
                ["productId"] = GuidOf(x.Id), ["name"] = x.Name, ["totalSold"] = x.Total, ["quantity"] = x.Quantity
            }).ToArray()),
            ["auditTrail"] = new JsonArray(st.Admin.Coll("audit").OrderByDescending(e => e.Seq).Take(10).Select(e => (JsonNode)new JsonObject
            {
                ["auditId"] = GuidOf(J.Str(J.Get(e.Doc, "auditTrailId"))), ["action"] = J.Str(J.Get(e.Doc, "action")),
                ["entityType"] = J.Str(J.Get(e.Doc, "entityType")), ["entityId"] = GuidOf(J.Str(J.Get(e.Doc, "primaryKey"))),
                ["userId"] = J.Get(e.Doc, "userId")?.DeepClone(), ["userName"] = J.Str(J.Get(e.Doc, "login")) ?? "",
                ["timestamp"] = J.Get(e.Doc, "createdAt")?.DeepClone()
            }).ToArray()),
            ["generatedAt"] = DateTime.UtcNow,
            ["dataRangeFrom"] = month,
            ["dataRangeTo"] = now
        });
    }

    private static Guid GuidOf(string? value) => Guid.TryParse(value, out var id) ? id : Guid.Empty;
}
