// Stand-in for the Syrilix ERP API and Admin API, which this repository doesn't hold: the calls of the system screens.
// The central log (Admin logs/search) is one entry per write the stand-in recorded in its audit trail; the backups
// (ERP backup/cloud-list, backup/restore) are the dumps that Files.Backup keeps, the local ones left out of the list as they lie
// in their folder, and a restore puts a dump's documents back.
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Maintenance
{
    public static bool Handles(Req r) =>
        (r.Backend == Backend.Admin && r.Path == "logs/search") || (r.Backend == Backend.Erp && r.Path is "backup/cloudlist" or "backup/restore");

    public static Reply Handle(Req r, StubState st) => r.Path switch
    {
        "logs/search" => Logs(r, st.Admin),
        "backup/cloudlist" => BackupList(st.Erp),
        _ => Restore(r, st)
    };

    /// <summary>logs/search: the audit trail's writes as Information entries, newest first, in the GetLogsResponse shape the log client reads.</summary>
    private static Reply Logs(Req r, Store admin)
    {
        var b = r.BodyObj;
        var search = J.Str(J.Get(b, "search"));
        var level = J.Str(J.Get(b, "level"));
        var from = Sales.Date(J.Get(b, "dateFrom")) ?? DateTime.MinValue;
        var to = Sales.Date(J.Get(b, "dateTo")) ?? DateTime.MaxValue;
        var rows = admin.Coll("audit").OrderByDescending(e => e.Seq).Select(e => LogOf(e.Doc))
            .Where(l => (string.IsNullOrEmpty(level) || J.Eq(l["level"], level))
                        && Sales.Date(l["createdAt"]) is { } at && at >= from && at <= to
                        && (string.IsNullOrWhiteSpace(search) || new[] { "message", "category", "properties" }
                            .Any(k => J.Str(l[k])?.Contains(search.Trim(), StringComparison.CurrentCultureIgnoreCase) == true)))
            .ToList();
        var page = Math.Max((int)(J.Dec(J.Get(b, "page")) ?? 1), 1);
        var size = (int)(J.Dec(J.Get(b, "pageSize")) ?? 0) is > 0 and var z ? z : 50;
        return Reply.Ok(new JsonObject
        {
            ["logs"] = new JsonArray(rows.Skip((page - 1) * size).Take(size).ToArray<JsonNode?>()),
            ["total"] = rows.Count, ["page"] = page, ["pageSize"] = size
        });
    }

    private static JsonObject LogOf(JsonObject audit) => new()
    {
        ["logId"] = J.Str(audit["auditTrailId"]), ["level"] = "Information", ["source"] = "Syrilix.Stub",
        ["category"] = J.Str(audit["entityType"]), ["message"] = $"{J.Str(audit["action"])} {J.Str(audit["entityType"])} {J.Str(audit["primaryKey"])}",
        ["userId"] = J.Str(audit["userId"]), ["ipAddress"] = J.Str(audit["clientIp"]), ["createdAt"] = audit["createdAt"]?.DeepClone(),
        ["properties"] = J.Str(audit["newValues"]) ?? J.Str(audit["oldValues"])
    };

    /// <summary>backup/cloud-list: the kept backups but the local ones, newest first, as the bare CloudFile list the backup client reads.</summary>
    private static Reply BackupList(Store erp) => new(200, new JsonArray(erp.Coll("backup").Where(e => !J.Eq(e.Doc["local"], "true")).OrderByDescending(e => e.Seq).Select(e => (JsonNode?)new JsonObject
    {
        ["id"] = e.Key, ["name"] = J.Str(e.Doc["fileName"]), ["contentType"] = J.Str(e.Doc["contentType"]),
        ["size"] = e.Doc["size"]?.DeepClone(), ["createdTime"] = e.Doc["createdAt"]?.DeepClone()
    }).ToArray()));

    /// <summary>backup/restore: the named dump's documents replace the ERP API's own (its list of backups stays), without audit rows; the bare RestoreResponse.</summary>
    private static Reply Restore(Req r, StubState st)
    {
        var name = Path.GetFileName(J.Str(J.Get(r.BodyObj, "filePath")) ?? "");
        if (st.Erp.Coll("backup").LastOrDefault(e => J.Eq(e.Doc["fileName"], name)) is not { } kept || !st.Files.TryGetValue(kept.Key, out var file))
            return Reply.Fail(400, "NOT_FOUND", $"No se encontró el backup {name}.");

        var dump = JsonNode.Parse(file.Bytes)!.AsObject();
        var written = st.Erp.Written;
        st.Erp.Written = null;
        try
        {
            foreach (var (coll, entries) in st.Erp.All.Where(c => c.Key != "backup")) entries.Clear();
            foreach (var (coll, rows) in dump)
                foreach (var row in rows!.AsArray().OfType<JsonObject>()) st.Erp.Add(coll, (JsonObject)row.DeepClone());
        }
        finally
        {
            st.Erp.Written = written;
        }
        return new Reply(200, new JsonObject { ["success"] = true, ["message"] = $"Backup {name} restaurado: {dump.Sum(c => c.Value!.AsArray().Count)} registros." });
    }
}
