// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the answers worked out from several
// stored documents (effective prices, what a sale has left to return, an integration toggled by provider, a warehouse's stock settings, the purchase list).
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Derived
{
    /// <summary>PriceCalculator/{productId}?clientId= and PriceCalculator/batch: the product's price, or the client's active special price.</summary>
    public static Reply Prices(Req r, Store s)
    {
        if (r.S(1) == "batch")
        {
            var ids = (J.Get(r.BodyObj, "productIds") as JsonArray ?? []).Select(J.Str).ToList();
            var client = J.Str(J.Get(r.BodyObj, "clientId"));
            return Reply.Ok(new JsonArray(ids.Select(id => Price(s, id, client)).OfType<JsonNode>().ToArray()));
        }
        return Price(s, r.Segs.Count > 1 ? r.Segs[1] : null, r.Q("clientId")) is { } one ? Reply.Ok(one) : Reply.NotFound("el producto");
    }

    private static JsonObject? Price(Store s, string? productId, string? clientId)
    {
        if (s.Find("products", productId) is not { } product) return null;
        var basePrice = J.Dec(J.Get(product.Doc, "price", "salePrice")) ?? 0;
        var special = clientId is null ? null : s.Coll("clientspecialprice").LastOrDefault(e =>
            J.Eq(J.Get(e.Doc, "clientId"), clientId) && J.Eq(J.Get(e.Doc, "productId"), product.Key)
            && J.Str(J.Get(e.Doc, "active")) != "false"
            && (J.Str(J.Get(e.Doc, "validUntil")) is not { } until || !DateTime.TryParse(until, out var d) || d.Date >= DateTime.Today));
        var specialPrice = J.Dec(J.Get(special?.Doc, "price"));
        return new JsonObject
        {
            ["productId"] = product.Id, ["basePrice"] = basePrice, ["effectivePrice"] = specialPrice ?? basePrice,
            ["priceSource"] = specialPrice is null ? 0 : 3 // PriceSource.BasePrice / ClientSpecialPrice
        };
    }

    /// <summary>creditnote/available-items/{FE|Ticket}/{id}: the sale (ticket) with its lines less what its credit notes returned.</summary>
    public static Reply AvailableItems(Req r, Store s)
    {
        var isTicket = r.S(2) == "ticket";
        var docId = r.Segs.Count > 3 ? r.Segs[3] : null;
        if (s.Find(isTicket ? "tickets" : "sales", docId) is not { } doc) return Reply.NotFound("el comprobante");
        return Reply.Ok(new JsonObject
        {
            ["documentNumber"] = Sales.Number(doc.Doc), ["clientId"] = J.Get(doc.Doc, "clientId")?.DeepClone(),
            ["clientName"] = J.Get(doc.Doc, "clientName")?.DeepClone(), ["documentDt"] = J.Get(doc.Doc, "invoiceDt")?.DeepClone(),
            ["total"] = J.Dec(J.Get(doc.Doc, "total")) ?? 0, ["creditNoteStatus"] = J.Get(doc.Doc, "creditNoteStatus")?.DeepClone() ?? "None",
            ["pointOfSale"] = J.Dec(J.Get(doc.Doc, "posId")) ?? 0, ["items"] = new JsonArray(Returnable(s, doc, isTicket).ToArray<JsonNode>())
        });
    }

    /// <summary>Each line of a sale (ticket) with the units its credit notes returned (their creditNoteProducts) and those left.</summary>
    public static List<JsonObject> Returnable(Store s, Entry doc, bool isTicket)
    {
        var returned = s.Coll("creditnote").Where(e => J.Eq(J.Get(e.Doc, isTicket ? "ticketId" : "saleId"), doc.Key))
            .SelectMany(e => (J.Get(e.Doc, "creditNoteProducts") as JsonArray ?? []).OfType<JsonObject>()).ToList();
        return (J.Get(doc.Doc, "saleProducts", "products", "items") as JsonArray ?? []).OfType<JsonObject>().Select(line =>
        {
            var product = J.Str(J.Get(line, "productId"));
            var quantity = J.Dec(J.Get(line, "quantity")) ?? 0;
            var back = returned.Where(x => J.Eq(J.Get(x, "productId"), product)).Sum(x => J.Dec(J.Get(x, "quantity")) ?? 0);
            return new JsonObject
            {
                ["productId"] = product, ["productName"] = J.Str(J.Get(line, "productName", "description")) ?? "",
                ["originalQuantity"] = quantity, ["returnedQuantity"] = back, ["availableQuantity"] = Math.Max(quantity - back, 0),
                ["unitPrice"] = J.Dec(J.Get(line, "unitPrice", "price")) ?? 0, ["iva"] = J.Dec(J.Get(line, "iva", "taxRate")) ?? 0,
                ["isExempt"] = J.Str(J.Get(line, "isExempt")) == "true", ["unitAbbreviation"] = J.Str(J.Get(line, "unitAbbreviation")) ?? ""
            };
        }).ToList();
    }

    /// <summary>PaymentIntegration/toggle/{provider}?inactive=: sets the flag on that provider's integrations.</summary>
    public static Reply ToggleIntegrations(Req r, Store s)
    {
        var provider = r.Segs.Count > 2 ? r.Segs[2] : "";
        var rows = s.Coll("paymentintegration").Where(e => string.Equals(J.Str(J.Get(e.Doc, "provider")), provider, StringComparison.OrdinalIgnoreCase)).ToList();
        if (rows.Count == 0) return Reply.NotFound("una integración de ese proveedor");
        foreach (var e in rows) s.Update(e, new JsonObject { ["inactive"] = string.Equals(r.Q("inactive"), "true", StringComparison.OrdinalIgnoreCase) });
        return Reply.Ok(true);
    }

    /// <summary>A product saved (or bulk updated) with a new price leaves a row of its price history (product-price), by whom.</summary>
    public static void RecordPrice(Store s, Entry product, decimal? oldPrice, string? user)
    {
        if (J.Dec(J.Get(product.Doc, "price")) is not { } price || price == oldPrice) return;
        s.Add("productprice", new JsonObject
        {
            ["id"] = null, ["productId"] = product.Id, ["name"] = J.NameOf(product), ["oldPrice"] = oldPrice ?? 0, ["newPrice"] = price,
            ["updateDt"] = DateTime.Now, ["userName"] = user
        });
    }

    /// <summary>product-price?productId=&amp;yearFrom=&amp;yearTo=: the product's price changes in those years, oldest first.</summary>
    public static Reply PriceHistory(Req r, Store s)
    {
        var from = int.TryParse(r.Q("yearFrom"), out var f) ? f : int.MinValue;
        var to = int.TryParse(r.Q("yearTo"), out var t) ? t : int.MaxValue;
        string[] months = ["enero", "febrero", "marzo", "abril", "mayo", "junio", "julio", "agosto", "septiembre", "octubre", "noviembre", "diciembre"];
        var rows = s.Coll("productprice")
            .Where(e => string.IsNullOrEmpty(r.Q("productId")) || J.Eq(J.Get(e.Doc, "productId"), r.Q("productId")))
            .Select(e => (e, dt: DateTime.Parse(J.Str(J.Get(e.Doc, "updateDt"))!, System.Globalization.CultureInfo.InvariantCulture)))
            .Where(x => x.dt.Year >= from && x.dt.Year <= to)
            .OrderBy(x => x.e.Seq)
            .Select(x =>
            {
                var row = (JsonObject)x.e.Doc.DeepClone();
                row["montValue"] = x.dt.Month;
                row["montYear"] = x.dt.Year.ToString();
                row["montName"] = months[x.dt.Month - 1];
                return (JsonNode)row;
            });
        return Reply.Ok(new JsonObject { ["priceHistories"] = new JsonArray(rows.ToArray()) });
    }

    /// <summary>
    /// warehousestocks/warehouse/{id}: GET, each product's stock and minimum/maximum in that warehouse (its stockSettings line);
    /// PUT, sets the minimum and maximum of the lines sent.
    /// </summary>
    public static Reply WarehouseStock(Req r, Store s)
    {
        if (s.Find("warehouses", r.Segs[2]) is not { } warehouse) return Reply.NotFound("el depósito");
        JsonObject? Line(Entry product) => Stock.Line(product, warehouse.Key);

        if (r.Method == "GET")
            return Reply.Ok(new JsonObject
            {
                ["warehouseId"] = warehouse.Id, ["warehouseName"] = J.NameOf(warehouse),
                ["items"] = new JsonArray(s.Coll("products").Select(p => (JsonNode)new JsonObject
                {
                    ["productId"] = p.Id, ["productName"] = J.NameOf(p), ["stock"] = J.Dec(J.Get(Line(p), "currentStock")) ?? 0,
                    ["minimumStock"] = J.Dec(J.Get(Line(p), "minStock")) ?? 0, ["maximumStock"] = J.Dec(J.Get(Line(p), "maxStock")) ?? 0
                }).ToArray())
            });

        foreach (var item in (J.Get(r.BodyObj, "items") as JsonArray ?? []).OfType<JsonObject>())
        {
            if (s.Find("products", J.Str(J.Get(item, "productId"))) is not { } product) continue;
            var line = Stock.LineOf(product, warehouse);
            line["minStock"] = J.Get(item, "minimumStock")?.DeepClone();
            line["maxStock"] = J.Get(item, "maximumStock")?.DeepClone();
        }
        return Reply.Ok(new JsonObject { ["entityId"] = warehouse.Id, ["rowVersion"] = warehouse.Version });
    }

    /// <summary>physicalinventories/warehouse/{id}/stock: each product's stock in that warehouse, summed from the stock movements recorded there.</summary>
    public static Reply WarehouseProducts(Req r, Store s) =>
        Reply.Ok(new JsonArray(s.Coll("stock").Where(e => J.Eq(J.Get(e.Doc, "warehouseId"), r.Segs[2]))
            .GroupBy(e => J.Str(J.Get(e.Doc, "productId")) ?? "")
            .Select(g => (JsonNode)new JsonObject
            {
                ["productId"] = g.Key, ["productName"] = s.Find("products", g.Key) is { } p ? J.NameOf(p) : "",
                ["stock"] = g.Sum(e => J.Dec(J.Get(e.Doc, "quantity")) ?? 0)
            }).ToArray()));

    /// <summary>purchase/search: a page of the stored purchases as the list reads them (PurchaseSummaryDto), the point of sale a number.</summary>
    public static Reply PurchaseSearch(Req r, Store s)
    {
        var reply = Resources.Search(r, s, Resources.Parse(r));
        foreach (var row in (reply.Json?["data"]?["items"] as JsonArray ?? []).OfType<JsonObject>())
        {
            J.Set(row, "pointOfSale", int.TryParse(J.Str(J.Get(row, "pointOfSale")), out var pointOfSale) ? pointOfSale : 0);
        }
        return reply;
    }

    /// <summary>scheduled-reports: the stored schedules, each with its next run (UTC) worked out from its type (daily, weekly on
    /// DayOfWeek, monthly on DayOfMonth or the month's last day), its time (business time, UTC-3) and its start and end dates.</summary>
    public static Reply Schedules(Req r, Store s)
    {
        var reply = Resources.Handle(r, s);
        var offset = TimeSpan.FromHours(-3);
        foreach (var row in (reply.Json?["data"] as JsonArray ?? []).OfType<JsonObject>())
        {
            var from = new[] { DateTime.UtcNow, Sales.Date(J.Get(row, "startDate")) ?? DateTime.MinValue }.Max() + offset;
            var time = TimeSpan.TryParse(J.Str(J.Get(row, "time")), out var t) ? t : new TimeSpan(8, 0, 0);
            var weekDay = (int)(J.Dec(J.Get(row, "dayOfWeek")) ?? 1);
            var monthDay = (int)(J.Dec(J.Get(row, "dayOfMonth")) ?? 1);
            var type = J.Str(J.Get(row, "scheduleType"))?.ToLowerInvariant();
            var at = Enumerable.Range(0, 63).Select(n => from.Date.AddDays(n) + time).FirstOrDefault(x => x > from && type switch
            {
                "weekly" => (int)x.DayOfWeek == weekDay,
                "monthly" => x.Day == Math.Min(monthDay, DateTime.DaysInMonth(x.Year, x.Month)),
                _ => true
            });
            DateTime? next = at == default ? null : DateTime.SpecifyKind(at - offset, DateTimeKind.Utc);
            row["nextRunDate"] = next > Sales.Date(J.Get(row, "endDate")) ? null : next;
        }
        return reply;
    }
}
