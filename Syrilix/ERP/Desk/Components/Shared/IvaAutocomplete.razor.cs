/*
 * Wraps a MudBlazor autocomplete for picking an IVA condition and exposes the choice as a nullable
 * integer ID for two-way binding. Typed text goes through SearchIva to the IVA lookup client, and
 * every item returned is stored in a dictionary keyed by its integer ID. The value shown in the
 * field is looked up in that dictionary. When a parent passes an ID that is not cached yet,
 * OnParametersSetAsync first loads the lookup list so the name can be displayed. Picks and clears
 * flow back through OnValueChanged, which updates the local ID and then raises the bind callback
 * and the optional selection callback.
 */
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared
{
    public class IvaAutocomplete : ComponentBase
    {
        #region Parameters

        /// <summary>
        /// Selected Iva ID. Required for @bind-SelectedIvaId support.
        /// </summary>
        [Parameter]
        public int? SelectedIvaId { get; set; }
        [Parameter] public EventCallback<int?> SelectedIvaIdChanged { get; set; }
        /// <summary>
        /// Second notification raised after SelectedIvaIdChanged with the same ID. It is invoked
        /// only when a handler is attached.
        /// </summary>
        [Parameter] public EventCallback<int?> OnIvaSelected { get; set; }

        /// <summary>
        /// Whether to use margin="dense" for the autocomplete.
        /// </summary>
        [Parameter] public bool Dense { get; set; } = false;

        /// <summary>
        /// Whether the field is required.
        /// </summary>
        [Parameter] public bool Required { get; set; } = false;

        /// <summary>
        /// Error message when required validation fails.
        /// </summary>
        [Parameter] public string RequiredError { get; set; } = "La condición IVA es requerida";

        /// <summary>
        /// Whether the field is disabled.
        /// </summary>
        [Parameter] public bool Disabled { get; set; } = false;

        /// <summary>
        /// Whether to show for client (true) or from CFE (false).
        /// </summary>
        [Parameter] public bool ForClient { get; set; } = true;

        /// <summary>
        /// Label for the autocomplete.
        /// </summary>
        [Parameter] public string Label { get; set; } = "Condición IVA";

        /// <summary>
        /// Variant for the autocomplete (Text, Filled, Outlined).
        /// </summary>
        [Parameter] public Variant Variant { get; set; } = Variant.Outlined;

        /// <summary>
        /// Optional margin override. If not set, uses Dense parameter.
        /// </summary>
        [Parameter] public Margin? Margin { get; set; }

        /// <summary>
        /// Whether to show clear button.
        /// </summary>
        [Parameter] public bool Clearable { get; set; } = false;

        /// <summary>
        /// Additional inline styles for the autocomplete element.
        /// </summary>
        [Parameter] public string Style { get; set; } = "";

        /// <summary>
        /// Additional CSS classes for the autocomplete element.
        /// </summary>
        [Parameter] public string Class { get; set; } = "";

        #endregion

        #region Services

        [Inject] Syrilix.Admin.Client.Services.Clients.IAdminIvaClient IvaClient { get; set; } = default!;
        [Inject] ISnackbar Snackbar { get; set; } = default!;

        #endregion

        #region Properties

        /// <summary>
        /// Holds every lookup item seen by LoadIvaItems or SearchIva, keyed by AsInt(). It lives as
        /// long as the component instance and is never cleared.
        /// </summary>
        private readonly Dictionary<int, LookupItemDTO> _ivaCache = new();

        private LookupItemDTO? SelectedIva
        {
            // Returns null when no ID is set or when the ID has not been cached yet, so the field
            // stays empty until a load or search supplies the matching item.
            get => SelectedIvaId.HasValue && _ivaCache.TryGetValue(SelectedIvaId.Value, out var iva) ? iva : null;
            set
            {
                if (value != null)
                {
                    SelectedIvaId = value.AsInt();
                }
                else
                {
                    SelectedIvaId = null;
                }
            }
        }

        #endregion

        #region Lifecycle

        protected override Task OnInitializedAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs on each parameter update. It calls the service only when the incoming ID is missing
        /// from the cache. An ID that is absent from the response stays uncached, so each later
        /// parameter set retries the load.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (SelectedIvaId.HasValue)
            {
                if (!_ivaCache.ContainsKey(SelectedIvaId.Value))
                {
                    await LoadIvaItems();
                }
            }
        }

        private async Task LoadIvaItems()
        {
            try
            {
                var req = new LookupRequest();
                // ForClient decides whether the true flag goes in the second or third argument.
                // The final argument here is 0, while SearchIva passes 50.
                var response = ForClient
                    ? await IvaClient.GetIvaLookupAsync(req, true, null, 0)
                    : await IvaClient.GetIvaLookupAsync(req, null, true, 0);
                // Only a response with Status true and non-null Data fills the cache. An exception
                // or failed response leaves the cache unchanged.
                if (response?.Status == true && response.Data != null)
                {
                    foreach (var iva in response.Data)
                    {
                        // An item whose AsInt() repeats an earlier key overwrites that entry, so
                        // the last one wins.
                        _ivaCache[iva.AsInt()] = iva;
                    }
                }
            }
            catch { }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called by MudAutocomplete after debounce, with the typed text and a cancellation token
        /// that is forwarded to the client.
        /// </summary>
        private async Task<IEnumerable<LookupItemDTO>> SearchIva(string? value, CancellationToken cancellationToken)
        {
            try
            {
                var req = new LookupRequest { SearchTerm = value };
                // Requests 50 items, which matches the MaxItems passed to the autocomplete below.
                var response = ForClient
                    ? await IvaClient.GetIvaLookupAsync(req, true, null, 50, ct: cancellationToken)
                    : await IvaClient.GetIvaLookupAsync(req, null, true, 50, ct: cancellationToken);
                if (response?.Status == true && response.Data != null)
                {
                    foreach (var iva in response.Data)
                    {
                        // Caching search results lets the SelectedIva getter resolve the item the
                        // user picks from this list.
                        _ivaCache[iva.AsInt()] = iva;
                    }
                    return response.Data;
                }
            }
            catch
            {
                // Silently fail - autocomplete will show empty results
            }

            // Reached both on an unsuccessful response and after a caught exception, so the
            // dropdown shows no items.
            return Enumerable.Empty<LookupItemDTO>();
        }

        /// <summary>
        /// Both branches set the local ID first, because SelectedIva reads SelectedIvaId. The field
        /// then reflects the pick even if the parent does not bind the value back.
        /// </summary>
        private async Task OnValueChanged(LookupItemDTO? iva)
        {
            if (iva != null)
            {
                SelectedIvaId = iva.AsInt();
                // Invoked without a HasDelegate check. An EventCallback with no target completes
                // without doing anything.
                await SelectedIvaIdChanged.InvokeAsync(SelectedIvaId);
                if (OnIvaSelected.HasDelegate)
                {
                    await OnIvaSelected.InvokeAsync(SelectedIvaId);
                }
            }
            else
            {
                SelectedIvaId = null;
                await SelectedIvaIdChanged.InvokeAsync(null);
                if (OnIvaSelected.HasDelegate)
                {
                    await OnIvaSelected.InvokeAsync(null);
                }
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Builds the autocomplete by hand, using fixed sequence numbers so the Blazor diff can
        /// match each parameter across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudAutocomplete<LookupItemDTO>>(0);
            builder.AddComponentParameter(1, "Value", SelectedIva);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<LookupItemDTO>(this, OnValueChanged));
            builder.AddComponentParameter(3, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<LookupItemDTO>>>(SearchIva));
            builder.AddComponentParameter(4, "ToStringFunc", new Func<LookupItemDTO, string>(item => item?.Name ?? string.Empty));
            builder.AddComponentParameter(5, "Label", Label);
            builder.AddComponentParameter(6, "Variant", Variant);
            // An explicit Margin wins. Otherwise Dense picks the margin: Margin null with Dense
            // true gives Margin.Dense, and with Dense false gives Margin.None.
            builder.AddComponentParameter(7, "Margin", Margin ?? (Dense ? MudBlazor.Margin.Dense : MudBlazor.Margin.None));
            builder.AddComponentParameter(8, "Required", Required);
            builder.AddComponentParameter(9, "RequiredError", RequiredError);
            builder.AddComponentParameter(10, "Disabled", Disabled);
            builder.AddComponentParameter(11, "MaxItems", (int?)50);
            // The search needs at least one character and waits 300 ms after the last keystroke
            // before calling SearchIva.
            builder.AddComponentParameter(12, "MinCharacters", 1);
            builder.AddComponentParameter(13, "DebounceInterval", 300);
            // Clearing the text resets the value to null, which reaches OnValueChanged and raises
            // both callbacks with null.
            builder.AddComponentParameter(14, "ResetValueOnEmptyText", true);
            // CoerceText and CoerceValue keep the text and the selected item in step when the text
            // does not match the current value.
            builder.AddComponentParameter(15, "CoerceText", true);
            builder.AddComponentParameter(16, "CoerceValue", true);
            builder.AddComponentParameter(17, "Adornment", Adornment.End);
            builder.AddComponentParameter(18, "AdornmentIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
            builder.AddComponentParameter(19, "Style", Style);
            builder.AddComponentParameter(20, "Class", Class);
            builder.AddComponentParameter(21, "Clearable", Clearable);
            // The dropdown rows and the selected-item display both render only the item's Name
            // inside a MudText.
            builder.AddAttribute(22, "ItemTemplate", (RenderFragment<LookupItemDTO>)(context => itemBuilder =>
            {
                itemBuilder.OpenComponent<MudText>(23);
                itemBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(25, context.Name)));
                itemBuilder.CloseComponent();
            }));
            builder.AddAttribute(26, "ItemSelectedTemplate", (RenderFragment<LookupItemDTO>)(context => itemBuilder =>
            {
                itemBuilder.OpenComponent<MudText>(27);
                itemBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(29, context.Name)));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion
    }
}
