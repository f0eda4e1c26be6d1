// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the credit notes. A note (SaveCreditNoteRequest) gives back
// units of an invoice or ticket; it is kept under its creditNoteId with its number, date, client, original document and total,
// and leaves the original with a partial or total credit note (what creditnote/available-items and sales/search read); its print data
// is a ticket's.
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

    /// <summary>
    /// A note's print data as the ticket printer reads a document (GetTicketResponse, as an invoice's): its point of sale and number, date,
    /// reason, the original's client and letter, the returned lines and the total, with Source "CreditNote".
    /// </summary>
    public static JsonObject Ticket(Store s, JsonObject note)
    {
        var original = (s.Find("sales", J.Str(J.Get(note, "saleId"))) ?? s.Find("tickets", J.Str(J.Get(note, "ticketId"))))?.Doc;
        var number = (J.Str(J.Get(note, "creditNoteNumber")) ?? "").Split('-');
        var ticket = new JsonObject
        {
            ["pointOfSale"] = int.TryParse(number[0], out var pos) ? pos : 0, ["invoiceNumber"] = number[^1], ["invoiceDt"] = J.Get(note, "creditNoteDt")?.DeepClone(),
            ["source"] = "CreditNote", ["discountComment"] = J.Get(note, "reason")?.DeepClone(), ["total"] = J.Get(note, "total")?.DeepClone(),
            ["saleProducts"] = new JsonArray((J.Get(note, "creditNoteProducts") as JsonArray ?? []).OfType<JsonObject>().Select(l => (JsonNode)new JsonObject
            {
                ["productId"] = J.Get(l, "productId")?.DeepClone(), ["description"] = J.Str(J.Get(l, "productName")) ?? "", ["quantity"] = J.Dec(J.Get(l, "quantity")) ?? 0,
                ["price"] = J.Dec(J.Get(l, "unitPrice")) ?? 0, ["taxRate"] = J.Dec(J.Get(l, "iva")) ?? 0, ["isExempt"] = J.Str(J.Get(l, "isExempt")) == "true",
                ["unitAbbreviation"] = J.Str(J.Get(l, "unitAbbreviation")) ?? ""
            }).ToArray())
        };
        foreach (var field in new[] { "clientId", "clientName", "clientAddress", "clientIvaName", "docNumber", "invoiceType", "posId", "posName" })
            if ((J.Get(original, field) ?? J.Get(note, field)) is { } value) ticket[field] = value.DeepClone();
        return ticket;
    }
}
