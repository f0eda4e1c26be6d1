/*
 * Wraps a MudBlazor autocomplete for picking a client, bound to a nullable client Guid. Typed text
 * goes to the client lookup, optionally limited to active clients, and each returned item is
 * cached by id. OnParametersSetAsync fetches the bound client when it is not cached yet and shows
 * it as its CuitOrCuil value followed by its name. Search failures are reported through the
 * snackbar unless the search was cancelled, while failures loading the bound client are ignored.
 * Unlike the city picker, there is no hydration gate and no dependency on another parameter.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

public class ClientAutocomplete : ComponentBase
{
    [Parameter]
    public Guid? SelectedClientId { get; set; }

    [Parameter]
    public EventCallback<Guid?> SelectedClientIdChanged { get; set; }

    [Parameter]
    public EventCallback<Guid?> OnClientSelected { get; set; }

    [Parameter]
    public string Label { get; set; } = "Cliente";

    [Parameter]
    public bool Dense { get; set; }

    [Parameter]
    public Variant Variant { get; set; } = Variant.Outlined;

    [Parameter]
    public bool Required { get; set; }

    [Parameter]
    public string RequiredError { get; set; } = "El cliente es requerido";

    [Parameter]
    public bool Clearable { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public string Style { get; set; } = "";

    [Parameter]
    public string Class { get; set; } = "";

    /// <summary>
    /// When true, searches send Active = true. When false they send null, which leaves that filter
    /// unset.
    /// </summary>
    [Parameter]
    public bool OnlyActive { get; set; } = true;

    [Parameter]
    public Margin? Margin { get; set; }

    [Inject]
    private IClientService ClientService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    /// <summary>
    /// Maps client id to the item shown in the input. It is filled by searches, picks and
    /// LoadClientAsync.
    /// </summary>
    private readonly Dictionary<Guid, Syrilix.Shared.Models.LookupItemDTO> _clientCache = new();

    /// <summary>
    /// Only a null id is excluded. Guid.Empty is looked up like any other id, and it also triggers
    /// LoadClientAsync.
    /// </summary>
    private Syrilix.Shared.Models.LookupItemDTO? SelectedClient =>
        SelectedClientId.HasValue
            ? _clientCache.GetValueOrDefault(SelectedClientId.Value)
            : null;

    private async Task<IEnumerable<Syrilix.Shared.Models.LookupItemDTO>> SearchClients(string? value, CancellationToken cancellationToken)
    {
        // Blank or whitespace text returns nothing without calling the service.
        if (string.IsNullOrWhiteSpace(value))
        {
            return Enumerable.Empty<Syrilix.Shared.Models.LookupItemDTO>();
        }

        try
        {
            var response = await ClientService.GetClientLookupAsync(new Syrilix.Shared.Models.LookupRequest { SearchTerm = value ?? string.Empty, Active = OnlyActive ? true : null }, cancellationToken);

            // A newer keystroke cancels this search. Throwing here jumps to the cancellation
            // handler, so stale results are neither cached nor returned.
            cancellationToken.ThrowIfCancellationRequested();

            if (response is { Status: true, Data: not null })
            {
                var items = response.Data;
                foreach (var client in items)
                {
                    _clientCache[client.AsGuid()] = client;
                }

                return items;
            }
            else
            {
                // Errors from a search that was already superseded are not shown.
                if (!cancellationToken.IsCancellationRequested)
                {
                    Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
                }
                return Enumerable.Empty<Syrilix.Shared.Models.LookupItemDTO>();
            }
        }
        catch (OperationCanceledException)
        {
            // Cancelled searches end silently with an empty list.
            return Enumerable.Empty<Syrilix.Shared.Models.LookupItemDTO>();
        }
        catch (Exception ex)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                // Other exceptions show a generic error with the exception message as detail.
                Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
            }
            return Enumerable.Empty<Syrilix.Shared.Models.LookupItemDTO>();
        }
    }

    /// <summary>
    /// Sets the local id and caches the item before notifying, so the next render resolves
    /// SelectedClient. A cleared input sends null to both callbacks.
    /// </summary>
    private async Task OnValueChanged(Syrilix.Shared.Models.LookupItemDTO? client)
    {
        if (client != null)
        {
            SelectedClientId = client.AsGuid();
            _clientCache[client.AsGuid()] = client;
            await SelectedClientIdChanged.InvokeAsync(SelectedClientId);
            if (OnClientSelected.HasDelegate)
            {
                await OnClientSelected.InvokeAsync(SelectedClientId);
            }
        }
        else
        {
            SelectedClientId = null;
            await SelectedClientIdChanged.InvokeAsync(null);
            if (OnClientSelected.HasDelegate)
            {
                await OnClientSelected.InvokeAsync(null);
            }
        }
    }

    /// <summary>
    /// Runs on every parameter pass. The cache check stops the same client from being fetched again
    /// each time.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Load initial client if SelectedClientId is set
        if (SelectedClientId.HasValue && !_clientCache.ContainsKey(SelectedClientId.Value))
        {
            await LoadClientAsync(SelectedClientId.Value);
        }
    }

    /// <summary>
    /// The display name joins CuitOrCuil and Name with " - ", so X and Y become "X - Y". The item
    /// is cached under the requested clientId rather than the id in the response.
    /// </summary>
    private async Task LoadClientAsync(Guid clientId)
    {
        try
        {
            var response = await ClientService.GetClientAsync(new GetClientRequest { ClientId = clientId });
            if (response is { Status: true, Data: not null })
            {
                var item = new Syrilix.Shared.Models.LookupItemDTO
                {
                    Name = response.Data.CuitOrCuil + " - " + response.Data.Name,
                    Id = response.Data.ClientId
                };

                _clientCache[clientId] = item;
                // Re-renders so SelectedClient now resolves to the loaded item.
                StateHasChanged();
            }
        }
        catch
        {
            // Ignore errors in hydration
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAutocomplete<Syrilix.Shared.Models.LookupItemDTO>>(0);
        builder.AddComponentParameter(1, "Value", SelectedClient);
        builder.AddComponentParameter(2, "ValueChanged",
            EventCallback.Factory.Create<Syrilix.Shared.Models.LookupItemDTO>(this, OnValueChanged));
        builder.AddComponentParameter(3, "SearchFunc",
            new Func<string, CancellationToken, Task<IEnumerable<Syrilix.Shared.Models.LookupItemDTO>>>(SearchClients));
        builder.AddComponentParameter(4, "ToStringFunc",
            new Func<Syrilix.Shared.Models.LookupItemDTO, string>(item => item?.Name ?? string.Empty));
        builder.AddComponentParameter(5, "Label", Label);
        // An explicit Margin wins. Otherwise Dense selects the dense margin and its absence
        // selects none.
        builder.AddComponentParameter(6, "Margin", Margin ?? (Dense ? MudBlazor.Margin.Dense : MudBlazor.Margin.None));
        builder.AddComponentParameter(7, "Variant", Variant);
        // Dense is also passed through directly, in addition to its effect on the margin.
        builder.AddComponentParameter(8, "Dense", Dense);
        builder.AddComponentParameter(9, "Required", Required);
        builder.AddComponentParameter(10, "RequiredError", RequiredError);
        builder.AddComponentParameter(11, "Disabled", Disabled);
        builder.AddComponentParameter(12, "MaxItems", (int?)50);
        // Suggestions appear after one typed character, with a 300 ms debounce between keystrokes
        // and the search.
        builder.AddComponentParameter(13, "MinCharacters", 1);
        builder.AddComponentParameter(14, "DebounceInterval", 300);
        // Emptying the text resets the value, so OnValueChanged receives null.
        builder.AddComponentParameter(15, "ResetValueOnEmptyText", true);
        builder.AddComponentParameter(16, "CoerceText", true);
        builder.AddComponentParameter(17, "CoerceValue", true);
        builder.AddComponentParameter(18, "Adornment", Adornment.End);
        builder.AddComponentParameter(19, "AdornmentIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
        builder.AddComponentParameter(20, "Style", Style);
        builder.AddComponentParameter(21, "Class", Class);
        builder.AddComponentParameter(22, "Clearable", Clearable);
        // Each suggestion in the list renders as its name inside a MudText.
        builder.AddAttribute(23, "ItemTemplate", (RenderFragment<Syrilix.Shared.Models.LookupItemDTO>)(context => itemBuilder =>
        {
            itemBuilder.OpenComponent<MudText>(24);
            itemBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(26, context.Name)));
            itemBuilder.CloseComponent();
        }));
        // The chosen client renders the same way, showing its name.
        builder.AddAttribute(27, "ItemSelectedTemplate", (RenderFragment<Syrilix.Shared.Models.LookupItemDTO>)(context => selectedBuilder =>
        {
            selectedBuilder.OpenComponent<MudText>(28);
            selectedBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(30, context.Name)));
            selectedBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
