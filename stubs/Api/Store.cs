// Stand-in for the Syrilix ERP API and Admin API, which this repository doesn't hold:
// the generic in-memory document store. A resource is the path before the id/action
// (products, pricelist/items, company/store-banners…); what it answers comes from what was sent to it.
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public sealed class Entry
{
    public required string Key { get; init; }
    public required JsonNode KeyNode { get; init; }
    public required string PkField { get; init; }
    public required JsonObject Doc { get; set; }
    public long Seq { get; init; }
    public uint Version { get; set; } = 1;

    public JsonNode Id => KeyNode.DeepClone();

    /// <summary>By id; a key that is no id (a draft key, a slug, a lot) also matches any text field holding it.</summary>
    public bool Matches(string key) =>
        string.Equals(Key, key, StringComparison.OrdinalIgnoreCase)
        || (!J.IsId(key) && Doc.Any(p => J.Eq(p.Value, key)));

    /// <summary>What a save answers: the document plus EntityId and RowVersion (Save*Response).</summary>
    public JsonObject Saved()
    {
        var o = (JsonObject)Doc.DeepClone();
        o["entityId"] = Id;
        if (!J.IsNumber(J.Get(o, "rowVersion"))) o["rowVersion"] = Version;
        return o;
    }
}

public sealed class Store
{
    private readonly Dictionary<string, List<Entry>> _colls = new(StringComparer.OrdinalIgnoreCase);
    private long _seq;

    public IEnumerable<KeyValuePair<string, List<Entry>>> All => _colls;

    /// <summary>Called on each write (ADDED, MODIFIED with the document before, DELETED): the audit trail.</summary>
    public Action<string, string, Entry, JsonObject?>? Written { get; set; }

    public List<Entry> Coll(string name) => _colls.TryGetValue(name, out var list) ? list : _colls[name] = [];

    public bool Has(string name) => _colls.TryGetValue(name, out var list) && list.Count > 0;

    public Entry? Find(string coll, string? key) => key is null ? null : Coll(coll).FirstOrDefault(e => e.Matches(key));

    /// <summary>The user name of the request being answered (StubState.Actor): who a write records as having made it.</summary>
    public string? UserName { get; set; }

    /// <summary>The other backend's store: a row of one can name a row of the other (a company's default warehouse).</summary>
    public Store? Peer { get; set; }

    /// <summary>The row of that id in any resource of either backend; a settings document kept under its owner's id (company/erp-config) is not it.</summary>
    public Entry? FindAnywhere(string key, bool peer = true) =>
        _colls.Where(c => !Resources.IsSingleton(c.Key)).SelectMany(c => c.Value).FirstOrDefault(e => e.Key.Equals(key, StringComparison.OrdinalIgnoreCase))
        ?? (peer ? Peer?.FindAnywhere(key, false) : null);

    /// <summary>Adds a document, keeping the id it carries or giving it one (an int where its id field is a number).</summary>
    public Entry Add(string coll, JsonObject doc, string? key = null)
    {
        var list = Coll(coll);
        var pk = J.PkName(doc, coll) ?? Resources.Unsent.GetValueOrDefault(coll).Id ?? "id";
        var current = J.Get(doc, pk);
        JsonNode keyNode;
        if (key is not null)
            keyNode = J.IsNumber(current) && long.TryParse(key, out var n) ? (JsonNode)n : (JsonNode)key;
        else if (!J.IsEmptyId(current))
            keyNode = current!.DeepClone();
        else if (J.IsNumber(current))
            keyNode = list.Select(e => J.IsNumber(e.KeyNode) ? (long)J.Dec(e.KeyNode)! : 0).DefaultIfEmpty(0).Max() + 1;
        else
            keyNode = Guid.CreateVersion7().ToString(); // time-ordered, so "Id desc" lists the newest first as numeric keys do

        J.Set(doc, pk, keyNode.DeepClone());
        if (J.IsNumber(J.Get(doc, "rowVersion"))) J.Set(doc, "rowVersion", 1);
        foreach (var date in new[] { "createdAt", Resources.Unsent.GetValueOrDefault(coll).Date ?? "createdAt" })
            if (J.IsEmptyId(J.Get(doc, date))) J.Set(doc, date, DateTime.UtcNow);
        LineIds(doc);
        var entry = new Entry { Key = J.Str(keyNode)!, KeyNode = keyNode, PkField = J.Key(doc, pk)!, Doc = doc, Seq = ++_seq };
        list.Add(entry);
        Written?.Invoke(coll, "ADDED", entry, null);
        return entry;
    }

    public void Update(Entry e, JsonObject changes)
    {
        var before = (JsonObject)e.Doc.DeepClone();
        foreach (var (k, v) in changes.ToList()) J.Set(e.Doc, k, v?.DeepClone());
        e.Doc[e.PkField] = e.Id;
        e.Version++;
        if (J.IsNumber(J.Get(e.Doc, "rowVersion"))) J.Set(e.Doc, "rowVersion", e.Version);
        LineIds(e.Doc);
        Written?.Invoke(_colls.First(c => c.Value.Contains(e)).Key, "MODIFIED", e, before);
    }

    public void Remove(string coll, Entry e)
    {
        Coll(coll).Remove(e);
        Written?.Invoke(coll, "DELETED", e, e.Doc);
    }

    /// <summary>Nested lines (BOM items, transfer items…) saved without their id get one, under "id" or the key their list names (ingredients: ingredientId).</summary>
    private static void LineIds(JsonObject doc)
    {
        foreach (var (list, lines) in doc.Where(p => p.Value is JsonArray).ToList())
            foreach (var line in lines!.AsArray().OfType<JsonObject>())
                if ((J.Key(line, "id") ?? J.Key(line, J.Singular(list) + "Id")) is { } k && J.IsEmptyId(line[k])) line[k] = Guid.NewGuid().ToString();
    }
}

/// <summary>Where a path points: resource, id, action, parent (for nested resources), and the lookup words.</summary>
public sealed record Route(string Coll, string? Id, string? Action, string? ParentField, string? ParentId,
    string? Hint, string? ListWord, string? Finder, string? FinderValue, string? RawLast);

public static class Resources
{
    // Verbs some clients put in the path instead of the HTTP method (users/save, roles/detail/{id}…).
    private static readonly HashSet<string> Crud = ["save", "create", "update", "detail", "details", "remove", "delete"];
    // Trailing words that mean "the whole list".
    private static readonly HashSet<string> ListWords = ["all", "list", "my", "tenant", "byapp", "cloudlist"];
    // Words that ask for one settings-like document rather than a list.
    private static readonly HashSet<string> Singletons =
    [
        "config", "erpconfig", "securitypolicy", "current", "profile", "info", "stats", "version", "metrics", "quota",
        "databasesize", "kpis", "usage", "gatewayconfig", "status", "balance", "lookups", "matrix", "explosion"
    ];
    // "X/{word}/{value}": the documents of X holding that value (by-product, active, latest…).
    private static readonly HashSet<string> Finders = ["active", "latest", "pending", "available", "trace"];
    private static readonly HashSet<string> SingleFinders = ["active", "latest", "trace", "byhardware"];

    // Actions on one document: the status they set, the flag they raise, and whether the client reads a bool.
    private sealed record Act(string? Status = null, string? Flag = null, bool Bool = false);
    private static readonly Dictionary<string, Act> Acts = new()
    {
        ["confirm"] = new("Confirmed", Bool: true),
        ["backtodraft"] = new("Draft", Bool: true),
        ["complete"] = new("Completed"),
        ["close"] = new("Closed"),
        ["cancel"] = new("Cancelled", Bool: true),
        ["refund"] = new("Refunded", Bool: true),
        ["status"] = new(),
        ["tracking"] = new(Bool: true),
        ["read"] = new(Flag: "isRead", Bool: true),
        ["setprimary"] = new(Flag: "isPrimary", Bool: true),
        ["runnow"] = new(Flag: "lastRunDate", Bool: true),
        ["toggle"] = new(Flag: "!isActive"),
        ["print"] = new(Flag: "printed"),
        ["takeover"] = new(Flag: "takenOver"),
        ["clone"] = new()
    };
    private static readonly HashSet<string> CollActions = ["lookup", "summary", "batch", "adjust", "open", "readall", "clearread"];

    // Resources whose clients read a bool from create/update/delete, a bare id from a POST save, or an object from delete
    // ("Backend:resource" where the two backends' clients read differently, e.g. 009's tenant services on the ERP API).
    private static readonly HashSet<string> BoolWrites =
    [
        "company", "company/erpconfig", "company/securitypolicy", "roles", "devices", "logs", "cashregister",
        "customeraccount", "email/send", "email/senddocument", "products/bulkcleanup/quickrename",
        "store/wishlist", "cloudconfig/uploadcredentials", "Erp:securitypolicy"
    ];
    private static readonly HashSet<string> IdReturns =
    [
        "emailaccount", "paymentintegration", "pointofsale", "appmodule", "app", "billing/gatewayconfig", "contracts/accept",
        "contracts/plan", "pastryorder", "subscriptionplan", "termstemplate", "Erp:states", "Erp:cities"
    ];
    private static readonly HashSet<string> DeleteObjects =
    [
        "Admin:cities", "units", "Admin:states", "ivas", "doctypes", "clientspecialprice", "paymentprovider", "pricelist", "pricelist/items",
        "providers", "purchase", "saleorders", "Erp:company"
    ];
    // Admin typed clients that read the bare list/object instead of the envelope (004 AdminRoleClient, AdminUserClient…).
    private static readonly HashSet<string> BareReads = ["Admin:roles", "Admin:users", "Admin:company", "Admin:devices", "Admin:securitypolicy"];
    private static readonly HashSet<string> BoolActionColls = ["pastryorder"];
    private static readonly Dictionary<string, string> Aliases = new()
    {
        ["store/catalog"] = "products", ["store/product"] = "products", ["cash/sessions"] = "cash", ["cash/closures"] = "cash",
        ["cashregister/manual"] = "cashregister", ["customeraccount/payment"] = "customeraccount"
    };
    // What the clients' DTOs read of a row that its save doesn't send: the id field and the date of creation.
    public static readonly Dictionary<string, (string? Id, string? Date)> Unsent = new() { ["productionorder"] = ("orderId", "orderDate") };
    // Rows a resource keys by fields rather than by an id of their own (its DELETE path names them): a POST with those values updates the row.
    private static readonly Dictionary<string, string[]> NaturalKeys = new() { ["productexpirations"] = ["productId", "lot"] };
    private static readonly string[] TextKeys = ["searchTerm", "filter", "term", "search", "q", "query", "text", "keyword", "name", "description"];
    // A bound of a date range (DateFrom, FromDate, DtTo, ExpirationDateTo…): the name of the date it bounds, and from or to.
    private static readonly System.Text.RegularExpressions.Regex RangeKey = new("^(.*?)(from|to)(date|dt)?$");
    private static readonly HashSet<string> PagingKeys =
        ["pageindex", "pagesize", "page", "orderby", "orderdescending", "sortby", "sortdirection", "take", "skip", "exportall", "getall",
         "productsearchterm", "stockfilter"];

    public static Reply Handle(Req r, Store s)
    {
        var rt = Parse(r);
        if (rt.RawLast is not null && !s.Has(rt.Coll))
        {
            var prefix = rt.Coll[..rt.Coll.LastIndexOf('/')];
            prefix = Aliases.GetValueOrDefault(prefix, prefix);
            if (s.Find(prefix, rt.RawLast) is not null) rt = rt with { Coll = prefix, Id = rt.RawLast, RawLast = null };
        }

        if (rt is { RawLast: not null, Coll: var c } && c.EndsWith("/exists", StringComparison.Ordinal))
            return Reply.Ok(s.Coll(c[..^7]).Any(e => r.Query.All(q => J.Get(e.Doc, q.Key) is not { } v || J.Eq(v, q.Value))));

        // company/info and company/current are the companies of the lists (company, company/search): by companyId, or the last one.
        if (rt.Coll is "company/info" or "company/current")
        {
            if (r.Method != "GET") return Save(r, s, rt with { Coll = "company", Hint = "info" });
            var company = s.Find("company", r.Q("companyId")) ?? s.Coll("company").LastOrDefault();
            return Reply.Ok(company is null ? new JsonObject() : Shaped(s, company));
        }

        var reply = rt.Action is not null ? Action(r, s, rt)
            : rt.Finder is not null ? Find(r, s, rt)
            : r.Method switch
            {
                "GET" => rt.Id is null ? List(r, s, rt) : Get(s, rt),
                "POST" or "PUT" or "PATCH" when r.Body is JsonArray items && (rt.ParentId ?? rt.Id) is not null => Replace(s, rt, items),
                "POST" when rt.Id is null && J.Get(r.BodyObj, "pageIndex") is not null && J.Get(r.BodyObj, "pageSize") is not null
                    => Search(r, s, rt), // a paging request posted to a resource (tenants/{id}/devices) asks for a page of it
                "POST" or "PUT" or "PATCH" => Save(r, s, rt),
                "DELETE" => Delete(r, s, rt),
                "QUERY" => Search(r, s, rt),
                _ => Reply.Fail(405, "METHOD_NOT_ALLOWED", $"Método {r.Method} no admitido.")
            };

        var bare = BareReads.Contains($"{r.Backend}:{rt.Coll}") && rt is { Hint: null, ListWord: null, Action: null, Finder: null }
                   && (r.Method == "GET" || (r.Method == "POST" && rt.Coll == "securitypolicy"));
        return bare ? reply.Bare() : reply;
    }

    private static bool In(HashSet<string> set, Req r, string coll) => set.Contains(coll) || set.Contains($"{r.Backend}:{coll}");

    private static bool IsAction(Req r, string word) =>
        word.StartsWith("search", StringComparison.Ordinal) || word is "lookup" or "summary"
        || (r.Method != "GET" && (Acts.ContainsKey(word) || CollActions.Contains(word) || (word == "info" && r.S(0) == "products")));

    public static Route Parse(Req r)
    {
        var toks = new List<string>(r.Segs);
        string? hint = null, id = null, action = null, listWord = null, finder = null, finderValue = null;
        for (var i = toks.Count - 1; i >= 1; i--)
            if (!J.IsId(toks[i]) && Crud.Contains(J.Norm(toks[i]))) { hint ??= J.Norm(toks[i]); toks.RemoveAt(i); }

        string Last(int back = 1) => J.Norm(toks[^back]);
        if (toks.Count >= 3 && (toks[^2].StartsWith("by-", StringComparison.OrdinalIgnoreCase) || Finders.Contains(Last(2))))
        {
            finder = Last(2); finderValue = toks[^1]; toks.RemoveRange(toks.Count - 2, 2);
        }
        else if (toks.Count >= 2 && J.IsId(toks[^1])) { id = toks[^1]; toks.RemoveAt(toks.Count - 1); }
        else if (toks.Count >= 3 && J.IsId(toks[^2]) && IsAction(r, Last())) { action = Last(); id = toks[^2]; toks.RemoveRange(toks.Count - 2, 2); }
        else if (toks.Count >= 2 && IsAction(r, Last())) { action = Last(); toks.RemoveAt(toks.Count - 1); }
        else if (toks.Count >= 2 && ListWords.Contains(Last())) { listWord = Last(); toks.RemoveAt(toks.Count - 1); }

        string? parentField = null, parentId = null;
        for (var i = toks.Count - 1; i >= 1; i--)
            if (J.IsId(toks[i]))
            {
                parentId = toks[i];
                parentField = J.Camel(J.Singular(toks[i - 1])) + "Id";
                toks.RemoveAt(i);
                break;
            }
        toks.RemoveAll(J.IsId);

        var rawLast = toks.Count >= 2 && id is null && action is null && finder is null && listWord is null ? toks[^1] : null;
        var coll = string.Join('/', toks.Select(J.Norm));
        if (Aliases.TryGetValue(coll, out var alias)) (coll, rawLast) = (alias, null); // cashregister/manual is cashregister itself
        return new Route(coll, id, action, parentField, parentId, hint, listWord, finder, finderValue, rawLast);
    }

    public static bool IsSingleton(string coll) => coll.Split('/').Skip(1).Any(Singletons.Contains) || Singletons.Contains(coll);

    // A document (one, or each row of a list or search) without the members saved as null: the API answers its own values there (a null sent for an
    // optional request field is read back into a non-nullable one, e.g. SaveTenantRequest → GetTenantResponse).
    private static Reply Get(Store s, Route rt) =>
        s.Find(rt.Coll, rt.Id) is { } e
            ? Reply.Ok(Shaped(s, e))
            : Reply.NotFound();

    public static JsonObject WithoutNulls(Entry e) => WithoutNulls(e.Doc);

    // Also in the parts it holds (company/erp-config's erpSetting, storeSetting…).
    private static JsonObject WithoutNulls(JsonObject o) =>
        new(o.Where(p => p.Value is not null).Select(p => KeyValuePair.Create(p.Key, p.Value is JsonObject part ? WithoutNulls(part) : p.Value!.DeepClone())));

    private static Reply List(Req r, Store s, Route rt)
    {
        var crit = Criteria(r);
        if (IsSingleton(rt.Coll))
            return Reply.Ok(Filter(s.Coll(rt.Coll), crit, rt, s).LastOrDefault() is { } settings ? WithoutNulls(settings) : new JsonObject());
        var coll = rt.Coll;
        if (!s.Has(coll) && rt.RawLast is not null && rt.ParentId is null && s.Has(coll[..coll.LastIndexOf('/')])) coll = coll[..coll.LastIndexOf('/')];
        return Reply.Ok(new JsonArray(Filter(s.Coll(coll), crit, rt, s).Select(e => (JsonNode)Shaped(s, e)).ToArray()));
    }

    private static Reply Save(Req r, Store s, Route rt)
    {
        var body = r.Body as JsonObject ?? new JsonObject();
        if (rt.ParentField is not null && J.IsEmptyId(J.Get(body, rt.ParentField))) J.Set(body, rt.ParentField, rt.ParentId);
        var pk = J.PkName(body, rt.Coll);
        var target = rt.Id ?? (pk is not null && !J.IsEmptyId(body[pk]) ? J.Str(body[pk]) : null);
        var e = target is not null ? s.Find(rt.Coll, target) : IsSingleton(rt.Coll) ? s.Coll(rt.Coll).LastOrDefault()
            : NaturalKeys.TryGetValue(rt.Coll, out var keys) ? s.Coll(rt.Coll).FirstOrDefault(x => keys.All(k => J.Eq(J.Get(x.Doc, k), J.Str(J.Get(body, k))))) : null;
        // A settings document under its owner's id (company/erp-config/{companyId}) belongs to that owner in each of its parts.
        if (IsSingleton(rt.Coll) && rt.Id is not null && J.PkName(body, rt.Coll) is { } owner)
            foreach (var part in body.Select(p => p.Value).OfType<JsonObject>().Where(part => J.Key(part, owner) is not null)) J.Set(part, owner, rt.Id);
        var oldPrice = J.Dec(J.Get(e?.Doc, "price"));
        if (rt.Coll == "products" && (J.IsEmptyId(J.Get(body, "productCode")) || J.Eq(J.Get(body, "productCode"), "aut"))) // the API numbers a product that comes without its code (or "aut")
            J.Set(body, "productCode", J.Get(e?.Doc, "productCode")?.DeepClone()
                ?? s.Coll("products").Select(x => (int)(J.Dec(J.Get(x.Doc, "productCode")) ?? 0)).DefaultIfEmpty(0).Max() + 1);
        if (rt.Coll == "products" && Prices.IvaRates.TryGetValue((int)(J.Dec(J.Get(body, "ivaId")) ?? 0), out var rate)) J.Set(body, "iva", rate);
        foreach (var lines in body.Select(p => p.Value).OfType<JsonArray>()) // a line sent marked isDeleted (a formula's ingredient) is removed
            foreach (var line in lines.OfType<JsonObject>().Where(l => J.Str(J.Get(l, "isDeleted")) == "true").ToList()) lines.Remove(line);
        if (e is null) Stock.Created(s, rt.Coll, e = s.Add(rt.Coll, body, rt.Id));
        else
        {
            var before = (JsonObject)e.Doc.DeepClone();
            s.Update(e, body);
            Stock.Edited(s, rt.Coll, e, before);
        }
        if (rt.Coll == "products") Derived.RecordPrice(s, e, oldPrice, r.User?.User.C.UserName);

        if (rt.Hint is null && In(BoolWrites, r, rt.Coll)) return Reply.Ok(true);
        if (rt.Hint is null && r.Method == "POST" && In(IdReturns, r, rt.Coll)) return Reply.Ok(e.Id); // their POST saves create or update
        return Reply.Ok(e.Saved());
    }

    /// <summary>An array sent to a nested resource (products/{id}/components, roles/{id}/permissions) replaces its items.</summary>
    private static Reply Replace(Store s, Route rt, JsonArray items)
    {
        var field = rt.ParentField ?? "parentId";
        var parent = rt.ParentId ?? rt.Id;
        s.Coll(rt.Coll).RemoveAll(e => J.Eq(J.Get(e.Doc, field), parent));
        var named = rt.Coll.Split('/')[^1];
        foreach (var item in items)
        {
            var doc = item is JsonObject o ? (JsonObject)o.DeepClone()
                : s.Find(named, J.Str(item))?.Doc.DeepClone() as JsonObject ?? new JsonObject { ["value"] = item?.DeepClone() };
            J.Set(doc, field, parent);
            s.Add(rt.Coll, doc);
        }
        return Reply.Ok(true);
    }

    private static Reply Delete(Req r, Store s, Route rt)
    {
        var body = r.BodyObj;
        var pk = J.PkName(body, rt.Coll);
        var target = rt.Id ?? (pk is not null ? J.Str(body[pk]) : null) ?? r.Q("id");
        if (target is null)
        {
            s.Coll(rt.Coll).Clear();
            return Reply.Ok(true);
        }
        if (s.Find(rt.Coll, target) is not { } e) return Reply.NotFound();
        s.Remove(rt.Coll, e);
        return In(DeleteObjects, r, rt.Coll)
            ? Reply.Ok(new JsonObject { ["entityId"] = e.Id, ["rowVersion"] = e.Version })
            : Reply.Ok(true);
    }

    /// <summary>A page of the documents matching the criteria (and <paramref name="keep"/>, the criteria a resource reads its own way).</summary>
    public static Reply Search(Req r, Store s, Route rt, Func<Entry, bool>? keep = null)
    {
        var crit = Criteria(r);
        var rows = Sort(Filter(s.Coll(rt.Coll), crit, rt, s).Where(keep ?? (_ => true)).ToList(), J.Str(J.Get(crit, "orderBy", "sortBy")));
        var all = new[] { "exportAll", "getAll" }.Any(k => J.Str(J.Get(crit, k)) == "true");
        var size = (int)(J.Dec(J.Get(crit, "pageSize")) ?? 10);
        if (size <= 0) size = 10;
        var index = J.Get(crit, "pageIndex") is { } pi ? (int)(J.Dec(pi) ?? 0)
            : J.Get(crit, "page") is { } p ? (int)(J.Dec(p) ?? 1) - 1 : 0;
        index = Math.Max(index, 0);
        var page = all ? rows : rows.Skip(index * size).Take(size).ToList();
        return Reply.Ok(new JsonObject
        {
            ["items"] = new JsonArray(page.Select(e => (JsonNode)Shaped(s, e)).ToArray()),
            ["totalCount"] = rows.Count,
            ["pageIndex"] = all ? 0 : index,
            ["pageSize"] = all ? Math.Max(rows.Count, 1) : size
        });
    }

    private static Reply Lookup(Req r, Store s, Route rt)
    {
        var crit = Criteria(r);
        var take = (int)(J.Dec(J.Get(crit, "take")) ?? 1000);
        if (take <= 0) take = int.MaxValue; // take=0 asks for no limit
        var rows = Filter(s.Coll(rt.Coll), crit, rt, s).OrderBy(J.NameOf, StringComparer.CurrentCultureIgnoreCase).Take(take);
        return Reply.Ok(new JsonArray(rows.Select(e => (JsonNode)new JsonObject { ["id"] = e.Id, ["name"] = J.NameOf(e) }).ToArray()));
    }

    private static Reply Find(Req r, Store s, Route rt)
    {
        var field = rt.Finder!.StartsWith("by", StringComparison.Ordinal) ? rt.Finder[2..] : null;
        var rows = s.Coll(rt.Coll).Where(e => field is not null && J.Get(e.Doc, field + "Id", field) is { } v
                ? J.Eq(v, rt.FinderValue)
                : e.Doc.Any(p => J.Eq(p.Value, rt.FinderValue)))
            .Where(e => rt.Finder != "active" || J.Str(J.Get(e.Doc, "status", "statusCode")) is null or "Open" or "Active")
            .OrderBy(e => e.Seq).ToList();
        if (!SingleFinders.Contains(rt.Finder)) return Reply.Ok(new JsonArray(rows.Select(e => (JsonNode)e.Doc.DeepClone()).ToArray()));
        return rows.LastOrDefault() is { } last ? Reply.Ok(last.Doc.DeepClone()) : Reply.NotFound();
    }

    private static Reply Action(Req r, Store s, Route rt)
    {
        var a = rt.Action!;
        if (a.StartsWith("search", StringComparison.Ordinal)) return Search(r, s, rt);
        switch (a)
        {
            case "lookup": return Lookup(r, s, rt);
            case "summary":
                var rows = Filter(s.Coll(rt.Coll), Criteria(r), rt).ToList();
                return Reply.Ok(new JsonObject
                {
                    ["totalCount"] = rows.Count,
                    ["totalAmount"] = rows.Sum(e => J.Dec(J.Get(e.Doc, "total", "totalAmount", "amount")) ?? 0)
                });
            case "batch":
                var ids = (r.Body as JsonArray ?? J.Get(r.BodyObj, "ids", "productIds") as JsonArray ?? new JsonArray()).Select(J.Str).ToHashSet(StringComparer.OrdinalIgnoreCase);
                return Reply.Ok(new JsonArray(s.Coll(rt.Coll).Where(e => ids.Contains(e.Key) || e.Doc.Any(p => ids.Contains(J.Str(p.Value))))
                    .Select(e => (JsonNode)e.Doc.DeepClone()).ToArray()));
            case "info":
                // The sales channel picks the price to answer, not the product (GetProductRequest.SalesChannel).
                var probe = r.BodyObj.Where(p => p.Value is JsonValue && !J.IsEmptyId(p.Value) && J.Norm(p.Key) != "saleschannel").ToList();
                var hit = s.Coll(rt.Coll).FirstOrDefault(e => probe.Count > 0 && probe.All(p => J.Get(e.Doc, p.Key) is not { } v || J.Eq(v, J.Str(p.Value))));
                return hit is null ? Reply.NotFound("el producto") : Reply.Ok(Shaped(s, hit));
            case "adjust": return AdjustStock(r, s);
            case "open":
                var opened = (JsonObject)r.BodyObj.DeepClone();
                opened["status"] = "Open";
                opened["openedAt"] = DateTime.UtcNow;
                var session = s.Add(rt.Coll, opened);
                session.Doc["sessionId"] = session.Id; // the active-session read returns it too
                var answer = session.Saved();
                answer["sessionId"] = session.Id;
                return Reply.Ok(answer);
            case "readall":
                foreach (var e in s.Coll(rt.Coll)) J.Set(e.Doc, "isRead", true);
                return Reply.Ok(true);
            case "clearread":
                s.Coll(rt.Coll).RemoveAll(e => J.Str(J.Get(e.Doc, "isRead")) == "true");
                return Reply.Ok(true);
        }

        var act = Acts[a];
        var target = rt.Id is not null ? s.Find(rt.Coll, rt.Id)
            : s.Coll(rt.Coll).FirstOrDefault(e => r.BodyObj.Any(p => p.Value is JsonValue && J.Eq(p.Value, e.Key)));
        if (target is null) return Reply.NotFound();

        if (a == "clone")
        {
            var copy = (JsonObject)target.Doc.DeepClone();
            copy[target.PkField] = null;
            if (r.Q("newName") is { } newName) J.Set(copy, "name", newName);
            return Reply.Ok(s.Add(rt.Coll, copy).Saved());
        }

        if (r.Body is JsonObject changes)
            s.Update(target, new JsonObject(changes.Where(p => !J.Eq(p.Value, target.Key)).Select(p => KeyValuePair.Create(p.Key, p.Value?.DeepClone()))));
        var status = act.Status ?? (a != "status" ? null
            : r.Body is JsonValue bare ? J.Str(bare)
            : J.Str(J.Get(r.BodyObj, "newStatusCode", "statusCode", "newStatus", "status", "statusId")));
        if (a == "complete") status = Stock.Completed(s, rt.Coll, target) ?? status;
        if (status is not null) SetStatus(target.Doc, status);
        if (act.Flag is { } flag)
        {
            if (flag.StartsWith('!'))
            {
                var field = J.Key(target.Doc, "inactive") ?? flag[1..]; // documents that carry "inactive" flip that one
                J.Set(target.Doc, field, J.Str(J.Get(target.Doc, field, "active")) != "true");
            }
            else J.Set(target.Doc, flag, flag.EndsWith("Date", StringComparison.Ordinal) ? JsonValue.Create(DateTime.UtcNow) : true);
        }
        return act.Bool || rt.Id is not null && a == "status" || BoolActionColls.Contains(rt.Coll) ? Reply.Ok(true) : Reply.Ok(target.Saved());
    }

    private static void SetStatus(JsonObject doc, string status)
    {
        var field = Guid.TryParse(status, out _) ? "statusId" : null;
        var existing = new[] { "statusCode", "status", "statusName", "state" }.Where(f => J.Key(doc, f) is not null).ToList();
        if (field is not null) J.Set(doc, field, status);
        else if (existing.Count == 0) doc["status"] = status;
        else existing.ForEach(f => J.Set(doc, f, status));
    }

    /// <summary>Stock/adjust: books the quantity of the product in the warehouse with its movement type (Stock.Book).</summary>
    private static Reply AdjustStock(Req r, Store s)
    {
        var b = r.BodyObj;
        if (s.Find("products", J.Str(J.Get(b, "productId"))) is null) return Reply.NotFound("el producto");
        Stock.Book(s, J.Get(b, "productId"), J.Get(b, "warehouseId"), J.Dec(J.Get(b, "quantity", "delta", "amount")) ?? 0,
            J.Str(J.Get(b, "stockMovementTypeCode")), J.Str(J.Get(b, "reference")), (JsonObject)b.DeepClone());
        return Reply.Ok(true);
    }

    /// <summary>Body fields plus query parameters (the body wins).</summary>
    private static JsonObject Criteria(Req r)
    {
        var crit = r.Body is JsonObject o ? (JsonObject)o.DeepClone() : new JsonObject();
        foreach (var (k, v) in r.Query)
            if (J.Key(crit, k) is null) crit[k] = v;
        return crit;
    }

    /// <summary>
    /// The documents matching: the parent of a nested resource, every non-empty id the criteria name that the
    /// document also has, "active" when given, the date ranges, and the text term against every text field.
    /// </summary>
    public static IEnumerable<Entry> Filter(IEnumerable<Entry> entries, JsonObject crit, Route? rt, Store? s = null)
    {
        var term = TextKeys.Select(k => J.Str(J.Get(crit, k))).FirstOrDefault(v => !string.IsNullOrWhiteSpace(v))?.Trim();
        var product = J.Str(J.Get(crit, "productSearchTerm"))?.Trim();
        var stock = J.Str(J.Get(crit, "stockFilter"));
        var ranges = crit.Select(p => (p.Key, Match: RangeKey.Match(J.Norm(p.Key)), At: Sales.Date(p.Value))).Where(x => x.Match.Success && x.At is not null)
            .Select(x => (x.Key, Date: x.Match.Groups[1].Value + x.Match.Groups[3].Value, From: x.Match.Groups[2].Value == "from", At: x.At!.Value)).ToList();
        // Each other field the request names applies to the stored field of that name: ids and flags equal, text contained.
        var equal = crit.Where(p => !PagingKeys.Contains(J.Norm(p.Key)) && !TextKeys.Contains(p.Key, StringComparer.OrdinalIgnoreCase) && ranges.All(x => x.Key != p.Key))
            .Select(p => (p.Key, Value: J.Str(p.Value), IsActive: J.Norm(p.Key) is "active" or "isactive",
                Text: p.Value is JsonValue v && v.GetValueKind() == System.Text.Json.JsonValueKind.String && !J.IsId(J.Str(v)!)))
            .Where(p => p.Value is { Length: > 0 } && (p.IsActive ? p.Value is "true" or "false"
                : Guid.TryParse(p.Value, out var g) ? g != Guid.Empty : p.Value is not ("0" or "false")))
            .ToList();
        foreach (var e in entries)
        {
            if (rt?.ParentField is not null && !J.Eq(J.Get(e.Doc, rt.ParentField), rt.ParentId)) continue;
            if (equal.Any(p => (J.Get(e.Doc, p.Key) ?? (J.Norm(p.Key) == "statuscode" ? J.Get(e.Doc, "status") : null)) is { } v
                    && !(p.Text ? J.Str(v)?.Contains(p.Value!, StringComparison.CurrentCultureIgnoreCase) == true : J.Eq(v, p.Value)))) continue;
            if (ranges.Any(x => DateOf(e.Doc, x.Date) is { } at && (x.From ? at < x.At : at > x.At))) continue;
            if (term is not null && !e.Doc.Any(p => p.Key != "createdAt" && p.Value is JsonValue && J.Str(p.Value) is { } sv
                    && sv.Contains(term, StringComparison.CurrentCultureIgnoreCase)) && !ProductMatches(s, e.Doc, term)) continue;
            if (!string.IsNullOrEmpty(product) && !ProductMatches(s, e.Doc, product)) continue;
            if (stock is { Length: > 0 } && !StockMatches(e.Doc, stock)) continue;
            yield return e;
        }
    }

    /// <summary>The row's date a range bounds: the one of that name (expirationDate), else its first …Date or …Dt, else when it was made.</summary>
    private static DateTime? DateOf(JsonObject doc, string name) => Sales.Date(J.Get(doc, name)
        ?? doc.FirstOrDefault(p => p.Key.EndsWith("Date", StringComparison.Ordinal) || p.Key.EndsWith("Dt", StringComparison.Ordinal)).Value
        ?? J.Get(doc, "createdAt"));

    /// <summary>ProductSearchTerm: the row's product (its name, code or barcode, in the row or in the stored product).</summary>
    private static bool ProductMatches(Store? s, JsonObject doc, string term)
    {
        var stored = s?.Find("products", J.Str(J.Get(doc, "productId")))?.Doc;
        return new[] { doc, stored }.Any(d => new[] { "productName", "productCode", "barcode" }.Append(d == stored ? "name" : "productName")
            .Any(k => J.Str(J.Get(d, k))?.Contains(term, StringComparison.CurrentCultureIgnoreCase) == true));
    }

    /// <summary>StockFilter (Stock screen): negative, out (zero), low (up to the minimum), ok (above it).</summary>
    private static bool StockMatches(JsonObject doc, string filter)
    {
        var stock = J.Dec(J.Get(doc, "stock", "currentStock")) ?? 0;
        var min = J.Dec(J.Get(doc, "minimumStock", "minStock"));
        return filter switch
        {
            "negative" => stock < 0,
            "out" => stock == 0,
            "low" => stock > 0 && min is { } m && stock <= m,
            "ok" => stock > 0 && (min is null || stock > min),
            _ => true
        };
    }

    /// <summary>
    /// A row as the clients read it, without the members saved as null: the name (and number, and at the top the product code)
    /// of each stored id it holds, a status also under statusCode, and the count of each list of lines.
    /// </summary>
    public static JsonObject Shaped(Store s, Entry e)
    {
        var o = WithoutNulls(e);
        Fill(s, o, e.Key, top: true);
        return o;
    }

    private static void Fill(Store s, JsonObject o, string? own, bool top)
    {
        foreach (var (k, v) in o.ToList())
        {
            if (v is JsonArray lines)
            {
                foreach (var line in lines.OfType<JsonObject>()) Fill(s, line, null, top: false);
                if (J.Key(o, k + "Count") is null) o[k + "Count"] = lines.Count;
            }
            else if (k.Length > 2 && k.EndsWith("Id", StringComparison.Ordinal) && !J.IsEmptyId(v) && J.Str(v) is { } id && id != own
                     && s.FindAnywhere(id) is { } hit)
            {
                var prefix = k[..^2];
                Blank(o, prefix + "Name", J.NameOf(hit));
                Blank(o, prefix + "Number", J.Get(hit.Doc, prefix + "Number"));
                if (prefix is "city" or "state") Blank(o, prefix, J.NameOf(hit)); // CompanyItem reads the names under city and state
                if (top && prefix == "product" && J.Dec(J.Get(hit.Doc, "productCode")) is { } code) Blank(o, "productCode", (int)code);
            }
        }
        if (J.Get(o, "status") is JsonValue st && st.GetValueKind() == System.Text.Json.JsonValueKind.String && J.Key(o, "statusCode") is null)
            o["statusCode"] = st.DeepClone();
    }

    private static void Blank(JsonObject o, string field, JsonNode? value)
    {
        if (value is not null && J.IsEmptyId(J.Get(o, field))) J.Set(o, field, value.DeepClone());
    }

    private static List<Entry> Sort(List<Entry> rows, string? orderBy)
    {
        var parts = (orderBy ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var desc = parts.Length >= 2 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
        if (parts.Length == 0 || !rows.Any(e => J.Get(e.Doc, parts[0]) is not null))
            return rows.OrderByDescending(e => e.Seq).ToList();
        object Value(Entry e) => J.Dec(J.Get(e.Doc, parts[0])) is { } d && J.IsNumber(J.Get(e.Doc, parts[0])) ? d : J.Str(J.Get(e.Doc, parts[0])) ?? "";
        var sorted = rows.OrderBy(Value, Comparer<object>.Create((a, b) =>
            a is decimal x && b is decimal y ? x.CompareTo(y) : string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase)));
        return (desc ? sorted.Reverse() : sorted).ToList();
    }
}
