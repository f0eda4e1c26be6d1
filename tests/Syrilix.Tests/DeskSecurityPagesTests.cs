/*
 * Exercises the roles and users screens as admin through Routes. The role test runs a whole life
 * cycle in one flow: create with one permission, reopen and rename, clone, then delete the clone.
 * Each step waits for the previous dialog to close and its row to appear, because later steps find
 * rows by exact name. The lookups find tabs, rows and checkboxes by exact trimmed text and use
 * Single, so any missing or duplicated match fails the test at once.
 */
using AngleSharp.Dom;
using Bunit;
using Syrilix.ERP.Desk.Components;
using Syrilix.Tests.DeskShell;
using static Syrilix.Tests.DeskCatalogPages.DeskCatalogPagesTests;

namespace Syrilix.Tests.DeskSecurityPages;

/// <summary>The roles and users lists (/security/roles, /security/users), used through Routes and MainLayout as admin.</summary>
public class DeskSecurityPagesTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task Roles_creates_a_role_with_a_permission_edits_clones_and_deletes_it()
    {
        await using var ctx = await SignedInAsync();
        var routes = Open(ctx, "/security/roles", "Roles");
        var name = ApiStandIn.Unique("Cajero");

        Do(routes, () => HeaderButton(routes, "Nuevo rol").Click());
        Do(routes, () => Tab(routes, "Permisos").Click());
        // Ticks only the first box of the CLIENT row, the read permission.
        Do(routes, () => Checks(routes, "CLIENT")[0].Change(true)); // the available permissions have loaded
        Do(routes, () => Tab(routes, "General").Click());
        Do(routes, () => Field(routes, "Nombre del Rol").Change(name));
        Do(routes, () => DialogButton(routes, "Guardar").Click());
        // Row throws unless exactly one row has this name, so this waits for the dialog to close
        // and confirms the new role is listed once.
        routes.WaitForAssertion(() => { Assert.Empty(routes.FindAll(".mud-dialog")); Row(routes, name); }, Wait);

        // The row's first button edits the role.
        Do(routes, () => Buttons(Row(routes, name))[0].Click());
        routes.WaitForAssertion(() => Assert.Equal(name, Field(routes, "Nombre del Rol").GetAttribute("value")), Wait);
        Do(routes, () => Tab(routes, "Permisos").Click());
        // Only the read permission ticked at creation was saved.
        routes.WaitForAssertion(() => Assert.Equal([true, false, false, false, false], Checked(routes, "CLIENT")), Wait);
        Do(routes, () => Tab(routes, "General").Click());
        var renamed = name + " bis";
        Do(routes, () => Field(routes, "Nombre del Rol").Change(renamed));
        Do(routes, () => DialogButton(routes, "Guardar").Click());
        routes.WaitForAssertion(() => { Assert.Empty(routes.FindAll(".mud-dialog")); Row(routes, renamed); }, Wait);

        // The second button clones, and its dialog proposes the name with " (Copia)" appended.
        Do(routes, () => Buttons(Row(routes, renamed))[1].Click());
        routes.WaitForAssertion(() => Assert.Equal(renamed + " (Copia)", Field(routes, "Nombre del Nuevo Rol").GetAttribute("value")), Wait);
        Do(routes, () => DialogButton(routes, "Clonar").Click());
        routes.WaitForAssertion(() => Row(routes, renamed + " (Copia)"), Wait);

        // The last button deletes, after a confirmation dialog.
        Do(routes, () => Buttons(Row(routes, renamed + " (Copia)"))[^1].Click());
        routes.WaitForAssertion(() => Assert.Contains("¿Está seguro", routes.Find(".mud-dialog").TextContent), Wait);
        Do(routes, () => DialogButton(routes, "Eliminar").Click());
        routes.WaitForAssertion(() => Assert.DoesNotContain(routes.FindAll("tr"), tr => tr.TextContent.Contains("(Copia)")), Wait);
        // The renamed original must still be listed after its copy is deleted.
        Row(routes, renamed);
    }

    [Fact]
    public async Task Role_without_a_name_shows_its_message_and_stays_open()
    {
        await using var ctx = await SignedInAsync();
        var routes = Open(ctx, "/security/roles", "Roles");

        Do(routes, () => HeaderButton(routes, "Nuevo rol").Click());
        // Waiting for the name field means the dialog is open before Save is clicked with the name
        // still empty.
        routes.WaitForAssertion(() => Field(routes, "Nombre del Rol"), Wait);
        Do(routes, () => DialogButton(routes, "Guardar").Click());

        // The message appears inside the dialog, which is therefore still open.
        routes.WaitForAssertion(() => Assert.Contains("El nombre es obligatorio", routes.Find(".mud-dialog").TextContent), Wait);
    }

    [Fact]
    public async Task Users_shows_a_user_and_its_roles_and_permissions_in_the_drawer()
    {
        await using var ctx = await SignedInAsync();
        var routes = Open(ctx, "/security/users", "Usuarios");

        // vendedor is a user the host already has, and its row is matched by the first cell.
        routes.WaitForAssertion(() => Assert.Contains("Victor Vendedor", Row(routes, "vendedor").TextContent), Wait);
        Do(routes, () => Buttons(Row(routes, "vendedor"))[0].Click());

        routes.WaitForAssertion(() =>
        {
            var drawer = routes.Find(".crm-premium-drawer");
            Assert.Contains("vendedor@demo.com.ar", drawer.TextContent);
            Assert.Equal("Vendedor", drawer.QuerySelector(".crm-tag")!.TextContent.Trim());
            // For QUOTATION, read, create and edit are on; delete and export are off.
            Assert.Equal([true, true, true, false, false], Checked(routes, "QUOTATION"));
        }, Wait);
    }

    /// <summary>
    /// A context on the fixture's host, logged in as admin, which the caller disposes.
    /// </summary>
    private async Task<BunitContext> SignedInAsync()
    {
        var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        return ctx;
    }

    private static IElement Tab(IRenderedComponent<Routes> routes, string text) =>
        routes.FindAll(".mud-dialog .mud-tab").Single(t => t.TextContent.Trim() == text);

    /// <summary>
    /// Matches only on the first cell's trimmed text, exactly. The same lookup serves both the role
    /// list and the permissions table, whose first cell is the permission name.
    /// </summary>
    private static IElement Row(IRenderedComponent<Routes> routes, string text) =>
        routes.FindAll("tr.mud-table-row").Single(tr => tr.QuerySelector("td")?.TextContent.Trim() == text);

    /// <summary>The read, create, edit, delete and export boxes of a permission's row in the permissions table.</summary>
    private static List<IElement> Checks(IRenderedComponent<Routes> routes, string permission) =>
        Row(routes, permission).QuerySelectorAll("input[type=checkbox]").ToList();

    /// <summary>
    /// A box counts as ticked when its element carries the checked attribute.
    /// </summary>
    private static bool[] Checked(IRenderedComponent<Routes> routes, string permission) =>
        Checks(routes, permission).Select(c => c.HasAttribute("checked")).ToArray();
}
