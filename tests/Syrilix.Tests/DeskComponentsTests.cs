/*
 * Renders the desk's shared Blazor components in a bUnit context and drives them as a user would,
 * by clicking dialog buttons, typing into an autocomplete and picking preset chips, then checks
 * the markup and the values the components report through their callbacks. MudBlazor services are
 * added in InitializeAsync before any render. Dialogs and popovers only appear once a
 * MudDialogProvider or MudPopoverProvider is rendered in the same context, so those tests render
 * the provider first and then read the provider's markup, not the component's. In-memory fakes
 * replace secure storage and the Admin state client, so no API is needed.
 */
using System.Collections.Concurrent;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.States;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Models.Security.Authentication;
using Syrilix.Shared.Models;
using StateItem = Syrilix.Tenant.Models.Admin.State.StateItem;
using GetStateResponse = Syrilix.Tenant.Models.Admin.State.GetStateResponse;

namespace Syrilix.Tests.DeskComponents;

/// <summary>The desk's shared components that the screens rest on (005 Components/Shared).</summary>
public sealed class DeskComponentsTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so each test gets a fresh context,
    /// and services a test adds (the state client, the auth state) do not carry over to the next
    /// test.
    /// </summary>
    private readonly BunitContext _ctx = new();

    public Task InitializeAsync()
    {
        _ctx.Services.AddMudServices();
        // Loose mode makes JS interop calls that no test sets up return default values instead of
        // failing the render.
        _ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        return Task.CompletedTask;
    }

    public async Task DisposeAsync() => await _ctx.DisposeAsync();

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task ConfirmDialog_returns_true_on_confirm_and_cancels_on_cancel(bool confirm)
    {
        // Without a rendered provider there is nothing to host the dialog, and the dialog's markup
        // is found in provider.Markup, not in a component of its own.
        var provider = _ctx.Render<MudDialogProvider>();
        var dialogs = _ctx.Services.GetRequiredService<IDialogService>();

        var parameters = new DialogParameters<ConfirmDialog>
        {
            { d => d.Title, "Eliminar cliente" },
            { d => d.ContentText, "¿Eliminar el cliente Pérez?" },
            { d => d.ButtonText, "Eliminar" }
        };
        // ShowAsync goes through provider.InvokeAsync so it runs on the renderer's dispatcher, and
        // the returned reference is later awaited for the result.
        var reference = await provider.InvokeAsync(() => dialogs.ShowAsync<ConfirmDialog>("Confirmar", parameters));

        // Showing a dialog completes asynchronously, so the test retries until the content text
        // has rendered before it looks for buttons.
        provider.WaitForAssertion(() => Assert.Contains("¿Eliminar el cliente Pérez?", provider.Markup));
        var buttons = provider.FindAll(".mud-dialog-actions button");
        Assert.Equal(2, buttons.Count);
        // With confirm true the test clicks the button whose text contains the ButtonText
        // "Eliminar". Otherwise it clicks the first of the two action buttons, which the test
        // treats as cancel.
        await provider.InvokeAsync(() => (confirm ? buttons.Single(b => b.TextContent.Contains("Eliminar")) : buttons[0]).Click());

        var result = await reference.Result;
        Assert.NotNull(result);
        // A confirm must close the dialog with Canceled false and Data true. A cancel only has to
        // set Canceled true, so Data is not checked in that case.
        Assert.Equal(!confirm, result!.Canceled);
        if (confirm) Assert.Equal(true, result.Data);
    }

    [Fact]
    public void ImageUploader_previews_an_image_in_a_dialog_in_the_page()
    {
        var provider = _ctx.Render<MudDialogProvider>();
        // An inline data URL, so the preview needs no file and no network request.
        const string dataUrl = "data:image/png;base64,iVBORw0KGgo=";
        var cut = _ctx.Render<ImageUploader>(p => p.Add(c => c.InitialImages,
            [new ImageUploader.UploadedImageInfo { FileName = "frente.png", PreviewUrl = dataUrl, IsPrimary = true }]));

        // The preview opens in a MudBlazor dialog, which the provider rendered above hosts, so the
        // following checks read the provider and not cut.
        cut.FindAll("button").Single(b => b.TextContent.Contains("Preview")).Click();

        // The img src must be the PreviewUrl exactly as it was given in InitialImages.
        provider.WaitForAssertion(() => Assert.Equal(dataUrl, provider.Find(".mud-dialog img").GetAttribute("src")));
        Assert.Contains("frente.png", provider.Find(".mud-dialog").TextContent);
    }

    [Fact]
    public void StateAutocomplete_searches_through_the_state_client_and_reports_the_chosen_id()
    {
        var client = new FakeStateClient();
        // Registered before the render so the component's injected IAdminStateClient resolves to
        // the fake.
        _ctx.Services.AddSingleton<IAdminStateClient>(client);
        // The autocomplete's result list is shown in a popover, which only renders inside a
        // MudPopoverProvider.
        var popovers = _ctx.Render<MudPopoverProvider>();
        Guid? chosen = null;

        var cut = _ctx.Render<StateAutocomplete>(p => p
            .Add(c => c.SelectedStateIdChanged, id => chosen = id));

        // The fake matches on a case-insensitive substring, so "Cór" matches Córdoba and not
        // Mendoza. LastSearch then shows that the component passed the typed text unchanged as
        // SearchTerm.
        cut.Find("input").Input("Cór");

        // The search finishes asynchronously after input, so the test waits up to five seconds for
        // the list to appear.
        popovers.WaitForAssertion(() => Assert.Contains("Córdoba", popovers.Markup), TimeSpan.FromSeconds(5));
        Assert.Equal("Cór", client.LastSearch);
        Assert.DoesNotContain("Mendoza", popovers.Markup);

        // Clicking the item must raise SelectedStateIdChanged with the fake's Córdoba Guid.
        popovers.FindAll(".mud-list-item").Single(e => e.TextContent.Contains("Córdoba")).Click();
        cut.WaitForAssertion(() => Assert.Equal(FakeStateClient.Cordoba, chosen));
    }

    [Fact]
    public void MarkdownViewer_renders_markdown_as_html_and_keeps_raw_html_out()
    {
        // The input has a heading, bold text and a raw script tag, and each one is checked
        // separately below.
        var cut = _ctx.Render<MarkdownViewer>(p => p
            .Add(c => c.MarkdownContent, "# Ayuda de ventas\n\nPulse **F2** para cobrar.\n\n<script>alert('x')</script>"));

        Assert.Equal("Ayuda de ventas", cut.Find("h1").TextContent);
        Assert.Equal("F2", cut.Find("strong").TextContent);
        // No script element in the output means the raw HTML was not carried into the rendered
        // DOM.
        Assert.Empty(cut.FindAll("script"));
    }

    /// <summary>
    /// daysBack counts today as part of the range. For example, with today on the 10th, "7d" must
    /// report a range from the 4th through the 10th, and "Hoy" a range that starts and ends today.
    /// </summary>
    [Theory]
    [InlineData("Hoy", 0)]
    [InlineData("7d", 6)]
    [InlineData("30d", 29)]
    public void SyrilixDateRangePicker_presets_report_the_range_up_to_today(string chip, int daysBack)
    {
        // The picker is rendered inside a popover provider, as MudBlazor pickers use one.
        _ctx.Render<MudPopoverProvider>();
        DateRange? reported = null;
        var cut = _ctx.Render<SyrilixDateRangePicker>(p => p
            .Add(c => c.ShowPresets, true)
            .Add(c => c.DateRangeChanged, r => reported = r));

        cut.FindAll(".syrilix-preset-chip").Single(e => e.TextContent.Trim() == chip).Click();

        var today = DateTime.Today;
        Assert.NotNull(reported);
        // Only the .Date parts are compared, so any time of day in the reported range does not
        // matter.
        Assert.Equal(today.AddDays(-daysBack), reported!.Start!.Value.Date);
        Assert.Equal(today, reported.End!.Value.Date);
    }

    [Fact]
    public async Task AuthorizeView_shows_its_content_only_to_a_signed_in_user()
    {
        // The service reads and writes its state through the in-memory store. The using statement
        // disposes the service at the end of the test.
        using var authState = new AuthStateService(new MemoryStore());
        _ctx.Services.AddSingleton<IAuthStateService>(authState);
        RenderFragment content = b => b.AddMarkupContent(0, "<p id=\"secret\">Caja</p>");
        RenderFragment denied = b => b.AddMarkupContent(0, "<p id=\"denied\">Inicie sesión</p>");

        // Rendered before SetUserAsync is called, so the service has no user yet and only the
        // NotAuthorized fragment may show.
        var anonymous = _ctx.Render<AuthorizeView>(p => p.Add(c => c.ChildContent, content).Add(c => c.NotAuthorized, denied));
        Assert.Empty(anonymous.FindAll("#secret"));
        Assert.Single(anonymous.FindAll("#denied"));

        await authState.SetUserAsync(new LoginResponse { UserName = "vendedor" }, "token");
        // A new AuthorizeView is rendered after sign-in, so the check does not depend on the first
        // instance re-rendering when the state changes.
        var signedIn = _ctx.Render<AuthorizeView>(p => p.Add(c => c.ChildContent, content).Add(c => c.NotAuthorized, denied));
        Assert.Single(signedIn.FindAll("#secret"));
        Assert.Empty(signedIn.FindAll("#denied"));
    }

    /// <summary>
    /// A dictionary-backed ISecureStorageService. GetAsync returns null for a key that was never
    /// set, and RemoveAsync on a missing key does nothing.
    /// </summary>
    private sealed class MemoryStore : ISecureStorageService
    {
        private readonly ConcurrentDictionary<string, string> _values = new();
        public Task SetAsync(string key, string value) { _values[key] = value; return Task.CompletedTask; }
        public Task<string?> GetAsync(string key) => Task.FromResult(_values.TryGetValue(key, out var v) ? v : null);
        public Task RemoveAsync(string key) { _values.TryRemove(key, out _); return Task.CompletedTask; }
    }

    /// <summary>The Admin API's state lookup: filters its provinces by the search term.</summary>
    private sealed class FakeStateClient : IAdminStateClient
    {
        /// <summary>
        /// Static and created once per test run, so the test can compare the id the component
        /// reports against this value.
        /// </summary>
        public static readonly Guid Cordoba = Guid.NewGuid();
        private readonly LookupItemDTO[] _states =
        [
            new() { Id = Cordoba, Name = "Córdoba" },
            new() { Id = Guid.NewGuid(), Name = "Mendoza" }
        ];

        public string? LastSearch { get; private set; }

        public Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetStateLookupAsync(LookupRequest? request = null, int? take = 50, string? authToken = null, CancellationToken ct = default)
        {
            LastSearch = request?.SearchTerm;
            // A null request or search term becomes "", which matches every entry, so both states
            // come back. "Cór" matches only Córdoba.
            IReadOnlyList<LookupItemDTO> found = _states.Where(s => s.Name.Contains(request?.SearchTerm ?? "", StringComparison.OrdinalIgnoreCase)).ToList();
            return Task.FromResult(new ServiceResponse<IReadOnlyList<LookupItemDTO>>().Ok(found));
        }

        /// <summary>
        /// The remaining members throw NotSupportedException, so if the component called any of
        /// them the test would fail.
        /// </summary>
        public Task<ServiceResponse<PagedResult<StateItem>>> SearchStatesAsync(SearchStateRequest request, string? authToken = null, CancellationToken ct = default) => throw new NotSupportedException();
        public Task<ServiceResponse<GetStateResponse>> GetStateAsync(Guid id, string? authToken = null, CancellationToken ct = default) => throw new NotSupportedException();
        public Task<ServiceResponse<SaveStateResponse>> CreateStateAsync(SaveStateRequest request, string? authToken = null, CancellationToken ct = default) => throw new NotSupportedException();
        public Task<ServiceResponse<SaveStateResponse>> UpdateStateAsync(Guid id, SaveStateRequest request, string? authToken = null, CancellationToken ct = default) => throw new NotSupportedException();
        public Task<ServiceResponse<DeleteStateResponse>> DeleteStateAsync(Guid id, string? authToken = null, CancellationToken ct = default) => throw new NotSupportedException();
    }
}
