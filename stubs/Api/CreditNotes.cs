// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the credit notes. A note (SaveCreditNoteRequest) gives back
// units of an invoice or ticket; it is kept under its creditNoteId with its number, date, client, original document and total,
// and leaves the original with a partial or total credit note (what creditnote/available-items and sales/search read).
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class CreditNotes
{
    public static Reply Create(Req r, Store s)
    {
        var note = (JsonObject)r.BodyObj.DeepClone();
        var isTicket = !J.IsEmptyId(J.Get(note, "ticketId"));
        if (s.Find(isTicket ? "tickets" : "sales", J.Str(J.Get(note, isTicket ? "ticketId" : "saleId"))) is not { } original)
            return Reply.NotFound("el comprobante");
        var lines = (J.Get(note, "creditNoteProducts") as JsonArray ?? []).OfType<JsonObject>();
        note["creditNoteId"] = Guid.NewGuid().ToString();
        note["creditNoteNumber"] = $"{(int)(J.Dec(J.Get(original.Doc, "posId")) ?? 0):D4}-{s.Coll("creditnote").Count + 1:D8}";
        note["creditNoteDt"] = DateTime.UtcNow;
        note["clientName"] = J.Get(original.Doc, "clientName")?.DeepClone();
        note["originalDocumentType"] = isTicket ? "Ticket" : "FE";
        note["originalDocumentNumber"] = Sales.Number(original.Doc);
        note["total"] = lines.Sum(l => Math.Round((J.Dec(J.Get(l, "unitPrice")) ?? 0) * (J.Dec(J.Get(l, "quantity")) ?? 0), 2));
        var saved = s.Add("creditnote", note);
        Stock.Created(s, "creditnote", saved); // its units come back into the original's warehouse

        var left = Derived.Returnable(s, original, isTicket);
        s.Update(original, new JsonObject { ["creditNoteStatus"] = left.All(l => J.Dec(l["availableQuantity"]) == 0) ? "Total" : "Partial" });
        return Reply.Ok(saved.Saved());
    }
}
