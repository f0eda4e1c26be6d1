// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the current accounts, worked out from the stored rows.
// A client's is its current-account sales (Analytics.OnAccount) less their credit notes and its payments (CustomerAccount/payment);
// a provider's is its purchases less the payments saved for it (PaymentProvider). What a payment doesn't impute to a document
// goes to the oldest ones, as in the aging report.
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Accounts
{
    /// <summary>
    /// What is still owed on each document (its key and amount), in the order given: its amount less what the payments impute to it
    /// (their <paramref name="lines"/>, naming the document under <paramref name="doc"/> with the <paramref name="amount"/>), the rest
    /// of the payments' <paramref name="total"/> going to the first ones; and what of the payments is left over.
    /// </summary>
    private static (List<decimal> Owed, decimal Left) Settle(IEnumerable<(string Key, decimal Amount)> docs, List<JsonObject> payments,
        string total, string lines, string doc, string amount)
    {
        var imputed = payments.SelectMany(p => (J.Get(p, lines) as JsonArray ?? []).OfType<JsonObject>()).ToList();
        var loose = payments.Sum(p => J.Dec(J.Get(p, total)) ?? 0) - imputed.Sum(i => J.Dec(J.Get(i, amount)) ?? 0);
        var owed = new List<decimal>();
        foreach (var (key, due) in docs)
        {
            var left = due - imputed.Where(i => J.Eq(J.Get(i, doc), key)).Sum(i => J.Dec(J.Get(i, amount)) ?? 0);
            var paid = Math.Clamp(loose, 0, Math.Max(left, 0));
            (left, loose) = (left - paid, loose - paid);
            owed.Add(left);
        }
        return (owed, loose);
    }

    /// <summary>The credit notes of a sale or ticket.</summary>
    private static List<Entry> CreditNotes(Store s, Analytics.Doc d) =>
        s.Coll("creditnote").Where(e => J.Eq(J.Get(e.Doc, d.Source == 3 ? "ticketId" : "saleId"), d.Entry.Key)).ToList();

    /// <summary>A client's current-account sales, oldest first, each with what is still owed on it (its total less its credit notes, Settle'd
    /// against the client's payments); and what of the payments is left over.</summary>
    public static (List<(Analytics.Doc Sale, decimal Owed)> Sales, decimal Left) Client(Store s, string clientId, IEnumerable<Analytics.Doc> sales)
    {
        var list = sales.OrderBy(d => d.Date).ToList();
        var payments = s.Coll("customeraccount").Where(e => J.Eq(J.Get(e.Doc, "clientId"), clientId)).Select(e => e.Doc).ToList();
        var (owed, left) = Settle(list.Select(d => (d.Entry.Key, d.Total - CreditNotes(s, d).Sum(e => J.Dec(J.Get(e.Doc, "total")) ?? 0))),
            payments, "totalAmount", "imputations", "saleId", "allocatedAmount");
        return (list.Select((d, i) => (d, owed[i])).ToList(), left);
    }

    /// <summary>
    /// CustomerAccount/{clientId}/balance (what the client still owes), CustomerAccount/{clientId}/pending-invoices (each sale not paid in
    /// full) and CustomerAccount/search (its sales, their credit notes and its payments, oldest first, what it owes positive).
    /// </summary>
    public static Reply Customer(Req r, Store s)
    {
        var clientId = r.S(1) == "search" ? J.Str(J.Get(r.BodyObj, "clientId")) ?? "" : r.Segs[1];
        var (sales, left) = Client(s, clientId, Analytics.OnAccount(new JsonObject(), s).Where(d => J.Eq(J.Get(d.Entry.Doc, "clientId"), clientId)));
        if (r.S(2) == "balance")
            return Reply.Ok(new JsonObject
            {
                ["clientId"] = clientId, ["clientName"] = s.Find("clients", clientId) is { } c ? J.NameOf(c) : "",
                ["totalBalance"] = sales.Sum(x => x.Owed) - left
            });
        if (r.S(2) == "pendinginvoices")
            return Reply.Ok(new JsonArray(sales.Where(x => x.Owed > 0).Select(x => (JsonNode)new JsonObject
            {
                ["saleId"] = x.Sale.Entry.Id, ["invoiceNumber"] = Sales.Number(x.Sale.Entry.Doc), ["invoiceDt"] = x.Sale.Date,
                ["total"] = x.Sale.Total, ["paidAmount"] = x.Sale.Total - x.Owed
            }).ToArray()));
        var rows = sales.SelectMany(x => CreditNotes(s, x.Sale).Select(n => Movement(n, J.Get(n.Doc, "creditNoteDt"), $"Nota de Crédito {J.Str(J.Get(n.Doc, "creditNoteNumber"))}",
                "CreditNote", -(J.Dec(J.Get(n.Doc, "total")) ?? 0)))
            .Prepend(Movement(x.Sale.Entry, J.Get(x.Sale.Entry.Doc, "invoiceDt"), J.Str(Sales.Summary(x.Sale.Entry, x.Sale.Source)["invoiceInfo"])!, "Sale", x.Sale.Total)))
            .Concat(s.Coll("customeraccount").Where(e => J.Eq(J.Get(e.Doc, "clientId"), clientId))
                .Select(e => Movement(e, J.Get(e.Doc, "createdAt"), "Cobro", "Payment", -(J.Dec(J.Get(e.Doc, "totalAmount")) ?? 0))));
        return Cash.Page(r, rows.OrderBy(x => Sales.Date(x["date"])));
    }

    /// <summary>A row of an account's history (Search*AccountResponse): the document's id and date, what it is, and its amount.</summary>
    private static JsonObject Movement(Entry e, JsonNode? date, string concept, string type, decimal amount) => new()
    {
        ["id"] = e.Id, ["date"] = date?.DeepClone(), ["concept"] = concept, ["type"] = type, ["amount"] = amount
    };

    /// <summary>A provider's purchases (all, or those given), oldest first, each with what is still owed on it (Settle'd against its payments),
    /// its payments, and its balance (what is owed less what of the payments is left over).</summary>
    public static (List<(Entry Purchase, decimal Owed)> Purchases, List<Entry> Payments, decimal Balance) Provider(Store s, string providerId,
        IEnumerable<Entry>? of = null)
    {
        var purchases = (of ?? s.Coll("purchase").Where(e => J.Eq(J.Get(e.Doc, "providerId"), providerId))).OrderBy(e => Sales.Date(J.Get(e.Doc, "invoiceDt"))).ToList();
        var payments = s.Coll("paymentprovider").Where(e => J.Eq(J.Get(e.Doc, "providerId"), providerId)).ToList();
        var (owed, left) = Settle(purchases.Select(e => (e.Key, J.Dec(J.Get(e.Doc, "total")) ?? 0)), payments.Select(e => e.Doc).ToList(),
            "total", "allocations", "purchaseId", "amount");
        return (purchases.Select((e, i) => (e, owed[i])).ToList(), payments, owed.Sum() - left);
    }

    /// <summary>
    /// ProviderCurrentAccount/{providerId}/balance (its purchases less its payments, and the purchases not paid in full) and
    /// ProviderCurrentAccount/search (its purchases and, negative, its payments, oldest first).
    /// </summary>
    public static Reply ProviderAccount(Req r, Store s)
    {
        var providerId = r.S(1) == "search" ? J.Str(J.Get(r.BodyObj, "providerId")) ?? "" : r.Segs[1];
        var (purchases, payments, balance) = Provider(s, providerId);
        if (r.S(1) != "search")
        {
            var provider = s.Find("providers", providerId)?.Doc;
            return Reply.Ok(new JsonObject
            {
                ["providerId"] = providerId, ["providerName"] = J.Str(J.Get(provider, "name")) ?? "", ["cuit"] = J.Str(J.Get(provider, "cuit")) ?? "",
                ["phone"] = J.Str(J.Get(provider, "phone")) ?? "", ["totalBalance"] = balance,
                ["totalPurchases"] = purchases.Sum(x => J.Dec(J.Get(x.Purchase.Doc, "total")) ?? 0), ["totalPayments"] = payments.Sum(e => J.Dec(J.Get(e.Doc, "total")) ?? 0),
                ["pendingInvoicesCount"] = purchases.Count(x => x.Owed > 0)
            });
        }
        var rows = purchases.Select(x =>
            {
                var row = Movement(x.Purchase, J.Get(x.Purchase.Doc, "invoiceDt"), $"Compra {J.Str(J.Get(x.Purchase.Doc, "invoiceNumber"))}", "Purchase", J.Dec(J.Get(x.Purchase.Doc, "total")) ?? 0);
                (row["documentNumber"], row["purchaseId"], row["pendingAmount"]) = (J.Get(x.Purchase.Doc, "invoiceNumber")?.DeepClone(), x.Purchase.Id, x.Owed);
                return row;
            })
            .Concat(payments.Select(e =>
            {
                var paidAt = new[] { J.Get(J.Get(e.Doc, "payment") as JsonObject, "paymentDt"), J.Get(e.Doc, "invoiceDt"), J.Get(e.Doc, "createdAt") }
                    .FirstOrDefault(n => Sales.Date(n)?.Year > 1); // its payment's date, else its own, else when it was saved
                var row = Movement(e, paidAt, $"Pago {J.Str(J.Get(e.Doc, "description"))}".Trim(), "PaymentProvider", -(J.Dec(J.Get(e.Doc, "total")) ?? 0));
                (row["documentNumber"], row["paymentProviderId"]) = (J.Get(e.Doc, "invoiceNumber")?.DeepClone(), e.Id);
                return row;
            }));
        return Cash.Page(r, rows.OrderBy(x => Sales.Date(x["date"])));
    }

    /// <summary>providers/search: the store's search, each provider with its balance (ProviderAccount's), OnlyDebtors keeping those that owe.</summary>
    public static Reply Providers(Req r, Store s)
    {
        foreach (var e in s.Coll("providers")) J.Set(e.Doc, "balance", Provider(s, e.Key).Balance);
        var debtors = J.Str(J.Get(r.BodyObj, "onlyDebtors")) == "true";
        return Resources.Search(r, s, Resources.Parse(r), e => !debtors || J.Dec(J.Get(e.Doc, "balance")) > 0);
    }
}
