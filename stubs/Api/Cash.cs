// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the cash sessions of a point of sale.
// A session is opened (Cash/open), takes the sales saved at its point of sale while open and the manual movements
// (CashRegister/manual), and is counted and closed (Cash/close); what the system expects in each payment method is
// worked out from those documents.
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Cash
{
    private const string Sessions = "cash", Closures = "cash/closures", Movements = "cashregister";

    // The buckets of a count (Calculated*/Declared*), and the words of a sale's payment that put it in one.
    private static readonly (string Bucket, string[] Words)[] Methods =
    [
        ("Mp", ["mercado"]), ("Card", ["postnet", "tarjeta", "card"]), ("Bank", ["transf"]), ("Cheque", ["cheque"]),
        ("OtherQr", ["modo", "qr"]), ("OnAccount", ["cuenta", "onaccount"]), ("Cash", [""])
    ];

    public static bool Handles(Req r) => (r.Method, r.Path) switch
    {
        ("POST", "cash/open" or "cash/close" or "cashregister/manual") => true,
        ("QUERY", "cash/sessions/search" or "cashregister/search") => true,
        ("GET", _) => r.Segs.Count == 3 && r.S(0) == "cash" && r.S(1) == "active",
        _ => false
    };

    public static Reply Handle(Req r, Store s) => r.Path switch
    {
        "cash/open" => Open(r, s),
        "cash/close" => Close(r, s),
        "cashregister/manual" => Manual(r, s),
        "cash/sessions/search" => Page(r, SessionRows(s).Where(x => InRange(r, x, "closeDt"))),
        "cashregister/search" => Page(r, (J.Str(J.Get(r.BodyObj, "cashSessionId")) is { } id
            ? MovementsOf(s, s.Find(Sessions, id))
            : s.Coll(Movements).Select(e => (JsonObject)e.Doc.DeepClone())).Where(x => HasTerm(r, x))),
        _ => OpenSessionOf(s, r.Segs[2]) is { } open ? Reply.Ok(Counted(s, open)) : Reply.NotFound("una caja abierta en este punto de venta")
    };

    private static Entry? OpenSessionOf(Store s, string? posId) =>
        s.Coll(Sessions).LastOrDefault(e => J.Eq(J.Get(e.Doc, "status"), "Open") && (posId is null or "0" || J.Eq(J.Get(e.Doc, "posId"), posId)));

    private static Reply Open(Req r, Store s)
    {
        var posId = J.Str(J.Get(r.BodyObj, "posId")) ?? "0";
        if (OpenSessionOf(s, posId) is not null && posId != "0")
            return Reply.Fail(400, "CASH_SESSION_ALREADY_OPEN", "Ya hay una caja abierta en este punto de venta.");
        var sessionId = Guid.NewGuid().ToString();
        var session = s.Add(Sessions, new JsonObject
        {
            ["sessionId"] = sessionId, ["posId"] = J.Dec(J.Get(r.BodyObj, "posId")) ?? 0,
            ["posName"] = J.Str(J.Get(r.BodyObj, "posName")), ["openingBalance"] = J.Dec(J.Get(r.BodyObj, "openingBalance")) ?? 0,
            ["openDt"] = DateTime.UtcNow, ["status"] = "Open", ["userName"] = r.User?.User.FullName
        }, sessionId);
        return Reply.Ok(Counted(s, session));
    }

    /// <summary>The session (OpenCashSessionResponse) with what is expected in each method: the opening balance and the
    /// manual movements in cash, plus the sales of the session by payment method.</summary>
    private static JsonObject Counted(Store s, Entry session)
    {
        var doc = (JsonObject)session.Doc.DeepClone();
        var opening = J.Dec(J.Get(doc, "openingBalance")) ?? 0;
        foreach (var (bucket, _) in Methods)
            doc["calculated" + bucket] = (bucket == "Cash" ? opening : 0)
                + MovementsOf(s, session).Where(m => BucketOf(m) == bucket).Sum(m => Signed(m));
        return doc;
    }

    private static Reply Close(Req r, Store s)
    {
        var b = r.BodyObj;
        if (s.Find(Sessions, J.Str(J.Get(b, "sessionId"))) is not { } session || !J.Eq(J.Get(session.Doc, "status"), "Open"))
            return Reply.NotFound("la caja abierta");
        var counted = Counted(s, session);
        var partial = J.Str(J.Get(b, "isPartial")) == "true";
        var closure = new JsonObject
        {
            ["closureId"] = Guid.NewGuid().ToString(), ["sessionId"] = session.Id, ["posId"] = counted["posId"]?.DeepClone(),
            ["posName"] = counted["posName"]?.DeepClone(), ["userId"] = r.User?.User.C.Id.ToString() ?? "", ["userName"] = r.User?.User.FullName,
            ["closeDt"] = DateTime.UtcNow, ["isPartial"] = partial, ["notes"] = J.Str(J.Get(b, "notes")),
            ["totalBilled"] = MovementsOf(s, session).Where(m => J.Get(m, "saleId", "ticketId") is not null).Sum(m => J.Dec(J.Get(m, "amount")) ?? 0),
            ["totalExtracted"] = MovementsOf(s, session).Where(m => J.Eq(J.Get(m, "type"), "Expense")).Sum(m => J.Dec(J.Get(m, "amount")) ?? 0)
        };
        decimal declaredTotal = 0, calculatedTotal = 0;
        foreach (var (bucket, _) in Methods)
        {
            var declared = J.Dec(J.Get(b, "declared" + bucket)) ?? 0;
            var calculated = J.Dec(counted["calculated" + bucket]) ?? 0;
            closure["declared" + bucket] = declared;
            closure["calculated" + bucket] = calculated;
            declaredTotal += declared;
            calculatedTotal += calculated;
        }
        closure["declaredBalance"] = J.Dec(J.Get(b, "declaredBalance")) is > 0 and var given ? given : declaredTotal;
        closure["calculatedBalance"] = calculatedTotal;
        s.Add(Closures, closure);
        if (!partial) J.Set(session.Doc, "status", "Closed");
        return Reply.Ok(closure.DeepClone());
    }

    /// <summary>CashRegister/manual: an income or expense, of the open session (of its point of sale, or the last one opened) if any.</summary>
    private static Reply Manual(Req r, Store s)
    {
        var b = r.BodyObj;
        var session = OpenSessionOf(s, J.Str(J.Get(b, "posId")));
        s.Add(Movements, new JsonObject
        {
            ["id"] = Guid.NewGuid().ToString(), ["date"] = DateTime.UtcNow, ["concept"] = J.Str(J.Get(b, "description")),
            ["amount"] = J.Dec(J.Get(b, "amount")) ?? 0, ["type"] = J.Str(J.Get(b, "type")) ?? "Income",
            ["posId"] = J.Get(session?.Doc, "posId")?.DeepClone() ?? J.Get(b, "posId")?.DeepClone(),
            ["posName"] = J.Get(session?.Doc, "posName")?.DeepClone() ?? J.Get(b, "posName")?.DeepClone(),
            ["cashSessionId"] = session?.Id, ["paymentWayId"] = WayId(s, "Efectivo"),
            ["paymentWayName"] = "Efectivo", ["methodCode"] = "CASH"
        });
        return Reply.Ok(true);
    }

    /// <summary>A session's movements (SearchCashRegisterResponse): its manual ones and the sales and tickets saved at
    /// its point of sale between its opening and its closing, oldest first, with the running balance.</summary>
    private static List<JsonObject> MovementsOf(Store s, Entry? session)
    {
        if (session is null) return [];
        var closedAt = J.Eq(J.Get(session.Doc, "status"), "Closed")
            ? s.Coll(Closures).Where(c => J.Eq(J.Get(c.Doc, "sessionId"), session.Key)).Select(c => c.Seq).DefaultIfEmpty(long.MaxValue).Max()
            : long.MaxValue;
        var sales = new[] { ("sales", "saleId"), ("tickets", "ticketId") }
            .SelectMany(k => s.Coll(k.Item1).Select(e => (e, Field: k.Item2)))
            .Where(x => x.e.Seq > session.Seq && x.e.Seq < closedAt && J.Eq(J.Get(x.e.Doc, "posId"), J.Str(J.Get(session.Doc, "posId"))))
            .Select(x =>
            {
                var payment = J.Get(x.e.Doc, "paymentInfo") as JsonObject;
                return (x.e.Seq, Row: new JsonObject
                {
                    ["id"] = x.e.Id, ["date"] = J.Get(x.e.Doc, "invoiceDt")?.DeepClone(), ["type"] = "Income",
                    ["concept"] = $"Venta {J.Str(J.Get(x.e.Doc, "invoiceNumber"))} - {J.Str(J.Get(x.e.Doc, "clientName"))}",
                    ["amount"] = J.Dec(J.Get(x.e.Doc, "total")) ?? 0, ["posId"] = J.Get(x.e.Doc, "posId")?.DeepClone(),
                    ["posName"] = J.Get(x.e.Doc, "posName")?.DeepClone(), [x.Field] = x.e.Id,
                    ["paymentWayId"] = WayId(s, J.Str(J.Get(payment, "paymentType")) ?? "Efectivo"), ["paymentWayName"] = J.Str(J.Get(payment, "paymentType")) ?? "Efectivo",
                    ["methodCode"] = J.Str(J.Get(payment, "paymentProvider"))
                });
            });
        var manual = s.Coll(Movements).Where(e => J.Eq(J.Get(e.Doc, "cashSessionId"), session.Key)).Select(e => (e.Seq, Row: (JsonObject)e.Doc.DeepClone()));
        decimal balance = J.Dec(J.Get(session.Doc, "openingBalance")) ?? 0;
        return sales.Concat(manual).OrderBy(x => x.Seq).Select(x =>
        {
            balance += Signed(x.Row);
            x.Row["runningBalance"] = balance;
            return x.Row;
        }).ToList();
    }

    /// <summary>The payment way of that name (cashregister/payment-ways), or an id made from the name.</summary>
    private static string WayId(Store s, string name) =>
        s.Coll("cashregister/payment-ways").FirstOrDefault(e => J.NameOf(e).Equals(name, StringComparison.OrdinalIgnoreCase))?.Key
        ?? new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(name.ToLowerInvariant()))).ToString();

    private static decimal Signed(JsonObject m) => (J.Dec(J.Get(m, "amount")) ?? 0) * (J.Eq(J.Get(m, "type"), "Expense") ? -1 : 1);

    private static string BucketOf(JsonObject m) => Bucket($"{J.Str(J.Get(m, "paymentWayName"))} {J.Str(J.Get(m, "methodCode"))}");

    /// <summary>The bucket of a payment's words (its way or type, and its method or provider): OnAccount is the current account.</summary>
    public static string Bucket(string words) => Methods.First(x => x.Words.Any(words.ToLowerInvariant().Contains)).Bucket;

    /// <summary>Each session (SearchCashSessionsResponse) with its last count, newest first; an open one not yet counted has no closure.</summary>
    private static IEnumerable<JsonObject> SessionRows(Store s) => s.Coll(Sessions).OrderByDescending(e => e.Seq).Select(e =>
    {
        var row = (JsonObject)e.Doc.DeepClone();
        foreach (var (k, v) in s.Coll(Closures).LastOrDefault(c => J.Eq(J.Get(c.Doc, "sessionId"), e.Key))?.Doc ?? [])
            row[k] = v?.DeepClone();
        return row;
    });

    /// <summary>The request's text (searchTerm) in any text of the row.</summary>
    public static bool HasTerm(Req r, JsonObject row) =>
        J.Str(J.Get(r.BodyObj, "searchTerm")) is not { Length: > 0 } term
        || row.Any(p => p.Value is JsonValue && (J.Str(p.Value) ?? "").Contains(term, StringComparison.CurrentCultureIgnoreCase));

    private static bool InRange(Req r, JsonObject row, string field)
    {
        var at = Sales.Date(J.Get(row, field));
        var from = Sales.Date(J.Get(r.BodyObj, "dateFrom"));
        var to = Sales.Date(J.Get(r.BodyObj, "dateTo"));
        var pos = J.Str(J.Get(r.BodyObj, "posId"));
        return (from is null || at >= from) && (to is null || at <= to) && (pos is null || J.Eq(J.Get(row, "posId"), pos)) && HasTerm(r, row);
    }

    /// <summary>One page (pageIndex/pageSize of the request) of computed rows, as a PagedResult.</summary>
    public static Reply Page(Req r, IEnumerable<JsonNode> rows)
    {
        var all = rows.ToList();
        var size = (int)(J.Dec(J.Get(r.BodyObj, "pageSize")) ?? 10);
        var index = (int)(J.Dec(J.Get(r.BodyObj, "pageIndex")) ?? 0);
        if (size <= 0) size = 10;
        return Reply.Ok(new JsonObject
        {
            ["items"] = new JsonArray(all.Skip(index * size).Take(size).Select(n => n.DeepClone()).ToArray()),
            ["totalCount"] = all.Count, ["pageIndex"] = index, ["pageSize"] = size
        });
    }
}
