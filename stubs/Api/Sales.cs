// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the sales documents. An invoice, ticket or
// budget is kept as it was sent (SaveSaleRequest) with the number and the client's name the API gives it; its reads
// (sales/invoice/{id}, tickets/{id}, budgets/{id}) and sales/search answer from those documents.
// ARCA (AFIP), which authorizes an invoice, can't be reached from here: the stand-in answers for it. An invoice saved through sales
// is Autorizado; one synced from the point of sale's offline path (sales/contingency/sync) is Pendiente until sales/{id}/authorize-pending
// makes it Autorizado. No CAE is made up.
using System.Globalization;
using System.Text.Json.Nodes;
using Syrilix.Shared.AFIP;

namespace Syrilix.Stub;

public static class Sales
{
    // SourceCode: 2 invoice, 3 ticket, 4 budget; the collection each is kept in, and the label sales/search shows.
    private static readonly Dictionary<int, (string Coll, string Label)> Kinds = new()
    {
        [2] = ("sales", "Factura"), [3] = ("tickets", "Ticket"), [4] = ("budgets", "Presupuesto")
    };

    private static readonly Dictionary<string, int> SourceNames = new(StringComparer.OrdinalIgnoreCase)
    {
        ["FacturaElectronica"] = 2, ["Ticket"] = 3, ["Presupuesto"] = 4
    };

    public static bool Handles(Req r) => (r.Method, r.Path) switch
    {
        ("POST", "sales" or "budgets" or "sales/contingency/sync") => true, // the point of sale's synced offline sales are sales
        ("QUERY", "sales/search") => true,
        ("POST", _) => r.Segs.Count == 3 && r.S(0) == "sales" && r.S(2) == "authorizepending",
        ("GET", _) => r.Segs.Count == 3 && r.Path.StartsWith("sales/invoice/", StringComparison.Ordinal)
                      || r.Segs.Count == 2 && r.S(0) is "tickets" or "budgets",
        _ => false
    };

    public static Reply Handle(Req r, Store s) => r.Method switch
    {
        "POST" when r.S(2) == "authorizepending" => Authorize(s, r.Segs[1]),
        "POST" => Save(r, s),
        "QUERY" => Search(r, s),
        _ => Read(s, r.S(0) switch { "tickets" => 3, "budgets" => 4, _ => 2 }, r.Segs[^1])
    };

    /// <summary>The source a document was sent with (a number or the enum's name); a POST to budgets is a budget.</summary>
    public static int SourceOf(JsonObject doc, int fallback)
    {
        var source = J.Str(J.Get(doc, "source"));
        if (int.TryParse(source, out var n) && Kinds.ContainsKey(n)) return n;
        return source is not null && SourceNames.TryGetValue(source, out var named) ? named : fallback;
    }

    private static Reply Save(Req r, Store s)
    {
        var body = (JsonObject)r.BodyObj.DeepClone();
        var source = r.S(0) == "budgets" ? 4 : SourceOf(body, 2);
        var coll = Kinds[source].Coll;
        body["source"] = SourceNames.First(p => p.Value == source).Key; // by name: GetInvoiceResponse.Source is text
        if (!DateTime.TryParse(J.Str(J.Get(body, "invoiceDt")), CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt) || dt.Year < 2000)
            J.Set(body, "invoiceDt", DateTime.UtcNow);
        var client = s.Find("clients", J.Str(J.Get(body, "clientId")));
        body["clientName"] = client is null ? "Consumidor Final" : J.NameOf(client);

        var e = s.Find(coll, J.Str(J.Get(body, "id")));
        if (e is null)
        {
            body["invoiceNumber"] = (s.Coll(coll).Count + 1).ToString(CultureInfo.InvariantCulture);
            if (source == 2) body["fiscalStatus"] = r.Path == "sales/contingency/sync" ? FiscalStatus.Pending : FiscalStatus.Authorized;
            e = s.Add(coll, body);
            Stock.Created(s, coll, e);
        }
        else
        {
            s.Update(e, body);
        }
        // An invoice made from a ticket (the point of sale's ?ticketId=) leaves the ticket invoiced.
        if (source == 2 && s.Find("tickets", J.Str(J.Get(body, "ticketId"))) is { } ticket)
            J.Set(ticket.Doc, "saleId", e.Id);
        return Saved(e);
    }

    /// <summary>sales/{id}/authorize-pending: ARCA (answered for here) authorizes the invoice; SaveSaleResponse.</summary>
    private static Reply Authorize(Store s, string id)
    {
        if (s.Find("sales", id) is not { } e) return Reply.NotFound("el comprobante");
        s.Update(e, new JsonObject { ["fiscalStatus"] = FiscalStatus.Authorized });
        return Saved(e);
    }

    /// <summary>SaveSaleResponse: the sale's id, version and number.</summary>
    private static Reply Saved(Entry e) =>
        Reply.Ok(new JsonObject { ["entityId"] = e.Id, ["rowVersion"] = e.Version, ["invoiceNumber"] = J.Get(e.Doc, "invoiceNumber")?.DeepClone() });

    /// <summary>GetInvoiceResponse (and GetTicketResponse/GetBudgetResponse): the document with its point of sale.</summary>
    private static Reply Read(Store s, int source, string id)
    {
        if (s.Find(Kinds[source].Coll, id) is not { } e) return Reply.NotFound("el comprobante");
        var doc = (JsonObject)e.Doc.DeepClone();
        doc["pointOfSale"] = J.Dec(J.Get(doc, "posId")) ?? 0;
        return Reply.Ok(doc);
    }

    /// <summary>sales/search (SearchSalesReport): DocType 0 invoices, 1 tickets, 2 budgets, none all; the client's name,
    /// the number and the dates filter; newest first; each row a SaleSummaryDto.</summary>
    private static Reply Search(Req r, Store s)
    {
        var b = r.BodyObj;
        var docType = J.Dec(J.Get(b, "docType"));
        var kinds = docType is null ? Kinds.Keys.ToArray() : [(int)docType + 2];
        var clientName = J.Str(J.Get(b, "clientName"));
        var number = J.Str(J.Get(b, "docNumber"));
        var from = Date(J.Get(b, "dateFrom"));
        var to = Date(J.Get(b, "dateTo"));
        var fiscal = J.Str(J.Get(b, "fiscalStatus"));
        var rows = kinds.Where(Kinds.ContainsKey)
            .SelectMany(k => s.Coll(Kinds[k].Coll).Select(e => (e, Row: Summary(e, k))))
            .Where(x => string.IsNullOrWhiteSpace(clientName) || (J.Str(x.Row["clientName"]) ?? "").Contains(clientName, StringComparison.CurrentCultureIgnoreCase))
            .Where(x => string.IsNullOrWhiteSpace(number) || (J.Str(x.Row["invoiceInfo"]) ?? "").Contains(number, StringComparison.OrdinalIgnoreCase))
            .Where(x => Cash.HasTerm(r, x.Row))
            .Where(x => string.IsNullOrEmpty(fiscal) || J.Eq(x.Row["fiscalStatus"], fiscal))
            .Where(x => Date(x.Row["invoiceDt"]) is not { } dt || ((from is null || dt >= from) && (to is null || dt <= to)))
            .OrderByDescending(x => x.e.Seq)
            .Select(x => (JsonNode)x.Row);
        return Cash.Page(r, rows);
    }

    public static JsonObject Summary(Entry e, int source)
    {
        var d = e.Doc;
        var pos = (int)(J.Dec(J.Get(d, "posId")) ?? 0);
        var payment = J.Get(d, "paymentInfo") as JsonObject;
        return new JsonObject
        {
            ["invoiceId"] = e.Id, ["invoiceInfo"] = $"{Kinds[source].Label} {Number(d)}",
            ["total"] = J.Dec(J.Get(d, "total")) ?? 0, ["netAmount"] = J.Dec(J.Get(d, "netAmount")) ?? 0,
            ["invoiceDt"] = J.Get(d, "invoiceDt")?.DeepClone(), ["posId"] = pos, ["posName"] = J.Get(d, "posName")?.DeepClone(),
            ["source"] = source, ["clientName"] = J.Get(d, "clientName")?.DeepClone(),
            ["paymentType"] = J.Get(payment, "paymentType")?.DeepClone(), ["paymentProvider"] = J.Get(payment, "paymentProvider")?.DeepClone(),
            ["transactionNumber"] = J.Get(payment, "transactionNumber")?.DeepClone(), ["saleId"] = source == 2 ? e.Id : J.Get(d, "saleId")?.DeepClone(),
            ["fiscalStatus"] = J.Get(d, "fiscalStatus")?.DeepClone(),
            ["discount"] = J.Dec(J.Get(d, "discount")) ?? 0, ["surcharge"] = J.Dec(J.Get(d, "surcharge")) ?? 0,
            ["creditNoteStatus"] = J.Get(d, "creditNoteStatus")?.DeepClone() ?? "None"
        };
    }

    /// <summary>A document's point of sale and number as printed (0001-00000001).</summary>
    public static string Number(JsonObject d) =>
        $"{(int)(J.Dec(J.Get(d, "posId")) ?? 0):D4}-{(long.TryParse(J.Str(J.Get(d, "invoiceNumber")), out var n) ? n : 0):D8}";

    public static DateTime? Date(JsonNode? n) =>
        DateTime.TryParse(J.Str(n), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : null;
}
