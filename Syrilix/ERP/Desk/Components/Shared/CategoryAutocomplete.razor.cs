/*
 * Lets the user pick one category by typing, querying the category service as they type, and
 * reports the choice through two-way binding of SelectedCategoryId plus two extra callbacks. A
 * private cache maps category ids to lookup items; search results, newly created categories,
 * selections, the InitialName parameter and items fetched by id all feed it, and the shown value
 * is read back from it by the selected id. When parameters arrive, a selected id missing from the
 * cache is seeded from InitialName or fetched, then the inner autocomplete is revalidated so its
 * name appears. The markup is built by hand: a MudBlazor autocomplete in a growing container, plus
 * an add button that opens a creation dialog when creation is allowed.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Pages.Admin.Category;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syrilix.Authorization.Contracts;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Reusable autocomplete component for selecting a category with search functionality
/// </summary>
public class CategoryAutocomplete : ComponentBase
{
    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is null until the first render and
    /// every use checks it.
    /// </summary>
    private MudBlazor.MudAutocomplete<LookupItemDTO>? _autocomplete = null;
    [Parameter]
    public Guid? SelectedCategoryId { get; set; }

    /// <summary>
    /// Seeds the cache for SelectedCategoryId so the name shows without a fetch; ignored when blank
    /// or when that id is already cached.
    /// </summary>
    [Parameter]
    public string? InitialName { get; set; }

    [Parameter]
    public EventCallback<Guid?> SelectedCategoryIdChanged { get; set; }
    
    /// <summary>
    /// Raised on every selection change with the picked id, or null when the field is cleared.
    /// </summary>
    [Parameter]
    public EventCallback<Guid?> OnCategorySelected { get; set; }
    
    /// <summary>
    /// Raised last on every selection change, with the whole item or null.
    /// </summary>
    [Parameter]
    public EventCallback<LookupItemDTO?> OnItemChanged { get; set; }
    
    [Parameter]
    public string Label { get; set; } = "Categoría";
    
    [Parameter]
    public bool Dense { get; set; }
    
    [Parameter]
    public bool Required { get; set; }
    
    [Parameter]
    public bool Disabled { get; set; }
    
    [Parameter]
    public Variant Variant { get; set; } = Variant.Outlined;
    
    [Parameter]
    public string RequiredError { get; set; } = "La categoría es requerida";
    
    [Parameter]
    public string Style { get; set; } = "";
    
    [Parameter]
    public string Class { get; set; } = "";

    [Parameter]
    public bool Clearable { get; set; }

    [Parameter]
    public bool AllowCreate { get; set; }

    /// <summary>Permission required to create a category. If empty, only AllowCreate is checked.</summary>
    [Parameter]
    public string? CreatePermission { get; set; }

    [Parameter]
    public bool OnlyActive { get; set; } = true;

    /// <summary>
    /// When null, the margin is derived from Dense instead.
    /// </summary>
    [Parameter]
    public Margin? Margin { get; set; }

    /// <summary>
    /// When true, a pick is reported through OnCategorySelected and OnItemChanged but the bound id
    /// goes back to null and the text is cleared.
    /// </summary>
    [Parameter]
    public bool ClearAfterSelect { get; set; }

    /// <summary>Category IDs to exclude from search results (e.g. already selected ones)</summary>
    [Parameter]
    public IEnumerable<Guid>? ExcludedIds { get; set; }

    // Cache to store loaded categories
    private readonly Dictionary<Guid, LookupItemDTO> _categoryCache = [];

    [Inject]
    private ICategoryService CategoryService { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private IPermissionService PermissionService { get; set; }

    /// <summary>
    /// AllowCreate false gives false without calling PermissionService; AllowCreate true with a
    /// null or empty CreatePermission gives true without a permission check.
    /// </summary>
    private bool _canCreate =>
        AllowCreate && (string.IsNullOrEmpty(CreatePermission) || PermissionService.CanCreate(CreatePermission));

    private async Task OpenCreateDialogAsync()
    {
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Medium,
            FullWidth = true
        };

        // Only a result that is not canceled and whose data is a LookupItemDTO is used; otherwise
        // the current selection stays as it was.
        var dialog = await DialogService.ShowAsync<CategoryFormDialog>("Nueva Categoría", options);
        var result = await dialog.Result;

        if (result != null && !result.Canceled)
        {
            if (result.Data is LookupItemDTO created)
            {
                // Cached so SelectedCategory can resolve the new id on the next render.
                _categoryCache[created.AsGuid()] = created;
                await OnValueChanged(created);
            }
        }
    }

    // Get currently selected category object from our cache
    private LookupItemDTO? SelectedCategory =>
        SelectedCategoryId.HasValue && _categoryCache.TryGetValue(SelectedCategoryId.Value, out var category)
            ? category
            : null;

    // Search function for autocomplete component
    private async Task<IEnumerable<LookupItemDTO>> SearchCategories(string value, CancellationToken cancellationToken)
    {
        // Blank text returns an empty list without calling the service.
        if (string.IsNullOrWhiteSpace(value))
            return [];

        try
        {
            var request = new LookupRequest
            {
                SearchTerm = value
            };
            
            var response = await CategoryService.GetCategoryLookupAsync(request, cancellationToken);

            // A newer keystroke cancels this token; throwing here discards stale results through
            // the OperationCanceledException handler below.
            cancellationToken.ThrowIfCancellationRequested();

            if (response.Status)
            {
                var categories = response.Data;
                
                // Update cache with all search results
                foreach (var category in categories)
                {
                    // Every result is cached, including excluded ones, so whichever item is picked
                    // can later be shown from its id alone.
                    _categoryCache[category.AsGuid()] = category;
                }

                if (ExcludedIds != null)
                {
                    var excludedSet = ExcludedIds.ToHashSet();
                    // Example: results A, B, C with ExcludedIds {B} return A and C.
                    return [.. categories.Where(i => !excludedSet.Contains(i.AsGuid()))];
                }

                return categories;
            }
            
            // Errors are shown only for searches that were not cancelled, so superseded queries
            // stay silent.
            if (!cancellationToken.IsCancellationRequested)
                Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            return [];
        }
        catch (OperationCanceledException)
        {
            // Cancellation is expected while typing, so it yields an empty list without a message.
            return [];
        }
        catch (Exception ex)
        {
            if (!cancellationToken.IsCancellationRequested)
                Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
            return [];
        }
    }

    // Handle value changes from autocomplete
    private async Task OnValueChanged(LookupItemDTO? category)
    {
        // Each branch raises SelectedCategoryIdChanged, then OnCategorySelected, then
        // OnItemChanged, skipping callbacks that have no handler.
        if (category != null)
        {
            // Store selected category in cache
            _categoryCache[category.AsGuid()] = category;
            
            if (ClearAfterSelect)
            {
                // The parent's bound id becomes null while OnCategorySelected below still receives
                // the picked id.
                SelectedCategoryId = null;
                
                if (SelectedCategoryIdChanged.HasDelegate)
                    await SelectedCategoryIdChanged.InvokeAsync(null);
                    
                if (OnCategorySelected.HasDelegate)
                    await OnCategorySelected.InvokeAsync(category.AsGuid());
                    
                if (OnItemChanged.HasDelegate)
                    await OnItemChanged.InvokeAsync(category);

                if (_autocomplete != null)
                    await _autocomplete.ClearAsync();

                // Requests a rerender so the emptied field is shown.
                StateHasChanged();
            }
            else
            {
                SelectedCategoryId = category.AsGuid();

                if (SelectedCategoryIdChanged.HasDelegate)
                    await SelectedCategoryIdChanged.InvokeAsync(category.AsGuid());
                    
                if (OnCategorySelected.HasDelegate)
                    await OnCategorySelected.InvokeAsync(category.AsGuid());
                    
                if (OnItemChanged.HasDelegate)
                    await OnItemChanged.InvokeAsync(category);
            }
        }
        else
        {
            // Reached when the field is cleared, including when its text is emptied, because
            // ResetValueOnEmptyText is set.
            SelectedCategoryId = null;
            
            if (SelectedCategoryIdChanged.HasDelegate)
                await SelectedCategoryIdChanged.InvokeAsync(null);
                
            if (OnCategorySelected.HasDelegate)
                await OnCategorySelected.InvokeAsync(null);
                
            if (OnItemChanged.HasDelegate)
                await OnItemChanged.InvokeAsync(null);
        }
    }

    // Load a category by its ID if there is no element in the cache
    private async Task LoadCategoryAsync(Guid categoryId)
    {
        // Any exception or unsuccessful response leaves the id uncached, so the field stays empty
        // and the next OnParametersSetAsync tries again.
        try
        {
            // Load with GetCategoryAsync since it returns the full category with name
            var response = await CategoryService.GetCategoryAsync(categoryId);
            // Only Id and Name are copied from the full category into the lookup item.
            if (response != null && response.Status && response.Data != null)
            {
                var categoryDTO = new LookupItemDTO
                {
                    Id = response.Data.CategoryId,
                    Name = response.Data.Name
                };
                
                // Store in cache
                _categoryCache[categoryId] = categoryDTO;
                
                // If we are in _autocomplete, re-validate it to get the rendering in the component
                if (_autocomplete != null)
                {
                    // Revalidating makes the autocomplete pick up the now resolvable value.
                    await _autocomplete.ValidateAsync();
                }
                
                // Refresh to show the new value
                StateHasChanged();
            }
        }
        catch
        {
            // Silently ignore errors when loading individual categories
        }
    }

    // Important event in Blazor components lifecycle
    // It is called when Blazor assigns or reassigns parameter values to our components
    protected override void OnParametersSet()
    {
        // The parent components have passed us parameters
        // If an ID is provided but it's not in the cache it means we need an initial name
        // so we ensure to have a loaded value ready to be used initially
        if (SelectedCategoryId.HasValue && SelectedCategoryId != Guid.Empty && 
            !string.IsNullOrWhiteSpace(InitialName) && 
            !_categoryCache.ContainsKey(SelectedCategoryId.Value))
        {
            // OnParametersSet runs before OnParametersSetAsync, so once the id is seeded here the
            // async pass finds it cached and skips the fetch.
            _categoryCache[SelectedCategoryId.Value] = new LookupItemDTO
            {
                Id = SelectedCategoryId.Value,
                Name = InitialName
            };
        }
    }
    
    // OnParametersSetAsync is a version that allows us to do async work
    protected override async Task OnParametersSetAsync()
    {
        // Guid.Empty is treated as no selection and never fetched.
        if (SelectedCategoryId.HasValue && SelectedCategoryId.Value != Guid.Empty)
        {
            if (!_categoryCache.ContainsKey(SelectedCategoryId.Value))
            {
                // Only uncached ids trigger a service call, so repeated parameter sets for the
                // same id fetch at most once after a success.
                await LoadCategoryAsync(SelectedCategoryId.Value);
            }
            else if (_autocomplete != null)
            {
                // Already cached ids only need a revalidate so the inner field shows the name.
                await _autocomplete.ValidateAsync();
            }
        }
    }

    // Markup: autocomplete field with an optional button to create a new category
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals that must stay unique and unchanged for the renderer
        // to diff correctly between renders.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-center w-100 gap-1");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "style", "flex-grow: 1;");

        builder.OpenComponent<MudAutocomplete<LookupItemDTO>>(4);
        // SelectedCategory is null when the id is not cached yet, so the field shows empty until a
        // load fills the cache.
        builder.AddComponentParameter(5, "Value", SelectedCategory);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<LookupItemDTO>(this, OnValueChanged));
        builder.AddComponentParameter(7, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<LookupItemDTO>>>(SearchCategories));
        builder.AddComponentParameter(8, "ToStringFunc", new Func<LookupItemDTO?, string>(item => item?.Name ?? string.Empty));
        builder.AddComponentParameter(9, "Label", Label);
        builder.AddComponentParameter(10, "Variant", Variant);
        // Example: Margin null with Dense true gives Dense; Margin null with Dense false gives
        // None; a set Margin always wins.
        builder.AddComponentParameter(11, "Margin", Margin ?? (Dense ? MudBlazor.Margin.Dense : MudBlazor.Margin.None));
        builder.AddComponentParameter(12, "Required", Required);
        builder.AddComponentParameter(13, "RequiredError", RequiredError);
        builder.AddComponentParameter(14, "Disabled", Disabled);
        // Caps the dropdown at 50 items whatever the service returns.
        builder.AddComponentParameter(15, "MaxItems", (int?)50);
        builder.AddComponentParameter(16, "MinCharacters", 1);
        // Waits 300 ms after the last keystroke before calling SearchCategories, which reduces
        // service calls while typing.
        builder.AddComponentParameter(17, "DebounceInterval", 300);
        builder.AddComponentParameter(18, "ResetValueOnEmptyText", true);
        builder.AddComponentParameter(19, "CoerceText", true);
        builder.AddComponentParameter(20, "CoerceValue", true);
        builder.AddComponentParameter(21, "Adornment", Adornment.End);
        builder.AddComponentParameter(22, "AdornmentIcon", Icons.Material.Filled.Search);
        builder.AddComponentParameter(23, "Style", Style);
        builder.AddComponentParameter(24, "Class", Class);
        builder.AddComponentParameter(25, "Clearable", Clearable);
        // The selected item is rendered as its Name inside a MudText.
        builder.AddAttribute(26, "ItemSelectedTemplate", (RenderFragment<LookupItemDTO>)(context => selectedBuilder =>
        {
            selectedBuilder.OpenComponent<MudText>(27);
            selectedBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(29, context.Name)));
            selectedBuilder.CloseComponent();
        }));
        // Keeps the inner autocomplete so OnValueChanged can clear it and the load paths can
        // revalidate it.
        builder.AddComponentReferenceCapture(30, value => _autocomplete = (MudAutocomplete<LookupItemDTO>)value);
        builder.CloseComponent();

        builder.CloseElement();

        // Checked on every render, so the button appears or disappears as AllowCreate or
        // permissions change.
        if (_canCreate)
        {
            builder.OpenComponent<MudIconButton>(31);
            builder.AddComponentParameter(32, "Icon", Icons.Material.Filled.Add);
            builder.AddComponentParameter(33, "Size", Size.Small);
            builder.AddComponentParameter(34, "Color", Color.Primary);
            // Opening the dialog and handling its result happen in OpenCreateDialogAsync, which
            // selects a created category through OnValueChanged.
            builder.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateDialogAsync));
            builder.AddComponentParameter(36, "Title", "Crear Nueva Categoría");
            builder.AddComponentParameter(37, "Class", "mt-2");
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
