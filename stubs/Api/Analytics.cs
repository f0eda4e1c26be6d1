// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the trends analysis that the analytics screen
// reads (trends-analysis/analyze-sales, top-products, analyze-clients, analyze-purchases, top-purchased-products,
// analyze-providers), worked out from the stored invoices and tickets (Sales.cs), purchases, products, clients and
// providers of the date range asked: totals by day, week or month with the hours of sale, the products sold and bought
// most, and the client and provider rankings; and the aging report (aging-report), what each client still owes on its
// current-account sales and what is owed to each provider on its purchases, by age. A document that names another company
// than the one asked is left out.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Analytics
{
    private static readonly string[] DayNames = ["Domingo", "Lunes", "Martes", "Miércoles", "Jueves", "Viernes", "Sábado"];

    /// <summary>A stored sale or purchase in the range: its date (UTC), total and source (2 invoice, 3 ticket, 0 purchase).</summary>
    public sealed record Doc(Entry Entry, DateTime Date, decimal Total, int Source);

    public static bool Handles(Req r) => r.Method == "POST"
        && r.S(1) is "analyzesales" or "topproducts" or "analyzeclients" or "analyzepurchases" or "toppurchasedproducts" or "analyzeproviders"
            or "agingreport";

    public static Reply Handle(Req r, Store s)
    {
        var b = r.BodyObj;
        var offset = TimeSpan.FromMinutes((double)(J.Dec(J.Get(b, "timezoneOffsetMinutes")) ?? 0));
        var top = (int)(J.Dec(J.Get(b, "topCount")) ?? 10);
        var answer = r.S(1) switch
        {
            "analyzesales" => SalesTrends(b, s, offset),
            "topproducts" => new JsonObject { ["products"] = Products(SalesOf(b, s), s, top, "saleProducts", "price", "price", "salesCount", "totalRevenue") },
            "analyzeclients" => new JsonObject { ["clients"] = Clients(SalesOf(b, s), s, top) },
            "analyzepurchases" => PurchaseTrends(b, s, offset),
            "agingreport" => Aging(b, s),
            "toppurchasedproducts" => new JsonObject { ["products"] = Products(PurchasesOf(b, s), s, top, "purchaseProducts", "unitPrice", "costPrice", "purchaseCount", "totalExpenses") },
            _ => new JsonObject { ["providers"] = Providers(PurchasesOf(b, s), s, top) }
        };
        foreach (var name in new[] { "startDate", "endDate" })
            if (J.Get(b, name) is JsonValue value) answer[name] = value.DeepClone();
        return Reply.Ok(answer);
    }

    /// <summary>The invoices and tickets (DocType 0 invoices, 1 tickets, none both), in the collections Sales.cs keeps them.</summary>
    private static List<Doc> SalesOf(JsonObject b, Store s)
    {
        var docType = J.Dec(J.Get(b, "docType"));
        return In(b, s.Coll("sales"), 2).Where(_ => docType is null or 0)
            .Concat(In(b, s.Coll("tickets"), 3).Where(_ => docType is null or 1)).ToList();
    }

    private static List<Doc> PurchasesOf(JsonObject b, Store s) => In(b, s.Coll("purchase"), 0).ToList();

    private static IEnumerable<Doc> In(JsonObject b, List<Entry> coll, int source)
    {
        var from = Sales.Date(J.Get(b, "startDate"));
        var to = Sales.Date(J.Get(b, "endDate"));
        var company = J.Str(J.Get(b, "companyId"));
        foreach (var e in coll)
        {
            if (Sales.Date(J.Get(e.Doc, "invoiceDt")) is not { } date || date < from || date > to) continue;
            if (company is not null && !J.IsEmptyId(J.Get(e.Doc, "companyId")) && !J.Eq(J.Get(e.Doc, "companyId"), company)) continue;
            yield return new Doc(e, date, J.Dec(J.Get(e.Doc, "total")) ?? 0, source);
        }
    }

    private static JsonObject SalesTrends(JsonObject b, Store s, TimeSpan offset)
    {
        var sales = SalesOf(b, s);
        var periods = Periods(sales, b, offset);
        var total = sales.Sum(d => d.Total);
        var net = sales.Sum(d => Net(d, "netAmount"));
        return new JsonObject
        {
            ["period"] = J.Get(b, "period")?.DeepClone(),
            ["trends"] = new JsonArray(periods.Select(p => (JsonNode)new JsonObject
            {
                ["period"] = p.Short, ["periodLabel"] = p.Long, ["totalSales"] = p.Docs.Sum(d => d.Total), ["totalDocuments"] = p.Docs.Count,
                ["averageTicket"] = Average(p.Docs.Sum(d => d.Total), p.Docs.Count), ["netAmount"] = p.Docs.Sum(d => Net(d, "netAmount")),
                ["taxAmount"] = p.Docs.Sum(d => d.Total - Net(d, "netAmount"))
            }).ToArray()),
            ["summary"] = new JsonObject
            {
                ["totalSales"] = total, ["totalPurchases"] = PurchasesOf(b, s).Sum(d => d.Total), ["totalDocuments"] = sales.Count,
                ["averageTicket"] = Average(total, sales.Count), ["totalNetAmount"] = net, ["totalTaxAmount"] = total - net,
                ["growthPercentage"] = Growth(periods), ["bestDay"] = Best(periods)
            },
            ["heatmap"] = Heatmap(sales.Select(d => (d.Date + offset, d.Total)))
        };
    }

    private static JsonObject PurchaseTrends(JsonObject b, Store s, TimeSpan offset)
    {
        var purchases = PurchasesOf(b, s);
        var periods = Periods(purchases, b, offset);
        var total = purchases.Sum(d => d.Total);
        return new JsonObject
        {
            ["period"] = J.Get(b, "period")?.DeepClone(),
            ["trends"] = new JsonArray(periods.Select(p => (JsonNode)new JsonObject
            {
                ["period"] = p.Short, ["periodLabel"] = p.Long, ["totalPurchases"] = p.Docs.Sum(d => d.Total), ["totalDocuments"] = p.Docs.Count,
                ["averagePurchase"] = Average(p.Docs.Sum(d => d.Total), p.Docs.Count), ["netAmount"] = p.Docs.Sum(d => Net(d, "neto")),
                ["taxAmount"] = p.Docs.Sum(d => d.Total - Net(d, "neto"))
            }).ToArray()),
            ["summary"] = new JsonObject
            {
                ["totalPurchases"] = total, ["totalDocuments"] = purchases.Count, ["averagePurchase"] = Average(total, purchases.Count),
                ["bestDay"] = Best(periods), ["totalNetAmount"] = purchases.Sum(d => Net(d, "neto")),
                ["totalTaxAmount"] = purchases.Sum(d => d.Total - Net(d, "neto")), ["growthPercentage"] = Growth(periods)
            }
        };
    }

    /// <summary>The documents by local day, week (from Monday) or month (TrendPeriod 1, 2, 3), in date order.</summary>
    private static List<(string Short, string Long, List<Doc> Docs)> Periods(List<Doc> docs, JsonObject b, TimeSpan offset)
    {
        var period = J.Str(J.Get(b, "period")) switch { "2" or "Weekly" => 2, "3" or "Monthly" => 3, _ => 1 };
        var culture = CultureInfo.GetCultureInfo("es-AR");
        return docs.GroupBy(d =>
            {
                var day = (d.Date + offset).Date;
                return period switch
                {
                    2 => day.AddDays(-(((int)day.DayOfWeek + 6) % 7)),
                    3 => new DateTime(day.Year, day.Month, 1),
                    _ => day
                };
            })
            .OrderBy(g => g.Key)
            .Select(g => period switch
            {
                2 => (g.Key.ToString("dd/MM", culture), $"Semana del {g.Key.ToString("dd/MM/yyyy", culture)}", g.ToList()),
                3 => (g.Key.ToString("MM/yyyy", culture), g.Key.ToString("MMMM yyyy", culture), g.ToList()),
                _ => (g.Key.ToString("dd/MM", culture), g.Key.ToString("dd/MM/yyyy", culture), g.ToList())
            }).ToList();
    }

    /// <summary>Each weekday and hour (local) with sales, its amount as a share of the busiest one (0-100); the home dashboard's too.</summary>
    public static JsonObject Heatmap(IEnumerable<(DateTime At, decimal Total)> sales)
    {
        var cells = sales.GroupBy(d => (d.At.DayOfWeek, d.At.Hour))
            .Select(g => (g.Key.DayOfWeek, g.Key.Hour, Amount: g.Sum(d => d.Total))).ToList();
        var peak = cells.Select(c => c.Amount).DefaultIfEmpty(0).Max();
        return new JsonObject
        {
            ["days"] = new JsonArray(DayNames.Skip(1).Append(DayNames[0]).Select(n => (JsonNode)n).ToArray()),
            ["cells"] = new JsonArray(cells.Select(c => (JsonNode)new JsonObject
            {
                ["day"] = DayNames[(int)c.DayOfWeek], ["hour"] = c.Hour, ["intensity"] = peak > 0 ? (int)Math.Round(c.Amount * 100 / peak) : 0
            }).ToArray())
        };
    }

    /// <summary>The lines of the documents by product: quantity, amount, average and current price, documents; most quantity first.</summary>
    private static JsonArray Products(List<Doc> docs, Store s, int top, string linesField, string priceField, string currentPriceField,
        string countName, string amountName)
    {
        var lines = docs.SelectMany(d => (J.Get(d.Entry.Doc, linesField) as JsonArray ?? []).OfType<JsonObject>().Select(line => (Doc: d, Line: line)));
        var rows = lines.GroupBy(x => J.IsEmptyId(J.Get(x.Line, "productId")) ? J.Str(J.Get(x.Line, "description", "productName")) ?? "" : J.Str(J.Get(x.Line, "productId"))!)
            .Select(g =>
            {
                var product = s.Find("products", g.Key);
                var quantity = g.Sum(x => J.Dec(J.Get(x.Line, "quantity")) ?? 0);
                var amount = g.Sum(x => (J.Dec(J.Get(x.Line, priceField)) ?? 0) * (J.Dec(J.Get(x.Line, "quantity")) ?? 0));
                var current = J.Dec(J.Get(product?.Doc, currentPriceField)) is > 0 and var price ? price : J.Dec(J.Get(g.Last().Line, priceField)) ?? 0;
                return new JsonObject
                {
                    ["productId"] = product?.Id ?? Guid.Empty.ToString(),
                    ["productName"] = product is null ? J.Str(J.Get(g.First().Line, "description", "productName")) ?? "" : J.NameOf(product),
                    ["totalQuantity"] = quantity, [amountName] = amount, ["averagePrice"] = Average(amount, quantity), ["unitPrice"] = current,
                    [countName] = g.Select(x => x.Doc.Entry).Distinct().Count()
                };
            })
            .OrderByDescending(p => J.Dec(p["totalQuantity"])).ThenByDescending(p => J.Dec(p[amountName]));
        return new JsonArray((top > 0 ? rows.Take(top) : rows).Select(p => (JsonNode)p).ToArray());
    }

    /// <summary>The sales by client: total, count, average ticket, last sale, invoices and tickets; biggest total first.</summary>
    private static JsonArray Clients(List<Doc> sales, Store s, int top)
    {
        var rows = sales.GroupBy(d => J.Str(J.Get(d.Entry.Doc, "clientId")) ?? "").Select(g =>
        {
            var client = s.Find("clients", g.Key);
            return new JsonObject
            {
                ["clientId"] = client?.Id ?? Guid.Empty.ToString(),
                ["clientName"] = client is null ? J.Str(J.Get(g.First().Entry.Doc, "clientName")) ?? "Consumidor Final" : J.NameOf(client),
                ["totalPurchases"] = g.Sum(d => d.Total), ["purchaseCount"] = g.Count(), ["averageTicket"] = Average(g.Sum(d => d.Total), g.Count()),
                ["lastPurchaseDate"] = g.Max(d => d.Date), ["invoiceCount"] = g.Count(d => d.Source == 2), ["ticketCount"] = g.Count(d => d.Source == 3)
            };
        }).OrderByDescending(c => J.Dec(c["totalPurchases"]));
        return new JsonArray((top > 0 ? rows.Take(top) : rows).Select(c => (JsonNode)c).ToArray());
    }

    /// <summary>The purchases by provider: total, count, average, last purchase; biggest total first.</summary>
    private static JsonArray Providers(List<Doc> purchases, Store s, int top)
    {
        var rows = purchases.GroupBy(d => J.Str(J.Get(d.Entry.Doc, "providerId")) ?? "").Select(g =>
        {
            var provider = s.Find("providers", g.Key);
            return new JsonObject
            {
                ["providerId"] = provider?.Id ?? Guid.Empty.ToString(),
                ["providerName"] = provider is null ? J.Str(J.Get(g.First().Entry.Doc, "providerName")) ?? "" : J.NameOf(provider),
                ["totalExpenses"] = g.Sum(d => d.Total), ["purchaseCount"] = g.Count(), ["averagePurchase"] = Average(g.Sum(d => d.Total), g.Count()),
                ["lastPurchaseDate"] = g.Max(d => d.Date)
            };
        }).OrderByDescending(p => J.Dec(p["totalExpenses"]));
        return new JsonArray((top > 0 ? rows.Take(top) : rows).Select(p => (JsonNode)p).ToArray());
    }

    /// <summary>AgingReportResponse: the clients' balances (AgingRows) and the providers' (PayableRows), their totals, what is over 60 days,
    /// the debtors and creditors, and the net working capital (receivables less payables).</summary>
    private static JsonObject Aging(JsonObject b, Store s)
    {
        var (rows, payables) = (AgingRows(b, s).ToList(), PayableRows(b, s).ToList());
        var (total, owing) = (rows.Sum(x => J.Dec(x["totalBalance"]) ?? 0), payables.Sum(x => J.Dec(x["totalBalance"]) ?? 0));
        static decimal Over60(List<JsonObject> list) => list.Sum(x => (J.Dec(x["days61To90"]) ?? 0) + (J.Dec(x["daysOver90"]) ?? 0));
        return new JsonObject
        {
            ["asOfDate"] = Sales.Date(J.Get(b, "asOfDate")) ?? DateTime.UtcNow,
            ["summary"] = new JsonObject
            {
                ["totalReceivables"] = total, ["totalPayables"] = owing, ["netWorkingCapitalBalance"] = total - owing, ["debtorsCount"] = rows.Count,
                ["creditorsCount"] = payables.Count, ["criticalOver60Receivables"] = Over60(rows), ["criticalOver60Payables"] = Over60(payables)
            },
            ["receivables"] = new JsonArray(rows.ToArray<JsonNode>()),
            ["payables"] = new JsonArray(payables.ToArray<JsonNode>())
        };
    }

    /// <summary>The current-account sales (paid "Cuenta Corriente") of the range.</summary>
    public static IEnumerable<Doc> OnAccount(JsonObject range, Store s) => SalesOf(range, s).Where(d => J.Get(d.Entry.Doc, "paymentInfo") is JsonObject p
        && Cash.Bucket($"{J.Str(J.Get(p, "paymentType"))} {J.Str(J.Get(p, "paymentProvider"))}") == "OnAccount");

    private static readonly string[] Buckets = ["currentNotDue", "days1To30", "days31To60", "days61To90", "daysOver90"];

    /// <summary>The cut-off date (AsOfDate), the range up to it, the search term and the scope (1 receivables only, 2 payables only).</summary>
    private static (DateTime AsOf, JsonObject Range, string? Term, int Scope) Asked(JsonObject b)
    {
        var asOf = Sales.Date(J.Get(b, "asOfDate")) ?? DateTime.UtcNow;
        var range = new JsonObject { ["startDate"] = J.Get(b, "startDate")?.DeepClone(), ["endDate"] = asOf, ["companyId"] = J.Get(b, "companyId")?.DeepClone() };
        var scope = J.Str(J.Get(b, "scope")) switch { "1" or "ReceivablesOnly" => 1, "2" or "PayablesOnly" => 2, _ => 0 };
        return (asOf, range, J.Str(J.Get(b, "searchTerm")), scope);
    }

    /// <summary>
    /// What each client (holding the search term) still owes at the cut-off date (AsOfDate) on its current-account sales of the range:
    /// each sale's total less its credit notes and the payments imputed to it, the rest of its payments going to the oldest sales; by
    /// the days past its due date (PaymentDueDate, else its date). Scope 2 asks for payables only.
    /// </summary>
    private static IEnumerable<JsonObject> AgingRows(JsonObject b, Store s)
    {
        var (asOf, range, term, scope) = Asked(b);
        if (scope == 2) yield break;
        foreach (var g in OnAccount(range, s).GroupBy(d => J.Str(J.Get(d.Entry.Doc, "clientId")) ?? ""))
        {
            var client = s.Find("clients", g.Key);
            var row = Row(client is not null ? J.NameOf(client) : J.Str(J.Get(g.First().Entry.Doc, "clientName")),
                J.Get(client?.Doc, "cuitOrCuil", "documentNumber"), asOf, term, // its CUIT, else its document
                Accounts.Client(s, g.Key, g).Sales.Select(x => (Sales.Date(J.Get(x.Sale.Entry.Doc, "paymentDueDate")) ?? x.Sale.Date, x.Sale.Date, x.Owed)));
            if (row is not null) yield return row;
        }
    }

    /// <summary>The aging report's files (reports/aging/pdf and excel): its clients' rows and then its providers', each led by its side.</summary>
    public static IEnumerable<JsonObject> AgingFileRows(JsonObject b, Store s) =>
        AgingRows(b, s).Select(r => Sided("Cliente", r)).Concat(PayableRows(b, s).Select(r => Sided("Proveedor", r)));

    private static JsonObject Sided(string side, JsonObject row) =>
        new(row.Select(p => KeyValuePair.Create(p.Key, p.Value?.DeepClone())).Prepend(KeyValuePair.Create("side", (JsonNode?)side)));

    /// <summary>What is owed at the cut-off date to each provider (holding the search term) on its purchases of the range, as its current
    /// account works it out (Accounts.Provider), by the days since each purchase's date. Scope 1 asks for receivables only.</summary>
    private static IEnumerable<JsonObject> PayableRows(JsonObject b, Store s)
    {
        var (asOf, range, term, scope) = Asked(b);
        if (scope == 1) yield break;
        foreach (var g in PurchasesOf(range, s).GroupBy(d => J.Str(J.Get(d.Entry.Doc, "providerId")) ?? ""))
        {
            var provider = s.Find("providers", g.Key);
            var dates = g.ToDictionary(d => d.Entry, d => d.Date);
            var row = Row(provider is not null ? J.NameOf(provider) : J.Str(J.Get(g.First().Entry.Doc, "providerName")), J.Get(provider?.Doc, "cuit"), asOf, term,
                Accounts.Provider(s, g.Key, dates.Keys).Purchases.Select(x => (dates[x.Purchase], dates[x.Purchase], x.Owed)));
            if (row is not null) yield return row;
        }
    }

    /// <summary>An AgingBucketRowDto: what is owed on each document by the days past its due date (not due, 1-30, 31-60, 61-90, over 90),
    /// the unpaid documents and the oldest one's date; none where nothing is owed or neither the name nor the CUIT/document holds the search term.</summary>
    private static JsonObject? Row(string? name, JsonNode? document, DateTime asOf, string? term, IEnumerable<(DateTime Due, DateTime Date, decimal Owed)> docs)
    {
        var row = new JsonObject { ["name"] = name, ["documentNumber"] = document?.DeepClone() };
        foreach (var bucket in Buckets.Append("totalBalance")) row[bucket] = 0m;
        var unpaid = new List<DateTime>();
        foreach (var (due, date, owed) in docs.Where(d => d.Owed > 0))
        {
            var days = (asOf - due).Days;
            var bucket = Buckets[days <= 0 ? 0 : days <= 30 ? 1 : days <= 60 ? 2 : days <= 90 ? 3 : 4];
            row[bucket] = J.Dec(row[bucket]) + owed;
            row["totalBalance"] = J.Dec(row["totalBalance"]) + owed;
            unpaid.Add(date);
        }
        if (unpaid.Count == 0 || term is not null && !new[] { name, J.Str(document) }.Any(t => t?.Contains(term, StringComparison.CurrentCultureIgnoreCase) == true))
            return null;
        row["unpaidDocumentsCount"] = unpaid.Count;
        row["oldestDocumentDate"] = unpaid.Min();
        return row;
    }

    /// <summary>The net amount the document was sent with, or its total where it has none.</summary>
    private static decimal Net(Doc d, string field) => J.Dec(J.Get(d.Entry.Doc, field)) is > 0 and var net ? net : d.Total;

    private static decimal Average(decimal amount, decimal count) => count > 0 ? Math.Round(amount / count, 2) : 0;

    /// <summary>From the first period of the range to the last, in percent.</summary>
    private static decimal Growth(List<(string Short, string Long, List<Doc> Docs)> periods)
    {
        var first = periods.FirstOrDefault().Docs?.Sum(d => d.Total) ?? 0;
        var last = periods.LastOrDefault().Docs?.Sum(d => d.Total) ?? 0;
        return first > 0 ? Math.Round((last - first) * 100 / first, 2) : 0;
    }

    private static string Best(List<(string Short, string Long, List<Doc> Docs)> periods) =>
        periods.OrderByDescending(p => p.Docs.Sum(d => d.Total)).Select(p => p.Long).FirstOrDefault() ?? "";
}
