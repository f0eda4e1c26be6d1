using System.Threading.Tasks;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Units;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Desk.Components.Pages.Admin.Unit;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Reusable autocomplete component for selecting units.
/// Uses LookupItemDTO for minimal data transfer.
/// Supports creating new units on-the-fly with permission-based visibility.
/// </summary>
public class UnitAutocomplete : ComponentBase
{
    /// <summary>
    /// Label for the autocomplete field.
    /// </summary>
    [Parameter]
    public string Label { get; set; } = "Unidad";

    /// <summary>
    /// Variant style for the field.
    /// </summary>
    [Parameter]
    public Variant Variant { get; set; } = Variant.Outlined;

    /// <summary>
    /// Selected unit ID.
    /// </summary>
    [Parameter]
    public Guid? SelectedUnitId { get; set; }

    /// <summary>
    /// Initial unit name to display (optional optimization to avoid loading from service).
    /// </summary>
    [Parameter]
    public string? InitialName { get; set; }

    /// <summary>
    /// Callback when unit ID changes.
    /// </summary>
    [Parameter]
    public EventCallback<Guid?> SelectedUnitIdChanged { get; set; }

    /// <summary>
    /// Callback when a unit is selected.
    /// Alternative to SelectedUnitIdChanged for simpler use cases.
    /// </summary>
    [Parameter]
    public EventCallback<Guid?> OnUnitSelected { get; set; }

    /// <summary>
    /// Whether the autocomplete is dense (smaller).
    /// </summary>
    [Parameter]
    public bool Dense { get; set; } = false;

    /// <summary>
    /// Whether the field is required.
    /// </summary>
    [Parameter]
    public bool Required { get; set; } = false;

    /// <summary>
    /// Required error message.
    /// </summary>
    [Parameter]
    public string RequiredError { get; set; } = "La unidad es requerida";

    /// <summary>
    /// Whether the field is disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; } = false;

    /// <summary>
    /// Custom style for the autocomplete.
    /// </summary>
    [Parameter]
    public string Style { get; set; } = "";

    /// <summary>
    /// Custom CSS class for the autocomplete.
    /// </summary>
    [Parameter]
    public string Class { get; set; } = "";

    /// <summary>
    /// Whether to show only active units.
    /// </summary>
    [Parameter]
    public bool OnlyActive { get; set; } = true;

    /// <summary>
    /// Whether to show the clear button.
    /// </summary>
    [Parameter]
    public bool Clearable { get; set; } = false;

    /// <summary>
    /// Enables inline creation button so users can create a new unit without leaving the current context.
    /// </summary>
    [Parameter]
    public bool AllowCreate { get; set; } = false;

    /// <summary>
    /// Permission required to display the inline creation options. e.g: "Admin.Unit.Create"
    /// </summary>
    [Parameter]
    public string? CreatePermission { get; set; }

    /// <summary>
    /// Optional margin for the autocomplete field.
    /// </summary>
    [Parameter]
    public Margin? Margin { get; set; }

    /// <summary>
    /// Unit service for API calls.
    /// </summary>
    [Inject]
    private IAdminUnitClient UnitService { get; set; } = default!;

    /// <summary>
    /// Snackbar for notifications.
    /// </summary>
    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    /// <summary>
    /// Dialog service for modals.
    /// </summary>
    [Inject]
    private IDialogService DialogService { get; set; } = default!;

    /// <summary>
    /// Permission service to verify user permissions.
    /// </summary>
    [Inject]
    private IPermissionService PermissionService { get; set; } = default!;

    /// <summary>
    /// Cache to avoid reloading the same unit.
    /// </summary>
    private readonly Dictionary<Guid, LookupItemDTO> _unitCache = new();

    /// <summary>
    /// Validates permission to create a new unit.
    /// </summary>
    private bool _canCreate => this.AllowCreate &&
        (string.IsNullOrEmpty(this.CreatePermission) || PermissionService.CanCreate(this.CreatePermission));

    /// <summary>
    /// Opens the dialog to create a new unit.
    /// </summary>
    private async Task OpenCreateDialogAsync()
    {
        var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true };

        var dialog = await this.DialogService.ShowAsync<UnitFormDialog>("Nueva Unidad", options);
        var result = await dialog.Result;

        // A cancelled dialog, or one that returns anything other than a LookupItemDTO, leaves the
        // selection unchanged.
        if (result is { Canceled: false })
        {
            // The component receives the LookupItemDTO of the created unit
            if (result.Data is LookupItemDTO newUnit)
            {
                // Cache and select
                this._unitCache[newUnit.AsGuid()] = newUnit;
                // Goes through the same path as a user pick, so the parent's callbacks fire for
                // the new unit.
                await this.OnValueChanged(newUnit);
            }
        }
    }

    /// <summary>
    /// Gets the currently selected unit from cache.
    /// </summary>
    private LookupItemDTO? SelectedUnit => this.SelectedUnitId.HasValue
        ? this._unitCache.GetValueOrDefault(this.SelectedUnitId.Value)
        : null;

    /// <summary>
    /// Searches for units by name or code using the lookup service.
    /// </summary>
    private async Task<IEnumerable<LookupItemDTO>> SearchUnits(string? value, CancellationToken cancellationToken)
    {
        try
        {
            // There is no length guard here: with MinCharacters 0, an empty or null term is sent
            // as well.
            var request = new LookupRequest
            {
                SearchTerm = value,
                Active = this.OnlyActive
            };

            var response = await this.UnitService.GetUnitLookupAsync(
                request,
                useAbbreviation: false,
                take: 50,
                ct: cancellationToken);

            // A superseded search is dropped; the exception is caught below and yields an empty
            // list.
            cancellationToken.ThrowIfCancellationRequested();

            if (response.Status)
            {
                // Data is taken as non-null whenever Status is true.
                var items = response.Data!;
                // Cache results
                foreach (var item in items)
                {
                    // Cached so SelectedUnit can still resolve the pick after the list closes.
                    this._unitCache[item.AsGuid()] = item;
                }
                return items;
            }
            else if (!cancellationToken.IsCancellationRequested)
            {
                // Error is taken as non-null whenever Status is false. No message is shown for a
                // cancelled search.
                this.Snackbar.Add(response.Error!.ErrorMessage, Severity.Error);
            }

            return [];
        }
        catch (OperationCanceledException)
        {
            // Normal - cancellation requested when user types fast
            return [];
        }
        catch (Exception ex)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                this.Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
            }
            return [];
        }
    }

    /// <summary>
    /// Handles value change from autocomplete.
    /// </summary>
    private async Task OnValueChanged(LookupItemDTO? unit)
    {
        if (unit != null)
        {
            // The id and cache are set before the callbacks so any re-render they trigger resolves
            // SelectedUnit to the new item.
            this.SelectedUnitId = unit.AsGuid();
            this._unitCache[unit.AsGuid()] = unit;
            await this.SelectedUnitIdChanged.InvokeAsync(unit.AsGuid());

            // Also invoke OnUnitSelected if set
            if (this.OnUnitSelected.HasDelegate)
            {
                await this.OnUnitSelected.InvokeAsync(unit.AsGuid());
            }
        }
        else
        {
            // A clear notifies both callbacks with null.
            this.SelectedUnitId = null;
            await this.SelectedUnitIdChanged.InvokeAsync(null);

            // Also invoke OnUnitSelected if set
            if (this.OnUnitSelected.HasDelegate)
            {
                await this.OnUnitSelected.InvokeAsync(null);
            }
        }
    }

    /// <summary>
    /// Loads a unit by ID if not in cache.
    /// </summary>
    private async Task LoadUnitAsync(Guid unitId)
    {
        try
        {
            var response = await this.UnitService.GetUnitAsync(unitId);
            if (response?.Status == true && response.Data != null)
            {
                var lookupItem = new LookupItemDTO
                {
                    Id = response.Data.UnitId,
                    Name = response.Data.Name
                };
                // Stored under the requested id, not under response.Data.UnitId.
                this._unitCache[unitId] = lookupItem;
                // Completes after the first render, so a re-render is needed to show the loaded
                // name.
                this.StateHasChanged();
            }
        }
        catch
        {
            // Silently fail - unit name will show as ID
        }
    }

    /// <summary>
    /// Called when parameters are set - pre-populate cache if InitialName provided.
    /// </summary>
    protected override void OnParametersSet()
    {
        // Runs before OnParametersSetAsync, so seeding the cache from InitialName lets that method
        // skip the service call. Guid.Empty counts as no selection. An existing entry is never
        // replaced, so a later InitialName for the same id is ignored.
        if (this.SelectedUnitId.HasValue && this.SelectedUnitId != Guid.Empty
            && !string.IsNullOrWhiteSpace(this.InitialName) && !this._unitCache.ContainsKey(this.SelectedUnitId.Value))
            {
                // Pre-populate cache with initial name if provided
                this._unitCache[this.SelectedUnitId.Value] = new LookupItemDTO
                {
                    Id = this.SelectedUnitId.Value,
                    Name = this.InitialName
                };
            }
    }

    /// <summary>
    /// Called after parameters are set - load unit name if needed and SelectedUnitId is provided.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // A failed load caches nothing, so it is retried on every later parameter update.
        if (this.SelectedUnitId.HasValue && this.SelectedUnitId != Guid.Empty)
        {
            // Only load if we don't have it cached
            if (!this._unitCache.ContainsKey(this.SelectedUnitId.Value))
            {
                await LoadUnitAsync(this.SelectedUnitId.Value);
            }
        }
    }

    /// <summary>
    /// Renders the autocomplete field and, when allowed, the inline creation button.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-center w-100 gap-1");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "style", "flex-grow: 1;");

        builder.OpenComponent<MudAutocomplete<LookupItemDTO>>(4);
        // Null while the unit is not cached, so the field stays empty until a load or a search
        // fills the cache.
        builder.AddComponentParameter(5, "Value", this.SelectedUnit);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<LookupItemDTO>(this, this.OnValueChanged));
        builder.AddComponentParameter(7, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<LookupItemDTO>>>(this.SearchUnits));
        // A null item gets an empty label.
        builder.AddComponentParameter(8, "ToStringFunc", new Func<LookupItemDTO, string>(item => item?.Name ?? string.Empty));
        builder.AddComponentParameter(9, "Label", this.Label);
        builder.AddComponentParameter(10, "Variant", this.Variant);
        builder.AddComponentParameter(11, "Margin", this.Margin ?? (this.Dense ? MudBlazor.Margin.Dense : MudBlazor.Margin.None));
        builder.AddComponentParameter(12, "Required", this.Required);
        builder.AddComponentParameter(13, "RequiredError", this.RequiredError);
        builder.AddComponentParameter(14, "Disabled", this.Disabled);
        // Same cap as take: 50 in SearchUnits.
        builder.AddComponentParameter(15, "MaxItems", (int?)50);
        // With no minimum, empty text still runs SearchUnits; the 300 ms debounce below limits
        // calls while typing.
        builder.AddComponentParameter(16, "MinCharacters", 0);
        builder.AddComponentParameter(17, "DebounceInterval", 300);
        // Erasing the text resets the value, which reaches OnValueChanged with null.
        builder.AddComponentParameter(18, "ResetValueOnEmptyText", true);
        builder.AddComponentParameter(19, "CoerceText", true);
        builder.AddComponentParameter(20, "CoerceValue", true);
        builder.AddComponentParameter(21, "Adornment", Adornment.End);
        builder.AddComponentParameter(22, "AdornmentIcon", Icons.Material.Filled.Search);
        builder.AddComponentParameter(23, "Style", this.Style);
        builder.AddComponentParameter(24, "Class", this.Class);
        builder.AddComponentParameter(25, "Clearable", this.Clearable);
        builder.AddAttribute(26, "ItemSelectedTemplate", new RenderFragment<LookupItemDTO>(context => textBuilder =>
        {
            textBuilder.OpenComponent<MudText>(27);
            textBuilder.AddAttribute(28, "ChildContent", new RenderFragment(contentBuilder => contentBuilder.AddContent(29, context.Name)));
            textBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();

        // Shown only when AllowCreate is set and either no CreatePermission is given or the user
        // holds it. The permission is checked on every render.
        if (this._canCreate)
        {
            builder.OpenComponent<MudIconButton>(30);
            builder.AddComponentParameter(31, "Icon", Icons.Material.Filled.Add);
            builder.AddComponentParameter(32, "Size", Size.Small);
            builder.AddComponentParameter(33, "Color", Color.Primary);
            builder.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.OpenCreateDialogAsync));
            builder.AddComponentParameter(35, "Title", "Crear Nueva Unidad");
            builder.AddComponentParameter(36, "Class", "mt-2");
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
