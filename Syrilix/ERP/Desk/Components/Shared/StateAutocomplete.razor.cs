/*
 * Backs a state picker that binds a nullable state Guid and looks up display items through
 * IAdminStateClient. Every item fetched, whether by parameter hydration or by search, is stored in
 * a shared id-keyed cache. The SelectedState property reads that cache to turn the bound id into
 * an item. OnParametersSetAsync fills the cache when an incoming id is missing from it.
 * OnValueChanged writes a picked item back, caches it and raises both callbacks.
 */
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Shared.Models;
using MudBlazor;
using Microsoft.AspNetCore.Components;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Autocomplete for selecting a state by name. Filters state list by user input.
/// </summary>
public partial class StateAutocomplete: ComponentBase
{
    [Parameter]
    public Guid? SelectedStateId
    {
        get; set;
    }

    [Parameter]
    public EventCallback<Guid?> SelectedStateIdChanged
    {
        get; set;
    }

    [Parameter]
    public EventCallback<Guid?> OnStateSelected
    {
        get; set;
    }

    [Parameter]
    public string Label { get; set; } = "Provincia";

    [Parameter]
    public bool Dense
    {
        get; set;
    } = false;

    [Parameter]
    public Variant Variant { get; set; } = Variant.Outlined;

    [Parameter]
    public bool Required { get; set; } = false;

    [Parameter]
    public bool Disabled { get; set; } = false;

    [Parameter]
    public string RequiredError { get; set; } = "La provincia es requerida";

    [Parameter]
    public bool Clearable { get; set; } = false;

    [Parameter]
    public Margin? Margin { get; set; } = null;

    [Parameter]
    public string Style { get; set; } = "";

    [Parameter]
    public string Class { get; set; } = "";

    [Inject]
    private IAdminStateClient StateClient { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    /// <summary>
    /// Holds every item returned by either lookup call, so the selected id can be shown without
    /// another request.
    /// </summary>
    private readonly Dictionary<Guid, LookupItemDTO> _stateCache = new();

    /// <summary>
    /// Until the id's item is cached the getter returns null, for example right after a new id
    /// arrives and before hydration finishes.
    /// </summary>
    private LookupItemDTO? SelectedState
    {
        get
        {
            if (!SelectedStateId.HasValue || SelectedStateId.Value == Guid.Empty)
            {
                return null;
            }
            return _stateCache.GetValueOrDefault(SelectedStateId.Value);
        }
        set
        {
            // Clearing through this setter stores Guid.Empty, not null, which the getter then also
            // treats as no selection.
            SelectedStateId = value != null ? value.AsGuid() : Guid.Empty;
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        // The cache check means a later parameter update with the same id triggers no new request.
        if (SelectedStateId.HasValue 
            && SelectedStateId.Value != Guid.Empty 
            && !_stateCache.ContainsKey(SelectedStateId.Value))
        {
            await HydrateStateAsync(SelectedStateId.Value);
        }
    }

    private async Task HydrateStateAsync(Guid id)
    {
        try
        {
            var request = new LookupRequest { SearchTerm = null };
            // The request has no search term and take 0; each returned item is cached, and
            // StateHasChanged re-renders so SelectedState can resolve once data arrives.
            var response = await StateClient.GetStateLookupAsync(request, take: 0);

            if (response?.Status == true && response.Data != null)
            {
                foreach (var state in response.Data)
                {
                    _stateCache[state.AsGuid()] = state;
                }
                StateHasChanged();
            }
        }
        catch (Exception)
        {
        }
    }

    private async Task<IEnumerable<LookupItemDTO>> SearchStates(string? value, CancellationToken cancellationToken)
    {
        try
        {
            var request = new LookupRequest { SearchTerm = value };
            // At most 50 matches are requested, and the autocomplete's cancellation token is
            // passed on; results are cached before being returned.
            var response = await StateClient.GetStateLookupAsync(request, 50, null, cancellationToken);

            if (response?.Status == true && response.Data != null)
            {
                foreach (var state in response.Data)
                {
                    _stateCache[state.AsGuid()] = state;
                }
                return response.Data;
            }
            return Enumerable.Empty<LookupItemDTO>();
        }
        catch
        {
            // Any failure yields an empty list, so the dropdown shows no matches.
            return Enumerable.Empty<LookupItemDTO>();
        }
    }

    private async Task OnValueChanged(LookupItemDTO? state)
    {
        if (state != null)
        {
            SelectedStateId = state.AsGuid();
            // Caching the picked item lets the SelectedState getter return it at once.
            _stateCache[state.AsGuid()] = state;
            await SelectedStateIdChanged.InvokeAsync(state.AsGuid());
            // SelectedStateIdChanged is always invoked, but OnStateSelected only when a handler is
            // attached.
            if (OnStateSelected.HasDelegate)
            {
                await OnStateSelected.InvokeAsync(state.AsGuid());
            }
        }
        else
        {
            // Clearing sets the id to null here, unlike the setter, which uses Guid.Empty.
            SelectedStateId = null;
            await SelectedStateIdChanged.InvokeAsync(null);
            if (OnStateSelected.HasDelegate)
            {
                await OnStateSelected.InvokeAsync(null);
            }
        }
    }
}
