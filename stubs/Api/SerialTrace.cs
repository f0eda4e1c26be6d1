// Stand-in for the Syrilix ERP API, which this repository doesn't hold: the trace of a serial number
// (serialnumber/trace/{number}), worked out from the stored serial, its product and batch, and the audit trail of its writes.
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class SerialTrace
{
    /// <summary>The serial with that number as SerialTraceabilityDto: one event for its creation and one for each change of status.</summary>
    public static Reply Handle(Req r, StubState st)
    {
        var s = st.Erp;
        var serial = s.Coll("serialnumber").LastOrDefault(e => J.Eq(J.Get(e.Doc, "number"), r.Segs[2]));
        if (serial is null) return Reply.NotFound();
        var status = J.Str(J.Get(serial.Doc, "statusCode", "status")) ?? "";
        var trail = st.Admin.Coll("audit")
            .Where(a => J.Eq(J.Get(a.Doc, "entityType"), "serialnumber") && J.Eq(J.Get(a.Doc, "primaryKey"), serial.Key)).ToList();
        var events = new JsonArray();
        for (var i = 0; i < trail.Count; i++)
        {
            // A status action sets the status after its write is recorded: the status a write left is the one the next write found.
            var before = StatusIn(trail[i].Doc);
            var after = i + 1 < trail.Count ? StatusIn(trail[i + 1].Doc) : status;
            if (J.Eq(J.Get(trail[i].Doc, "action"), "ADDED")) events.Add(Event(trail[i], "Created", $"Alta del número de serie con estado {after}."));
            else if (before != after) events.Add(Event(trail[i], "StatusChanged", $"Estado: {before} → {after}."));
        }
        return Reply.Ok(new JsonObject
        {
            ["serialNumberId"] = serial.Id, ["number"] = J.Get(serial.Doc, "number")?.DeepClone(),
            ["productName"] = s.Find("products", J.Str(J.Get(serial.Doc, "productId"))) is { } product ? J.NameOf(product) : "",
            ["statusCode"] = status, ["statusName"] = status,
            ["batchNumber"] = J.Get(s.FindAnywhere(J.Str(J.Get(serial.Doc, "batchId")) ?? "")?.Doc, "batchNumber")?.DeepClone(),
            ["events"] = events
        });
    }

    private static string? StatusIn(JsonObject audit) =>
        J.Str(J.Get(JsonNode.Parse(J.Str(J.Get(audit, "oldValues")) ?? "{}") as JsonObject, "statusCode", "status"));

    private static JsonObject Event(Entry audit, string type, string description) => new()
    {
        ["timestamp"] = J.Get(audit.Doc, "createdAt")?.DeepClone(), ["eventType"] = type, ["description"] = description,
        ["user"] = J.Get(audit.Doc, "login")?.DeepClone()
    };
}
