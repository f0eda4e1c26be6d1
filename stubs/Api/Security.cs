// Stand-in for the Syrilix ERP API and Admin API, which this repository doesn't hold: what 008's RoleService and
// UserService read of roles, permissions and users. A role is a stored "roles" row (seeded as id/name/appCode, saved by
// RoleService as roleId/roleName/appModuleCode), answered as RoleResponse; a role's permissions are the rows assigned to it
// (PUT roles/{id}/permissions), or, until any are, those the accounts holding the role log in with (Stub:Users Permissions);
// the available permissions are the keys of both; the users are the accounts (auth profile) and the stored "users" rows.
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Security
{
    public static bool Handles(Req r) => (r.S(0), r.S(1), r.S(2)) switch
    {
        ("permissions", "available", _) => true,
        ("roles", "search" or "byapp" or "detail", _) => true,
        ("roles", "permissions", "batch") or ("roles", _, "clone") => true,
        ("roles", _, "permissions") => r.Method == "GET",
        ("users", "search" or "detail", _) => true,
        _ => false
    };

    public static Reply Handle(Req r, StubState st)
    {
        var store = st.StoreOf(r.Backend);
        var accounts = st.Auth.Accounts;
        if (r.S(0) == "users") return Resources.Handle(r, Users(st, store));
        if (r.S(0) == "permissions") return Reply.Ok(Available(store, accounts));
        if (r.S(2) == "clone") return Clone(r, store, accounts);
        if (r.S(1) == "permissions") return Reply.Ok(PermissionsOf(store, accounts, (r.Body as JsonArray ?? []).Select(J.Str)));
        if (r.S(2) == "permissions") return Reply.Ok(PermissionsOf(store, accounts, [r.Segs[1]]));

        var reply = Resources.Handle(r, store);
        var data = (reply.Json as JsonObject)?["data"];
        var roles = data is JsonObject { } page && page["items"] is JsonArray items ? items : data;
        foreach (var role in roles is JsonArray list ? list.OfType<JsonObject>() : roles is JsonObject one ? [one] : [])
            AsRole(role);
        return reply;
    }

    /// <summary>A stored role under the names RoleResponse reads.</summary>
    private static void AsRole(JsonObject role)
    {
        foreach (var (field, from) in new[] { ("roleId", "id"), ("roleName", "name"), ("appModuleCode", "appCode") })
            if (J.Get(role, field) is null && J.Get(role, from) is { } value) role[field] = value.DeepClone();
    }

    private static JsonArray Available(Store store, IReadOnlyList<Auth.Account> accounts) => new(accounts
        .SelectMany(a => a.C.Permissions.Keys)
        .Concat(store.Coll("roles/permissions").Select(e => J.Str(J.Get(e.Doc, "permissionKey")) ?? ""))
        .Where(k => k.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase).Order(StringComparer.Ordinal)
        .Select(k => (JsonNode)new JsonObject
        {
            ["module"] = k[..Math.Max(k.LastIndexOf('_'), 0)], ["action"] = k[(k.LastIndexOf('_') + 1)..], ["permissionKey"] = k
        }).ToArray());

    private static JsonArray PermissionsOf(Store store, IReadOnlyList<Auth.Account> accounts, IEnumerable<string?> roleIds)
    {
        var rows = new JsonArray();
        foreach (var id in roleIds.OfType<string>())
        {
            var assigned = store.Coll("roles/permissions").Where(e => J.Eq(J.Get(e.Doc, "roleId"), id)).Select(e => (JsonObject)e.Doc.DeepClone()).ToList();
            if (assigned.Count == 0)
                assigned = accounts.Where(a => a.C.RoleIds.Any(g => g.ToString().Equals(id, StringComparison.OrdinalIgnoreCase)))
                    .SelectMany(a => a.C.Permissions).DistinctBy(p => p.Key).Select(p => new JsonObject
                    {
                        ["roleId"] = id, ["permissionKey"] = p.Key, ["allowRead"] = (p.Value & 1) != 0, ["allowCreate"] = (p.Value & 2) != 0,
                        ["allowEdit"] = (p.Value & 4) != 0, ["allowDelete"] = (p.Value & 8) != 0, ["allowExport"] = (p.Value & 16) != 0
                    }).ToList();
            foreach (var row in assigned) rows.Add(row);
        }
        return rows;
    }

    /// <summary>roles/{id}/clone?newName=: a copy of the role under the new name, with the role's permissions.</summary>
    private static Reply Clone(Req r, Store store, IReadOnlyList<Auth.Account> accounts)
    {
        if (store.Find("roles", r.Segs[1]) is not { } source) return Reply.NotFound("el rol");
        var copy = (JsonObject)source.Doc.DeepClone();
        copy[source.PkField] = null;
        J.Set(copy, J.Key(copy, "roleName") ?? J.Key(copy, "name") ?? "roleName", r.Q("newName"));
        J.Set(copy, "isSystemRole", false);
        var clone = store.Add("roles", copy);
        foreach (var row in PermissionsOf(store, accounts, [source.Key]).OfType<JsonObject>().Select(p => (JsonObject)p.DeepClone()))
        {
            row.Remove("id");
            J.Set(row, "roleId", clone.Id);
            store.Add("roles/permissions", row);
        }
        var answer = clone.Saved();
        AsRole(answer);
        return Reply.Ok(answer);
    }

    /// <summary>The accounts as UserItem/GetUserResponse rows (their role names from the stored roles), then the stored users.</summary>
    private static Store Users(StubState st, Store store)
    {
        var users = new Store();
        foreach (var a in st.Auth.Accounts)
        {
            var row = st.Auth.Profile(a);
            var roleNames = a.C.RoleIds.Select(id => J.Str(J.Get(store.Find("roles", id.ToString())?.Doc, "roleName", "name"))).OfType<string>();
            row["fullName"] = $"{J.Str(row["firstName"])} {J.Str(row["lastName"])}".Trim();
            row["roleName"] = string.Join(", ", roleNames) is { Length: > 0 } names ? names : a.C.RoleName;
            row["active"] = true;
            row["status"] = "Activo";
            row["isSystems"] = a.C.IsSystems;
            users.Add("users", row);
        }
        foreach (var e in store.Coll("users")) users.Add("users", (JsonObject)e.Doc.DeepClone());
        return users;
    }
}
