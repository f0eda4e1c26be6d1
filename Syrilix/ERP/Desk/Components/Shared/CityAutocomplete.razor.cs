/*
 * Wraps a MudBlazor autocomplete for picking a city within one state, exposed as a nullable Guid
 * for two-way binding. The bound id becomes a displayable item through a dictionary cache. The
 * first parameter pass fetches the selected city by id, searches add each returned city, and later
 * passes fetch the selected city only when it is missing. After that first fetch, a change of
 * StateId empties the cache. Picks flow back through OnValueChanged, which updates the local id
 * and raises both callbacks.
 */
using Syrilix.Admin.Client.Services.Clients;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

public class CityAutocomplete : ComponentBase
{
    [Parameter]
    public Guid? SelectedCityId { get; set; }

    [Parameter]
    public EventCallback<Guid?> SelectedCityIdChanged { get; set; }

    [Parameter]
    public EventCallback<Guid?> OnCitySelected { get; set; }

    /// <summary>
    /// Searches are limited to this state, and while it is null SearchCities returns nothing.
    /// </summary>
    [Parameter]
    public Guid? StateId { get; set; }

    [Parameter]
    public string Label { get; set; } = "Ciudad";

    [Parameter]
    public bool Dense { get; set; }

    [Parameter]
    public Variant Variant { get; set; } = Variant.Outlined;

    [Parameter]
    public bool Required { get; set; }

    [Parameter]
    public string RequiredError { get; set; } = "La ciudad es requerida";

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public string Style { get; set; } = "";

    [Parameter]
    public string Class { get; set; } = "";

    [Parameter]
    public bool Clearable { get; set; }

    /// <summary>
    /// When set, overrides the margin that Dense would otherwise choose.
    /// </summary>
    [Parameter]
    public Margin? Margin { get; set; }

    [Inject]
    private IAdminCityClient CityService { get; set; } = null!;

    /// <summary>
    /// Blazor may render and invoke <see cref="SearchCities"/> before <see cref="OnParametersSetAsync"/> completes
    /// the initial city hydration.
    /// </summary>
    private bool _isHydrating = true;

    /// <summary>
    /// Maps city id to the item shown in the input. It is filled by the initial fetch,
    /// HydrateCityByIdAsync, every successful search and each pick, and emptied on a state switch.
    /// </summary>
    private readonly Dictionary<Guid, Syrilix.Shared.Models.LookupItemDTO> _cityCache = new();

    /// <summary>
    /// StateId from the previous parameter pass, compared in OnParametersSetAsync to detect a state
    /// switch.
    /// </summary>
    private Guid? _previousStateId;

    /// <summary>
    /// Set before the first await in RunInitialHydrationAsync, so a parameter pass arriving during
    /// that fetch returns early instead of starting a second fetch.
    /// </summary>
    private bool _initialBootCompleted;

    /// <summary>
    /// Guid.Empty and ids not yet cached both give null, so the input stays empty until the item is
    /// loaded.
    /// </summary>
    private Syrilix.Shared.Models.LookupItemDTO? SelectedCity =>
        SelectedCityId.HasValue && SelectedCityId.Value != Guid.Empty
            ? _cityCache.GetValueOrDefault(SelectedCityId.Value)
            : null;

    protected override async Task OnParametersSetAsync()
    {
        // Until the initial fetch ends, passes skip state-change detection and the lazy fetch, so
        // the cache is not cleared or refilled mid-fetch.
        if (_isHydrating)
        {
            if (!_initialBootCompleted)
            {
                await RunInitialHydrationAsync();
            }

            return;
        }

        // If StateId goes from state A to state B, cities of A are dropped. A city id that is
        // still bound is then fetched again just below.
        if (!EqualityComparer<Guid?>.Default.Equals(StateId, _previousStateId))
        {
            _cityCache.Clear();
        }
        _previousStateId = StateId;

        // Fetching only real, uncached ids keeps repeated passes with the same city from calling
        // the service each time.
        if (SelectedCityId.HasValue && SelectedCityId.Value != Guid.Empty &&
            !_cityCache.ContainsKey(SelectedCityId.Value))
        {
            await HydrateCityByIdAsync(SelectedCityId.Value);
        }
    }

    private async Task RunInitialHydrationAsync()
    {
        _initialBootCompleted = true;

        // With no city bound there is nothing to fetch, so hydration ends at once and searches are
        // allowed.
        if (!SelectedCityId.HasValue || SelectedCityId.Value == Guid.Empty)
        {
            _isHydrating = false;
            _previousStateId = StateId;
            return;
        }

        // Failures are swallowed. The id stays bound and the input simply shows empty.
        try
        {
            var response = await CityService.GetCityAsync(SelectedCityId.Value);
            if (response is { Status: true, Data: not null })
            {
                var item = new Syrilix.Shared.Models.LookupItemDTO
                {
                    Id = response.Data.CityId,
                    Name = response.Data.Name
                };
                _cityCache[item.AsGuid()] = item;
            }
        }
        catch
        {
        }

        // Cleared whether the fetch succeeded or not, then the re-render lets SelectedCity pick up
        // the cached item.
        _isHydrating = false;
        _previousStateId = StateId;
        StateHasChanged();
    }

    private async Task HydrateCityByIdAsync(Guid cityId)
    {
        try
        {
            var response = await CityService.GetCityAsync(cityId);
            if (response is { Status: true, Data: not null })
            {
                var item = new Syrilix.Shared.Models.LookupItemDTO
                {
                    Id = response.Data.CityId,
                    Name = response.Data.Name
                };
                _cityCache[item.AsGuid()] = item;
                // Re-renders only when an item was actually added.
                StateHasChanged();
            }
        }
        catch
        {
            // Ignore errors in hydration
        }
    }

    /// <summary>
    /// Caching every result lets a picked suggestion, or a later bound id, resolve through
    /// SelectedCity without another request.
    /// </summary>
    private async Task<IEnumerable<Syrilix.Shared.Models.LookupItemDTO>> SearchCities(string? value, CancellationToken cancellationToken)
    {
        // No autocomplete traffic until initial hydration finishes.
        if (_isHydrating)
        {
            return Enumerable.Empty<Syrilix.Shared.Models.LookupItemDTO>();
        }

        if (!StateId.HasValue)
        {
            return Enumerable.Empty<Syrilix.Shared.Models.LookupItemDTO>();
        }

        try
        {
            // Requests at most 50 matches, the same limit passed to the autocomplete as MaxItems.
            var response = await CityService.GetCityLookupAsync(
                new Syrilix.Shared.Models.LookupRequest { SearchTerm = value },
                StateId.Value,
                50,
                null,
                cancellationToken);

            if (response is { Status: true, Data: not null })
            {
                foreach (var city in response.Data)
                {
                    _cityCache[city.AsGuid()] = city;
                }

                return response.Data;
            }
            else
            {
                return Enumerable.Empty<Syrilix.Shared.Models.LookupItemDTO>();
            }
        }
        catch
        {
            // Any exception, cancellation included, yields an empty list.
            return Enumerable.Empty<Syrilix.Shared.Models.LookupItemDTO>();
        }
    }

    /// <summary>
    /// Sets the local id and caches the item before notifying, so the next render resolves
    /// SelectedCity. A cleared input arrives as null and sends null to both callbacks.
    /// </summary>
    private async Task OnValueChanged(Syrilix.Shared.Models.LookupItemDTO? city)
    {
        if (city != null)
        {
            SelectedCityId = city.AsGuid();
            _cityCache[city.AsGuid()] = city;
            await SelectedCityIdChanged.InvokeAsync(city.AsGuid());
            if (OnCitySelected.HasDelegate)
            {
                await OnCitySelected.InvokeAsync(city.AsGuid());
            }
        }
        else
        {
            SelectedCityId = null;
            await SelectedCityIdChanged.InvokeAsync(null);
            if (OnCitySelected.HasDelegate)
            {
                await OnCitySelected.InvokeAsync(null);
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAutocomplete<Syrilix.Shared.Models.LookupItemDTO>>(0);
        builder.AddComponentParameter(1, "Value", SelectedCity);
        builder.AddComponentParameter(2, "ValueChanged",
            EventCallback.Factory.Create<Syrilix.Shared.Models.LookupItemDTO>(this, OnValueChanged));
        builder.AddComponentParameter(3, "SearchFunc",
            new Func<string, CancellationToken, Task<IEnumerable<Syrilix.Shared.Models.LookupItemDTO>>>(SearchCities));
        builder.AddComponentParameter(4, "ToStringFunc",
            new Func<Syrilix.Shared.Models.LookupItemDTO, string>(item => item?.Name ?? string.Empty));
        builder.AddComponentParameter(5, "Label", Label);
        builder.AddComponentParameter(6, "Variant", Variant);
        // An explicit Margin wins. Otherwise Dense selects the dense margin and its absence
        // selects none.
        builder.AddComponentParameter(7, "Margin", Margin ?? (Dense ? MudBlazor.Margin.Dense : MudBlazor.Margin.None));
        builder.AddComponentParameter(8, "Required", Required);
        builder.AddComponentParameter(9, "RequiredError", RequiredError);
        builder.AddComponentParameter(10, "Disabled", Disabled);
        // Suggestions appear after one typed character, with a 300 ms debounce between keystrokes
        // and the search.
        builder.AddComponentParameter(11, "MaxItems", (int?)50);
        builder.AddComponentParameter(12, "MinCharacters", 1);
        builder.AddComponentParameter(13, "DebounceInterval", 300);
        // Emptying the text resets the value, so OnValueChanged receives null.
        builder.AddComponentParameter(14, "ResetValueOnEmptyText", true);
        builder.AddComponentParameter(15, "CoerceText", true);
        builder.AddComponentParameter(16, "CoerceValue", true);
        builder.AddComponentParameter(17, "Adornment", Adornment.End);
        builder.AddComponentParameter(18, "AdornmentIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
        builder.AddComponentParameter(19, "Style", Style);
        builder.AddComponentParameter(20, "Class", Class);
        builder.AddComponentParameter(21, "Clearable", Clearable);
        // Shows the chosen city's name inside a MudText.
        builder.AddAttribute(22, "ItemSelectedTemplate", (RenderFragment<Syrilix.Shared.Models.LookupItemDTO>)(context => selectedBuilder =>
        {
            selectedBuilder.OpenComponent<MudText>(23);
            selectedBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(25, context.Name)));
            selectedBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
