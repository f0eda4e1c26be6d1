// Stand-in for the Syrilix ERP API, which this repository doesn't hold: what the stock screens filter and show, worked out
// from the stored rows. The stock log's reference, a lot's days until expiry and its expired and expiring-soon
// flags, and a batch's status.
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class StockViews
{
    private const int SoonDays = 30; // "Próximos a Vencer" without a number of days

    /// <summary>Stock/search-movements: the store's search (its date range bounds when the movement was booked), with the reference matching its reference.</summary>
    public static Reply Movements(Req r, Store s)
    {
        var b = r.BodyObj;
        var reference = J.Str(J.Get(b, "reference"));
        b.Remove(J.Key(b, "reference") ?? ""); // a part of it, even a number alone, not the row's whole reference
        return Resources.Search(r, s, Resources.Parse(r), e =>
            string.IsNullOrWhiteSpace(reference) || J.Str(J.Get(e.Doc, "reference"))?.Contains(reference.Trim(), StringComparison.CurrentCultureIgnoreCase) == true);
    }

    /// <summary>Days from now to the row's expirationDate, a day begun counting whole (none without one).</summary>
    private static int? DaysLeft(JsonObject doc) => Sales.Date(J.Get(doc, "expirationDate")) is { } at ? (int)Math.Ceiling((at - DateTime.UtcNow).TotalDays) : null;

    /// <summary>
    /// productexpirations/search: each lot with its days until expiry, expired (past it) and expiring soon (within the daysUntilExpiration
    /// asked, 30 by default); "expired" and "expiringSoon" keep those lots.
    /// </summary>
    public static Reply Expirations(Req r, Store s)
    {
        var b = r.BodyObj;
        var soon = J.Dec(J.Get(b, "daysUntilExpiration")) ?? SoonDays;
        b.Remove(J.Key(b, "daysUntilExpiration") ?? ""); // the window, not a row's days
        foreach (var doc in s.Coll("productexpirations").Select(e => e.Doc))
        {
            var days = DaysLeft(doc) ?? 0;
            (doc["daysUntilExpiration"], doc["isExpired"], doc["isExpiringSoon"]) = (days, days < 0, days >= 0 && days <= soon);
        }
        bool Asked(string flag) => J.Str(J.Get(b, flag)) == "true";
        return Resources.Search(r, s, Resources.Parse(r), e => (!Asked("expired") || J.Str(e.Doc["isExpired"]) == "true")
            && (!Asked("expiringSoon") || J.Str(e.Doc["isExpiringSoon"]) == "true"));
    }

    /// <summary>
    /// batch/search: each batch with its status, as the batch list colours it: "Inactivo" deactivated, "Vencido" past its expiry date,
    /// "Agotado" with no quantity left, "Próximo a vencer" within 30 days of it, "Activo" otherwise.
    /// </summary>
    public static Reply Batches(Req r, Store s)
    {
        foreach (var doc in s.Coll("batch").Select(e => e.Doc))
            J.Set(doc, "status", J.Str(J.Get(doc, "active")) == "false" ? "Inactivo" : DaysLeft(doc) < 0 ? "Vencido"
                : J.Dec(J.Get(doc, "quantity")) <= 0 ? "Agotado" : DaysLeft(doc) <= SoonDays ? "Próximo a vencer" : "Activo");
        return Resources.Search(r, s, Resources.Parse(r));
    }
}
