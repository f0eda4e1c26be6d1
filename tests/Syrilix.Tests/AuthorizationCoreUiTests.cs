/*
 * Renders the authorization UI components and the message helpers with bUnit on MudBlazor, sharing
 * one ActiveUser singleton with the PermissionService built over it. Tests change that user's
 * flags directly, or reload them through LoadFromClaims on the renderer's dispatcher, and then
 * inspect the rendered markup. Snackbar and dialog tests first render a MudSnackbarProvider or
 * MudDialogProvider, which displays what ISnackbar or IDialogService adds. They then call the
 * service on the dispatcher and read the provider's markup.
 */
using System.Security.Claims;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.Authorization.UI;
using Syrilix.Shared.Messages;

namespace Syrilix.Tests;

// Holds the context instead of deriving from it: MudBlazor registers services that only dispose asynchronously.
public class AuthorizationCoreUiTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own context, services and
    /// user.
    /// </summary>
    private readonly BunitContext _ctx = new();
    /// <summary>
    /// The same instance is registered as the singleton, so writing its flags here changes what
    /// PermissionService sees.
    /// </summary>
    private readonly ActiveUser _user = new();

    public AuthorizationCoreUiTests()
    {
        Services.AddMudServices();
        Services.AddSingleton(_user);
        Services.AddSingleton<IPermissionService, PermissionService>();
        // Loose mode lets MudBlazor's JS calls return defaults instead of failing for missing
        // setups.
        _ctx.JSInterop.Mode = JSRuntimeMode.Loose;
    }

    public Task InitializeAsync() => Task.CompletedTask;
    public Task DisposeAsync() => _ctx.DisposeAsync().AsTask();

    private BunitServiceProvider Services => _ctx.Services;
    private Microsoft.AspNetCore.Components.Dispatcher Dispatcher => _ctx.Renderer.Dispatcher;
    private IRenderedComponent<T> Render<T>(Action<ComponentParameterCollectionBuilder<T>>? parameters = null) where T : Microsoft.AspNetCore.Components.IComponent
        => _ctx.Render(parameters);

    // ---------- PermissionGuard (015) ----------

    private IRenderedComponent<PermissionGuard> Guard(Action<ComponentParameterCollectionBuilder<PermissionGuard>>? more = null)
        => Render<PermissionGuard>(p =>
        {
            // The default guard asks for Edit on SYS_COMPANY around a marked paragraph; more can
            // add or override parameters afterwards.
            p.Add(g => g.Permission, "SYS_COMPANY").Add(g => g.Action, PermissionAction.Edit)
             .AddChildContent("<p id=\"content\">Empresas</p>");
            more?.Invoke(p);
        });

    [Fact]
    public void PermissionGuard_ShowsTheContentOnlyWithThePermission()
    {
        // Read plus Edit shows the child content.
        _user.StringPermissions["SYS_COMPANY"] = PermissionFlags.AllowRead | PermissionFlags.AllowEdit;
        Assert.Equal("Empresas", Guard().Find("#content").TextContent);

        // Read alone hides the content and shows the default alert naming the permission code.
        _user.StringPermissions["SYS_COMPANY"] = PermissionFlags.AllowRead;
        var denied = Guard();
        Assert.Empty(denied.FindAll("#content"));
        Assert.Contains("No tiene permisos para ver este contenido (SYS_COMPANY)", denied.Find("div.alert").TextContent);
    }

    [Fact]
    public void PermissionGuard_DeniedShowsTheGivenBlockOrNothing()
    {
        // With NotAuthorizedContent the given block replaces the default alert.
        var custom = Guard(p => p.Add(g => g.NotAuthorizedContent, "<span id=\"denied\">Sin acceso</span>"));
        Assert.Equal("Sin acceso", custom.Find("#denied").TextContent);
        Assert.Empty(custom.FindAll("div.alert"));

        // With ShowMessage false a denied guard renders nothing at all.
        Assert.Equal("", Guard(p => p.Add(g => g.ShowMessage, false)).Markup.Trim());
    }

    [Fact]
    public void PermissionGuard_AnyOfPermissionsTakesPriority()
    {
        // SYS_COMPANY has no flags, but AnyOfPermissions lists SYS_USER, which holds AllowEdit,
        // and that is enough for the content to show.
        _user.StringPermissions["SYS_USER"] = PermissionFlags.AllowEdit;

        var cut = Guard(p => p.Add(g => g.AnyOfPermissions, new[] { "SYS_ROLE", "SYS_USER" }));

        Assert.Single(cut.FindAll("#content"));
    }

    [Fact]
    public async Task PermissionGuard_ReevaluatesWhenPermissionsChange()
    {
        var cut = Guard();
        Assert.Empty(cut.FindAll("#content"));

        var service = Services.GetRequiredService<IPermissionService>();
        // LoadFromClaims raises PermissionsChanged; it runs on the dispatcher so the guard
        // re-renders on the renderer's thread.
        await Dispatcher.InvokeAsync(() => service.LoadFromClaims([new Claim("Permission", "SYS_COMPANY:AllowEdit")]));

        Assert.Single(cut.FindAll("#content"));
    }

    // ---------- AuthShell / AuthUserCard (015) ----------

    [Fact]
    public void AuthShell_RendersTheBrandTextsAndContent()
    {
        var cut = Render<AuthShell>(p => p
            .Add(s => s.AppName, "ERP").Add(s => s.Subtitle, "Iniciar sesión").Add(s => s.Caption, "Versión 1.0")
            .AddChildContent("<form id=\"login\"></form>"));

        Assert.Equal("ERP", cut.Find(".auth-brand-accent").TextContent);
        Assert.Equal("Iniciar sesión", cut.Find(".auth-brand-subtitle").TextContent);
        Assert.Equal("Versión 1.0", cut.Find(".auth-caption").TextContent);
        Assert.NotNull(cut.Find(".auth-card #login"));
    }

    [Fact]
    public void AuthShell_LeavesOutAnEmptyCaption()
        => Assert.Empty(Render<AuthShell>(p => p.Add(s => s.AppName, "ERP")).FindAll(".auth-caption"));

    [Fact]
    public void AuthUserCard_RendersInitialNameAndEmail()
    {
        var cut = Render<AuthUserCard>(p => p.Add(c => c.FullName, "maría gómez").Add(c => c.Email, "maria@acme.com"));

        // The avatar shows the first letter of the name upper-cased.
        Assert.Equal("M", cut.Find(".auth-avatar").TextContent.Trim());
        Assert.Equal("maría gómez", cut.Find(".auth-user-name").TextContent);
        Assert.Equal("maria@acme.com", cut.Find(".auth-user-email").TextContent);
    }

    [Fact]
    public void AuthUserCard_ShowsTheAvatarImageInsteadOfTheInitial()
    {
        var cut = Render<AuthUserCard>(p => p.Add(c => c.FullName, "Ana").Add(c => c.AvatarUrl, "https://cdn/ana.png"));

        Assert.Equal("https://cdn/ana.png", cut.Find(".auth-avatar img").GetAttribute("src"));
        // With an avatar URL the image replaces the initial, leaving no text.
        Assert.Equal("", cut.Find(".auth-avatar").TextContent.Trim());
    }

    // ---------- 007 messages ----------

    [Fact]
    public async Task SnackbarMessageExtensions_ShowsTheMessageText()
    {
        var provider = Render<MudSnackbarProvider>();
        var snackbar = Services.GetRequiredService<ISnackbar>();

        // Adds a message definition that must resolve to its text; this runs on the dispatcher
        // because the provider re-renders.
        await OnRenderer(() => snackbar.Add(Err.Net.EmptyServerResponse, Severity.Warning));

        Assert.Equal("El servidor devolvió una respuesta vacía.", Assert.Single(snackbar.ShownSnackbars).Message);
        // ShownSnackbars updates at once but the provider renders later, so the markup check
        // waits.
        provider.WaitForAssertion(() => Assert.Contains("El servidor devolvió una respuesta vacía.", provider.Markup));
    }

    [Fact]
    public async Task SnackbarMessageExtensions_FormatsTheArguments()
    {
        Render<MudSnackbarProvider>();
        var snackbar = Services.GetRequiredService<ISnackbar>();

        // The extra argument is formatted into the message template.
        var shown = await OnRenderer(() => snackbar.Add(Err.Common.UnexpectedError, Severity.Error, "tiempo agotado"));

        Assert.Equal("Ocurrió un error inesperado: tiempo agotado", shown.Message);
        Assert.Equal(Severity.Error, shown.Severity);
    }

    // Runs on the renderer's dispatcher; a returned Task (an open dialog) is handed back, not awaited.
    private Task<T> OnRenderer<T>(Func<T> func) => Dispatcher.InvokeAsync(func);

    [Fact]
    public async Task DialogMessageExtensions_ConfirmShowsTheTextsAndAnswers()
    {
        var provider = Render<MudDialogProvider>();
        var dialogs = Services.GetRequiredService<IDialogService>();

        // The dialog task comes back unfinished; awaiting it later yields the button the user
        // clicked.
        var answer = await OnRenderer(() => dialogs.ConfirmAsync(Err.Dialog.ConfirmTitle, "¿Guardar los cambios?"));

        provider.WaitForAssertion(() => Assert.Contains("¿Guardar los cambios?", provider.Markup));
        var buttons = provider.FindAll("button").Select(b => b.TextContent.Trim()).ToArray();
        // Sorted so the check doesn't depend on button order.
        Assert.Equal(["Cancelar", "Confirmar"], buttons.Order());
        Assert.Equal("Confirmar", provider.Find(".mud-dialog-title").TextContent.Trim());

        // Cancel resolves the confirmation to false.
        provider.FindAll("button").Single(b => b.TextContent.Trim() == "Cancelar").Click();
        Assert.False(await answer);
    }

    [Fact]
    public async Task DialogMessageExtensions_ConfirmDeleteOffersDeleteAndReturnsTrue()
    {
        var provider = Render<MudDialogProvider>();
        var dialogs = Services.GetRequiredService<IDialogService>();

        var answer = await OnRenderer(() => dialogs.ConfirmDeleteAsync(Err.Dialog.ConfirmDeleteTitle, "¿Eliminar el producto?"));

        provider.WaitForAssertion(() => Assert.Contains("Confirmar eliminación", provider.Markup));
        // Clicking Eliminar resolves the delete confirmation to true.
        provider.FindAll("button").Single(b => b.TextContent.Trim() == "Eliminar").Click();
        Assert.True(await answer);
    }

    [Fact]
    public async Task DialogMessageExtensions_MessageBoxResolvesBothDefinitions()
    {
        var provider = Render<MudDialogProvider>();
        var dialogs = Services.GetRequiredService<IDialogService>();

        // Title, message and button are all message definitions, each resolved to its text.
        _ = await OnRenderer(() => dialogs.ShowMessageBoxAsync(Err.Dialog.ConfirmTitle, Err.Net.EmptyServerResponse, Err.Dialog.BtnAccept));

        provider.WaitForAssertion(() => Assert.Contains("El servidor devolvió una respuesta vacía.", provider.Markup));
        // The only button's text must equal what Msg.Get gives for the same definition.
        Assert.Single(provider.FindAll("button"), b => b.TextContent.Trim() == Msg.Get(Err.Dialog.BtnAccept));
    }
}
