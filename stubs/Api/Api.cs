// Stand-in for the Syrilix ERP API and Admin API, which this repository doesn't hold:
// request reading, the answer envelope, and the routes that are not plain documents
// (licence, billing, tenants, health, external services).
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

/// <summary>
/// Imitates two backends in memory: ReadAsync turns a request into a Req (api/, v1/ and admin/
/// prefixes dropped, JSON or form body, bearer token), and Route answers it under a lock on
/// StubState.Gate, so Actor and the stores are touched by one request at a time. Route validates
/// the bearer first and sets Actor, which Audit reads to stamp a store's reported writes into the
/// Admin "audit" collection. Licence, billing, health and third-party routes get fixed answers, and
/// other paths fall through to files, reports and the generic store. An exception becomes a 500
/// STUB_ERROR reply.
/// </summary>
public enum Backend { Erp, Admin }

/// <summary>What the stand-in holds: the accounts (shared), one document store per backend, uploaded files.</summary>
public sealed class StubState
{
    public StubState(IConfiguration config)
    {
        Auth = new Auth(config.GetSection("Stub"));
        Seed(config.GetSection("Stub:Seed:Erp"), Erp);
        Seed(config.GetSection("Stub:Seed:Admin"), Admin);
        Erp.Written = Admin.Written = Audit;
        (Erp.Peer, Admin.Peer) = (Admin, Erp);
    }

    /// <summary>The user whose request is being answered (requests are answered one at a time, under Gate).</summary>
    public Auth.Principal? Actor { get; set; }

    /// <summary>Every write of either backend leaves a row of the audit trail (Admin API, audit/search).</summary>
    private void Audit(string coll, string action, Entry e, JsonObject? before)
    {
        if (coll == "audit") return;
        Admin.Add("audit", new JsonObject
        {
            ["auditTrailId"] = Guid.NewGuid(), ["userId"] = Actor?.User.C.Id, ["login"] = Actor?.User.C.UserName ?? "", ["clientIp"] = "127.0.0.1",
            ["entityType"] = coll, ["primaryKey"] = e.Key, ["action"] = action, ["oldValues"] = before?.ToJsonString(),
            ["newValues"] = action == "DELETED" ? null : e.Doc.ToJsonString()
        });
    }

    public object Gate { get; } = new();
    public Auth Auth { get; }
    public Store Erp { get; } = new();
    public Store Admin { get; } = new();
    public Dictionary<string, StoredFile> Files { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Microsoft.AspNetCore.SignalR.IHubContext<ImportHub>? ImportProgress { get; set; }

    public Store StoreOf(Backend backend) => backend == Backend.Erp ? Erp : Admin;

    private static void Seed(IConfigurationSection section, Store store)
    {
        foreach (var coll in section.GetChildren())
        {
            var name = string.Join('/', coll.Key.Split('/').Select(J.Norm));
            if (J.FromConfig(coll) is JsonArray rows)
                foreach (var row in rows.OfType<JsonObject>().ToList())
                    store.Add(name, (JsonObject)row.DeepClone());
        }
    }
}

public sealed record StoredFile(string Name, string ContentType, byte[] Bytes);

/// <summary>An answer: JSON (envelope or raw) or file bytes.</summary>
public sealed record Reply(int Code, JsonNode? Json, byte[]? Bytes = null, string? ContentType = null, string? FileName = null)
{
    // No message of its own: a screen shows its own text where it reads response.Message ?? "…".
    public static Reply Ok(JsonNode? data, string? message = null) => new(200, Envelope(true, data, message, null));

    // A failure without data leaves "data" out: a ServiceResponse<bool>/<int> can't read null there.
    public static Reply Fail(int code, string errorCode, string message, JsonNode? data = null)
    {
        var envelope = Envelope(false, data, message, errorCode);
        if (data is null) envelope.Remove("data");
        return new(code, envelope);
    }

    public static Reply NotFound(string what = "el registro solicitado") =>
        Fail(404, "NOT_FOUND", $"No se encontró {what}.");

    public static Reply File(byte[] bytes, string contentType, string fileName) => new(200, null, bytes, contentType, fileName);

    /// <summary>The same answer without the envelope, for the clients that read the bare object or list.</summary>
    public Reply Bare() => Code == 200 && Json is JsonObject env ? new(200, env["data"]?.DeepClone()) : new(Code, null);

    private static JsonObject Envelope(bool ok, JsonNode? data, string? message, string? errorCode) => new()
    {
        ["status"] = ok,
        ["message"] = message,
        ["data"] = data,
        ["error"] = ok ? null : new JsonObject { ["errorCode"] = errorCode, ["errorMessage"] = message },
        ["errorCode"] = ok ? null : errorCode
    };
}

/// <summary>One request, with the backend prefixes (api/, v1/, admin/) taken off the path.</summary>
public sealed class Req
{
    public required Backend Backend { get; init; }
    public required string Method { get; init; }
    public required List<string> Segs { get; init; }
    public required Dictionary<string, string> Query { get; init; }
    public JsonNode? Body { get; init; }
    public IFormCollection? Form { get; init; }
    public required string BaseUrl { get; init; }
    public string? Bearer { get; init; }
    public Auth.Principal? User { get; set; }

    public string S(int i) => i < Segs.Count ? J.Norm(Segs[i]) : "";
    public string Path => string.Join('/', Segs.Select(J.Norm));
    public JsonObject BodyObj => Body as JsonObject ?? new JsonObject();
    public string? Q(string key) => Query.TryGetValue(key, out var v) ? v : null;
}

public static class Api
{
    // Calls that reach a third party (AFIP, Mercado Pago, POSNet, AI, legacy systems, mail servers…):
    // the stand-in has none of them and says so.
    private static readonly string[] External =
    [
        "afip", "mercadopago", "mercadopagosync", "posnet", "payments", "copilot", "legacysync",
        "store/auth", "store/shipping", "store/checkout", "store/coupon", "cloudconfig/google", "cloudconfig/test",
        "backup/testconnection", "emailaccount/test", "warehouses/geocode", "products/intuition",
        "clients/createfromafip", "definitions", "preview", "execute"
    ];

    private static readonly JsonSerializerOptions JsonOut = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static async Task HandleAsync(HttpContext ctx, StubState state, Backend backend)
    {
        var req = await ReadAsync(ctx, backend);
        Reply reply;
        lock (state.Gate)
        {
            try
            {
                reply = Route(req, state);
            }
            catch (Exception ex)
            {
                reply = Reply.Fail(500, "STUB_ERROR", ex.Message);
            }
        }
        await WriteAsync(ctx, reply);
    }

    private static Reply Route(Req r, StubState st)
    {
        if (r.Bearer is not null) r.User = st.Auth.Validate(r.Bearer);
        st.Actor = r.User;
        st.Erp.UserName = r.User?.User.C.UserName;
        if (r.Segs.Count == 0) return Reply.Ok(new JsonObject { ["service"] = $"Syrilix {r.Backend} API (stand-in)" });
        if (r.Segs[0] == "_stub") return Debug(r, st);

        var s0 = r.S(0);
        if (s0 == "auth") return st.Auth.Handle(r);
        if (r.Bearer is not null && r.User is null)
            return Reply.Fail(401, "UNAUTHORIZED", "La sesión expiró o el token no es válido.");

        var path = r.Path;
        switch (s0)
        {
            case "sessions": return st.Auth.Sessions(r);
            case "devices" when r.S(1) == "validate": return RefuseLicence(r);
            case "license": return Reply.Ok(new JsonObject
            {
                ["isExpired"] = true, ["expirationDate"] = null, ["planType"] = "Sin suscripción", ["activeFeatures"] = new JsonArray()
            });
            case "billing" when r.S(1) is "status" or "evaluateexpiration": return Reply.Ok(Unpaid(r, st));
            case "billing" when r.S(1) == "checkout": return Reply.Fail(200, "SUBSCRIPTION_UNPAID",
                "El pago de suscripciones no está disponible: la suscripción sigue impaga.",
                new JsonObject { ["success"] = false, ["status"] = "pending", ["checkoutUrl"] = null, ["errorMessage"] = "Pago no disponible." });
            case "tenant" or "tenants" when r.S(1) is "resolve" or "resolveid": return ResolveTenant(r, st);
            case "health": return Reply.Ok(new JsonObject
            {
                ["apiStatus"] = true, ["adminApiStatus"] = true, ["databaseStatus"] = true, ["afipStatus"] = false,
                ["mercadoPagoStatus"] = false, ["mercadoPagoEnabled"] = false, ["posNetStatus"] = false, ["posNetEnabled"] = false,
                ["apiMessage"] = "Stand-in en memoria"
            });
            case "system" when r.S(1) == "version": return Reply.Ok(new JsonObject
            {
                ["apiVersion"] = "stand-in", ["version"] = "stand-in", ["serverTime"] = DateTime.UtcNow
            });
            case "files": return Files.Serve(r, st);
            case "import" when r.Backend == Backend.Erp: return Import.Handle(r, st);
            case "contracts" when r.S(1) == "status" && r.Segs.Count > 2: return ContractStatus(r, st);
            case "onboarding" when r.S(1) == "checkslug" && r.Segs.Count > 2: return Reply.Ok(SlugIsFree(r.Segs[2], st, r.Backend));
            case "logs" when r.Backend == Backend.Admin && r.Segs.Count == 1 && r.Method == "GET": return AdminLogs(r, st.Admin);
            case "logs" or "backup" when Maintenance.Handles(r): return Maintenance.Handle(r, st);
            case "pricecalculator" when r.Backend == Backend.Erp: return Derived.Prices(r, st.Erp);
            case "creditnote" when r.S(1) == "availableitems": return Derived.AvailableItems(r, st.StoreOf(r.Backend));
            case "creditnote" when r.Method == "POST" && r.Segs.Count == 1: return CreditNotes.Create(r, st.StoreOf(r.Backend));
            case "products" when r.S(1) == "bulkpriceupdate": return Prices.BulkUpdate(r, st.StoreOf(r.Backend));
            case "reports" when r.S(1) == "pricehistory" && !Reports.IsFile(r): return Prices.Report(r, st.StoreOf(r.Backend));
            case "scheduledreports" when r.Method == "GET" && r.Segs.Count == 1: return Derived.Schedules(r, st.Admin);
            case "paymentintegration" when r.S(1) == "toggle": return Derived.ToggleIntegrations(r, st.StoreOf(r.Backend));
            case "productprice" when r.Method == "GET" && r.Segs.Count == 1: return Derived.PriceHistory(r, st.StoreOf(r.Backend));
            case "customeraccount" when r.S(1) == "search" || r.S(2) is "balance" or "pendinginvoices": return Accounts.Customer(r, st.StoreOf(r.Backend));
            case "providercurrentaccount": return Accounts.ProviderAccount(r, st.StoreOf(r.Backend));
            case "providers" when r.S(1) == "search": return Accounts.Providers(r, st.StoreOf(r.Backend));
            case "audit" when r.S(1) == "search": return AuditTrail(r, st.Admin);
            case "warehousestocks" when r.S(1) == "warehouse" && r.Segs.Count == 3: return Derived.WarehouseStock(r, st.StoreOf(r.Backend));
            case "physicalinventories" when r.S(1) == "warehouse" && r.S(3) == "stock": return Derived.WarehouseProducts(r, st.StoreOf(r.Backend));
            case "purchase" when r.S(1) == "search": return Derived.PurchaseSearch(r, st.StoreOf(r.Backend));
            case "sales" or "tickets" or "budgets" when r.Backend == Backend.Erp && Sales.Handles(r): return Sales.Handle(r, st.Erp);
            case "cash" or "cashregister" when r.Backend == Backend.Erp && Cash.Handles(r): return Cash.Handle(r, st.Erp);
            case "trendsanalysis" when r.Backend == Backend.Erp && Analytics.Handles(r): return Analytics.Handle(r, st.Erp);
            case "query" when r.Backend == Backend.Erp && r.Path == "query/dashboard/home": return Dashboard.Home(r, st);
            case "roles" or "users" or "permissions" when Security.Handles(r): return Security.Handle(r, st);
            case "pastryorder" when r.Backend == Backend.Erp && Pastry.Handles(r): return Pastry.Create(r, st.Erp);
            case "serialnumber" when r.Backend == Backend.Erp && r.S(1) == "trace" && r.Segs.Count == 3: return SerialTrace.Handle(r, st);
            case "productionorder" when r.Backend == Backend.Erp && r.S(1) == "operations": return Manufacturing.Operation(r, st.Erp);
            case "billofmaterials" when r.Backend == Backend.Erp && r.S(2) == "explosion": return Manufacturing.Explosion(r, st.Erp);
            case "billofmaterials" or "routing" or "productionformula" when r.Backend == Backend.Erp:
                Manufacturing.Refresh(st.Erp, s0); // its rows' figures, for the store's reads and searches below
                break;
            case "stock" when r.Backend == Backend.Erp && r.S(1) == "searchmovements": return StockViews.Movements(r, st.Erp);
            case "productexpirations" when r.Backend == Backend.Erp && r.S(1) == "search": return StockViews.Expirations(r, st.Erp);
            case "batch" when r.Backend == Backend.Erp && r.S(1) == "search": return StockViews.Batches(r, st.Erp);
        }

        if (External.Any(p => path == p || path.StartsWith(p + "/", StringComparison.Ordinal)))
        {
            const string unavailable = "El servicio externo no está disponible en el entorno de prueba (stand-in).";
            // The POSNet terminal client reads the bare PosNetTerminalResponse; the copilot stream reads SSE "data:" lines.
            if (s0 == "posnet")
                return new Reply(200, new JsonObject { ["success"] = false, ["errorMessage"] = unavailable, ["errorCode"] = "EXTERNAL_SERVICE_UNAVAILABLE" });
            if (path == "copilot/stream")
                return new Reply(200, null, Encoding.UTF8.GetBytes("data: " + new JsonObject { ["text"] = unavailable, ["isComplete"] = true }
                    .ToJsonString(JsonOut) + "\n\ndata: [DONE]\n\n"), "text/event-stream", "stream.txt");
            return Reply.Fail(200, "EXTERNAL_SERVICE_UNAVAILABLE", unavailable);
        }

        var store = s0 == "scheduledreports" ? st.Admin : st.StoreOf(r.Backend); // saved through the Admin API, run through the ERP API
        if (path.EndsWith("publicname", StringComparison.Ordinal)) return Reply.Ok(TenantOf(r, st)?.Name ?? "");
        if (path.EndsWith("totaldebt", StringComparison.Ordinal))
            return Reply.Ok(store.Coll("providers").Sum(e => J.Dec(J.Get(e.Doc, "totalDebt", "debt", "balance", "currentBalance")) ?? 0));
        if (r.Form is not null) return Files.Upload(r, st);
        if (Files.IsBackup(r)) return Files.Backup(r, st);
        if (Files.IsDownload(r)) return Files.Download(r, st);
        if (Reports.IsFile(r)) return Reports.File(r, store);
        if (Reports.IsJson(r)) return Reports.Json(r, store);
        return Resources.Handle(r, store);
    }

    /// <summary>The device licence is always refused (the bare shape both licence clients read).</summary>
    private static Reply RefuseLicence(Req r)
    {
        const string code = "LICENSE_DEVICE_NOT_AUTHORIZED";
        const string message = "Dispositivo sin licencia: el servidor de licencias (stand-in) rechaza toda validación.";
        return new Reply(200, new JsonObject
        {
            ["status"] = false,
            ["message"] = message,
            ["isAuthorized"] = false,
            ["code"] = code,
            ["error"] = message,
            ["errorCode"] = code,
            ["data"] = new JsonObject
            {
                ["isValid"] = false, ["errorMessage"] = message, ["hardwareIdForDisplay"] = r.Q("hardwareId"),
                ["expiration"] = null, ["modules"] = 0
            }
        });
    }

    /// <summary>api/logs (Admin): one page of the stored entries, in the GetLogsResponse shape the log client reads.</summary>
    private static Reply AdminLogs(Req r, Store store)
    {
        var rows = Resources.Filter(store.Coll("logs"), new JsonObject(r.Query.Select(q => KeyValuePair.Create(q.Key, (JsonNode?)q.Value))), null).ToList();
        var page = Math.Max(int.TryParse(r.Q("page"), out var p) ? p : 1, 1);
        var size = int.TryParse(r.Q("pageSize"), out var z) && z > 0 ? z : 50;
        return Reply.Ok(new JsonObject
        {
            ["logs"] = new JsonArray(rows.Skip((page - 1) * size).Take(size).Select(e => e.Doc.DeepClone()).ToArray()),
            ["total"] = rows.Count, ["page"] = page, ["pageSize"] = size
        });
    }

    /// <summary>audit/search: one page of the audit trail, newest first, in the GetAuditTrailResponse shape the audit client reads.</summary>
    private static Reply AuditTrail(Req r, Store store)
    {
        var rows = Resources.Filter(store.Coll("audit"), r.BodyObj, null).OrderByDescending(e => e.Seq).ToList();
        var page = Math.Max((int)(J.Dec(J.Get(r.BodyObj, "page")) ?? 1), 1);
        var size = (int)(J.Dec(J.Get(r.BodyObj, "pageSize")) ?? 0) is > 0 and var z ? z : 50;
        return Reply.Ok(new JsonObject
        {
            ["audits"] = new JsonArray(rows.Skip((page - 1) * size).Take(size).Select(e => e.Doc.DeepClone()).ToArray()),
            ["total"] = rows.Count, ["page"] = page, ["pageSize"] = size
        });
    }

    /// <summary>contracts/status/{app}: the contract the app's plan requires (contracts/plan) and whether it was accepted (contracts/accept).</summary>
    private static Reply ContractStatus(Req r, StubState st)
    {
        var store = st.StoreOf(r.Backend);
        var app = r.Segs[2];
        var plan = store.Coll("contracts/plan").LastOrDefault(e => J.Eq(J.Get(e.Doc, "appCode"), app) && !J.Eq(J.Get(e.Doc, "isActive"), "false"))?.Doc;
        var version = J.Str(J.Get(plan, "termsVersion")) ?? "";
        var accepted = store.Coll("contracts/accept").LastOrDefault(e => J.Eq(J.Get(e.Doc, "appCode"), app)
            && (plan is null || J.Eq(J.Get(e.Doc, "termsVersion"), version)))?.Doc;
        return Reply.Ok(new JsonObject
        {
            ["tenantId"] = TenantOf(r, st)?.Id ?? Guid.Empty, ["appCode"] = app, ["status"] = accepted is null ? "Pending" : "Accepted",
            ["currentRequiredVersion"] = version, ["acceptedVersion"] = J.Str(J.Get(accepted, "termsVersion")),
            ["contractTitle"] = J.Str(J.Get(plan, "contractTitle")), ["contractBodyHtml"] = J.Str(J.Get(plan, "contractBodyHtml")),
            ["planId"] = J.Str(J.Get(plan, "planId")), ["planName"] = J.Str(J.Get(plan, "planName"))
        });
    }

    /// <summary>onboarding/check-slug/{slug}: free unless a configured tenant or a registration (onboarding/register) holds it.</summary>
    private static bool SlugIsFree(string slug, StubState st, Backend backend) =>
        !st.Auth.Tenants.Any(t => string.Equals(t.Slug, slug, StringComparison.OrdinalIgnoreCase))
        && !st.StoreOf(backend).Coll("onboarding/register").Any(e => J.Eq(J.Get(e.Doc, "slug"), slug));

    private static JsonObject Unpaid(Req r, StubState st)
    {
        var tenant = TenantOf(r, st);
        return new JsonObject
        {
            ["tenantId"] = tenant?.Id ?? Guid.Empty, ["tenantName"] = tenant?.Name ?? "", ["appCode"] = r.Segs.Count > 2 ? r.Segs[2] : "ERP",
            ["planId"] = null, ["planName"] = "", ["tier"] = "None", ["isActive"] = false, ["isTrialing"] = false,
            ["trialEndsAt"] = null, ["daysRemainingInTrial"] = 0, ["status"] = "Unpaid", ["tenantStatus"] = "Unpaid",
            ["externalSubscriptionId"] = null, ["cancelAtPeriodEnd"] = false
        };
    }

    private static Reply ResolveTenant(Req r, StubState st)
    {
        var key = r.Segs.Count > 2 ? r.Segs[2] : "";
        var t = st.Auth.Tenants.FirstOrDefault(x => x.Id.ToString().Equals(key, StringComparison.OrdinalIgnoreCase)
            || string.Equals(x.Slug, key, StringComparison.OrdinalIgnoreCase));
        return t is null ? Reply.NotFound("el inquilino") : Reply.Ok(new JsonObject
        {
            ["id"] = t.Id, ["tenantId"] = t.Id, ["name"] = t.Name, ["slug"] = t.Slug, ["schemaName"] = t.Schema, ["cloudSync"] = false
        });
    }

    private static TenantConfig? TenantOf(Req r, StubState st)
    {
        var id = r.Q("tenantId");
        return st.Auth.Tenants.FirstOrDefault(t => t.Id.ToString().Equals(id, StringComparison.OrdinalIgnoreCase))
            ?? (r.User is { } p ? st.Auth.TenantOf(p.User) : st.Auth.Tenants.FirstOrDefault());
    }

    /// <summary>Looks for tests: the reset code last issued for an e-mail.</summary>
    private static Reply Debug(Req r, StubState st) => r.S(1) switch
    {
        "resettoken" => Reply.Ok(st.Auth.ResetCodeFor(r.Q("email") ?? "")),
        _ => Reply.NotFound()
    };

    private static async Task<Req> ReadAsync(HttpContext ctx, Backend backend)
    {
        var segs = (ctx.Request.Path.Value ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries)
            .Select(Uri.UnescapeDataString).ToList();
        while (segs.Count > 1 && (J.Norm(segs[0]) is "api" or "v1")) segs.RemoveAt(0);
        if (segs.Count > 1 && J.Norm(segs[0]) == "admin") segs.RemoveAt(0);

        IFormCollection? form = null;
        JsonNode? body = null;
        if (ctx.Request.HasFormContentType)
            form = await ctx.Request.ReadFormAsync();
        else
        {
            using var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8);
            var text = await reader.ReadToEndAsync();
            if (!string.IsNullOrWhiteSpace(text))
                try { body = JsonNode.Parse(text); } catch (JsonException) { body = JsonValue.Create(text); }
        }

        var auth = ctx.Request.Headers.Authorization.ToString();
        return new Req
        {
            Backend = backend,
            Method = ctx.Request.Method.ToUpperInvariant(),
            Segs = segs,
            Query = ctx.Request.Query.ToDictionary(q => q.Key, q => q.Value.ToString(), StringComparer.OrdinalIgnoreCase),
            Body = body,
            Form = form,
            BaseUrl = $"{ctx.Request.Scheme}://{ctx.Request.Host}",
            Bearer = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && auth.Length > 7 ? auth[7..].Trim() : null
        };
    }

    private static async Task WriteAsync(HttpContext ctx, Reply reply)
    {
        ctx.Response.StatusCode = reply.Code;
        if (reply.Bytes is not null)
        {
            ctx.Response.ContentType = reply.ContentType;
            var disposition = new Microsoft.Net.Http.Headers.ContentDispositionHeaderValue("attachment");
            disposition.SetHttpFileName(reply.FileName); // a title such as "COMPAÑÍAS" goes as filename*, not as raw header bytes
            ctx.Response.Headers.ContentDisposition = disposition.ToString();
            await ctx.Response.Body.WriteAsync(reply.Bytes);
        }
        else if (reply.Json is not null)
        {
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(reply.Json.ToJsonString(JsonOut));
        }
    }
}

/// <summary>JSON helpers: case-insensitive property access, ids, names.</summary>
public static class J
{
    public static string Norm(string s) => new(s.ToLowerInvariant().Where(c => c != '-' && c != '_').ToArray());

    public static bool IsId(string s) =>
        Guid.TryParse(s, out _) || (s.Length is > 0 and < 19 && s.All(char.IsAsciiDigit));

    public static string? Key(JsonObject? o, string name) =>
        o?.Select(p => p.Key).FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));

    public static JsonNode? Get(JsonObject? o, params string[] names)
    {
        foreach (var name in names)
            if (Key(o, name) is { } k && o![k] is { } v) return v;
        return null;
    }

    public static void Set(JsonObject o, string name, JsonNode? value) => o[Key(o, name) ?? name] = value;

    public static string? Str(JsonNode? n) => n switch
    {
        JsonValue v when v.GetValueKind() == JsonValueKind.String => v.TryGetValue<string>(out var s) ? s : JsonSerializer.Deserialize<string>(v.ToJsonString()),
        JsonValue v => v.ToJsonString(),
        _ => null
    };

    public static decimal? Dec(JsonNode? n) =>
        n is JsonValue v && decimal.TryParse(Str(v), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;

    public static bool IsNumber(JsonNode? n) => n is JsonValue v && v.GetValueKind() == JsonValueKind.Number;

    public static bool IsEmptyId(JsonNode? n) => Str(n) is not { } s || s.Length == 0 || s == "0" || s == Guid.Empty.ToString();

    public static bool Eq(JsonNode? n, string? value) =>
        value is not null && string.Equals(Str(n), value, StringComparison.OrdinalIgnoreCase);

    public static string Singular(string word)
    {
        var w = word.Replace("-", "").Replace("_", "");
        if (w.EndsWith("ies", StringComparison.OrdinalIgnoreCase)) return w[..^3] + "y";
        if (w.EndsWith("sses", StringComparison.OrdinalIgnoreCase) || w.EndsWith("ches", StringComparison.OrdinalIgnoreCase)) return w[..^2];
        return w.EndsWith('s') && !w.EndsWith("ss", StringComparison.Ordinal) ? w[..^1] : w;
    }

    public static string Camel(string word) => word.Length == 0 ? word : char.ToLowerInvariant(word[0]) + word[1..];

    /// <summary>The document's own id field: "id", "{resource}Id", or an "…Id" the resource name ends with.</summary>
    public static string? PkName(JsonObject doc, string coll)
    {
        var segs = coll.Split('/');
        var single = Norm(Singular(segs[^1]));
        // A settings document under its owner (company/info, company/erp-config) is keyed by the owner's id.
        var owner = segs.Length > 1 && Resources.IsSingleton(coll) ? Norm(Singular(segs[0])) + "id" : null;
        string? exact = null;
        foreach (var (k, _) in doc)
        {
            var n = Norm(k);
            if (n == "id") return k;
            if (n == single + "id" || n == owner) exact ??= k;
        }
        return exact ?? doc.Select(p => p.Key).FirstOrDefault(k =>
        {
            var n = Norm(k);
            return n.Length > 5 && n.EndsWith("id", StringComparison.Ordinal) && single.EndsWith(n[..^2], StringComparison.Ordinal);
        });
    }

    /// <summary>A readable name for lookups and lists.</summary>
    public static string NameOf(Entry e)
    {
        if (Str(Get(e.Doc, "name", "fullName", "description", "title", "businessName", "userName", "paymentWayName", "code")) is { Length: > 0 } s)
            return s;
        return e.Doc.Select(p => p.Value is JsonValue v && v.GetValueKind() == JsonValueKind.String ? Str(v) : null)
            .FirstOrDefault(v => v is { Length: > 0 } && !IsId(v) && !DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            ?? e.Key;
    }

    /// <summary>A configuration section back to JSON (arrays where the keys are 0..n; true/false and plain numbers typed).</summary>
    public static JsonNode? FromConfig(IConfigurationSection section)
    {
        var children = section.GetChildren().ToList();
        if (children.Count == 0)
        {
            var v = section.Value;
            if (v is null) return null;
            if (bool.TryParse(v, out var b)) return b;
            if (v.Length > 0 && (v == "0" || v[0] != '0') && decimal.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && !v.Contains('e'))
                return d;
            return v;
        }
        if (children.All(c => int.TryParse(c.Key, out _)))
            return new JsonArray(children.OrderBy(c => int.Parse(c.Key)).Select(FromConfig).ToArray());
        var o = new JsonObject();
        foreach (var c in children) o[c.Key] = FromConfig(c);
        return o;
    }
}
