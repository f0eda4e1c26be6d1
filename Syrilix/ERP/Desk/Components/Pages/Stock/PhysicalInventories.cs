/*
 * Renders the physical-inventory list page: a server-paged MudDataGrid of inventory summaries with
 * warehouse and status filters held in two fields. Each filter handler writes its field and asks
 * the grid to reload, and the grid then calls ServerReload, which builds the search request from
 * those fields plus the grid's paging and sort state. Rows in Draft or InProgress get a button
 * that completes the inventory and reloads the grid. A Ctrl+N hotkey, registered after the first
 * render and removed on dispose, opens the same create dialog as the header button, and a
 * confirmed dialog reloads the grid. All markup is built by hand in BuildRenderTree and wrapped in
 * a PermissionGuard.
 */
using System.Linq.Expressions;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.PhysicalInventory;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Err = Syrilix.Shared.Messages.Err;

namespace Syrilix.ERP.Desk.Components.Pages.Stock;

[Route("/physical-inventories")]
public class PhysicalInventories : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Set by the component reference capture in BuildRenderTree, so it stays null until the first
    /// render. Every handler that calls ReloadServerData is reached from rendered UI, or from the
    /// hotkey registered after first render, so the reference is set by then.
    /// </summary>
    private MudDataGrid<InventorySummaryDto> _dataGrid = null!;
    /// <summary>
    /// Null means no warehouse filter. It is copied as is into the request's WarehouseId and also
    /// passed to the create dialog as its preset warehouse.
    /// </summary>
    private Guid? _selectedWarehouseId;
    /// <summary>
    /// Status code filter chosen in the toolbar select. Null means no filter, and ServerReload
    /// sends it as an empty string.
    /// </summary>
    private string? _status;

    [Inject]
    private IPhysicalInventoryService InventoryService { get; set; } = null!;

    [Inject]
    private IWarehouseService WarehouseService { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    protected IHotkeyService HotkeyService { get; set; } = null!;

    /// <summary>
    /// Loads permissions through the injected permission service each time this component
    /// initializes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await PermissionService.LoadPermissionsAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Registering only on the first render keeps the hotkey from being added again on every
        // re-render of the page.
        if (firstRender)
        {
            await HotkeyService.RegisterHotkeyAsync("n", "ctrl", () =>
            {
                return OpenCreateDialog();
            });
        }
    }

    /// <summary>
    /// Removes the same "n" plus "ctrl" pair registered in OnAfterRenderAsync, so the shortcut does
    /// not outlive the page.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await HotkeyService.UnregisterHotkeyAsync("n", "ctrl");
    }

    /// <summary>
    /// The field must be set before the reload, because the grid's reload calls ServerReload, which
    /// reads the field to build the request.
    /// </summary>
    private async Task OnWarehouseChanged(Guid? warehouseId)
    {
        _selectedWarehouseId = warehouseId;
        await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// Same pattern as the warehouse filter: store the value first, then reload so ServerReload
    /// sees it.
    /// </summary>
    private async Task OnStatusChanged(string? status)
    {
        _status = status;
        await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// Resets both filters and reloads once, instead of running two reloads through the separate
    /// handlers.
    /// </summary>
    private async Task OnClearFiltersAsync()
    {
        _selectedWarehouseId = null;
        _status = null;
        await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// Data callback the grid invokes for every page, sort or reload. It combines the filter fields
    /// with the grid state into a SearchInventoryRequest and turns the service response into
    /// GridData. A failed response and a thrown exception both show a snackbar and return an empty
    /// result, so the grid shows no rows rather than faulting.
    /// </summary>
    private async Task<GridData<InventorySummaryDto>> ServerReload(
        GridState<InventorySummaryDto> state,
        CancellationToken ct)
    {
        try
        {
            var req = new SearchInventoryRequest
            {
                WarehouseId = _selectedWarehouseId,
                StatusCode = _status ?? string.Empty
            };
            // Copies paging and sorting from the grid state into the request, with
            // "InventoryNumber desc" given as the default sort string.
            req.MapState(state, "InventoryNumber desc");

            var response = await InventoryService.SearchPhysicalInventoriesAsync(req);

            // Status true marks success. Otherwise the response's Error carries the message shown
            // to the user.
            if (response.Status)
            {
                return response.ToGridData();
            }

            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            // Empty GridData so the grid clears its rows after a failed search.
            return new GridData<InventorySummaryDto>();
        }
        catch (Exception e)
        {
            // Shows the shared network error text with the exception message as extra detail, then
            // returns an explicitly empty page.
            Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, e.Message);
            return new GridData<InventorySummaryDto> { TotalItems = 0, Items = Array.Empty<InventorySummaryDto>() };
        }
    }

    /// <summary>
    /// Maps a status code to a chip color by exact, case-sensitive string match. For example
    /// "Completed" gives Success and "Cancelled" gives Error, while "Draft" and any unknown code
    /// both fall back to Default.
    /// </summary>
    private Color GetStatusColor(string status) => status switch
    {
        "Draft" => Color.Default,
        "InProgress" => Color.Info,
        "Completed" => Color.Success,
        "Cancelled" => Color.Error,
        _ => Color.Default
    };

    /// <summary>
    /// Asks the service to complete one inventory. The success message says the stock adjustments
    /// were applied. Only on success is the grid reloaded, so the row's new status and its missing
    /// action button show up. On failure the grid stays as it was and only the error is shown.
    /// </summary>
    private async Task CompleteInventory(Guid inventoryId)
    {
        try
        {
            var response = await InventoryService.CompleteAsync(inventoryId);
            if (response.Status)
            {
                Snackbar.Add("Inventario completado correctamente. Los ajustes de stock han sido aplicados.", Severity.Success);
                await _dataGrid.ReloadServerData();
            }
            else
            {
                Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            }
        }
        catch (Exception e)
        {
            Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, e.Message);
        }
    }

    private async Task OpenCreateDialog()
    {
        var parameters = new DialogParameters();
        // The WarehouseId parameter is added only when a warehouse filter is set, so with no
        // filter the dialog receives no preset value.
        if (_selectedWarehouseId.HasValue)
        {
            parameters["WarehouseId"] = _selectedWarehouseId.Value;
        }

        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.ExtraExtraLarge,
            FullWidth = true
        };

        var dialog = await DialogService.ShowAsync<PhysicalInventoryFormDialog>("Nuevo Inventario Físico", parameters, options);
        var result = await dialog.Result;

        // Reloads only when the dialog returned a result that was not canceled, so closing or
        // canceling the dialog costs no server call.
        if (result != null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    /// <summary>
    /// Builds the page markup by hand. Each RenderFragment lambda writes into its own builder, and
    /// its sequence numbers are constants fixed per call site, which Blazor's diffing relies on.
    /// The outer PermissionGuard checks "ERP_INV_PHYSICAL_INV". The inner guard asks for Create
    /// access with ShowMessage false, so users without that access simply do not see the create
    /// button.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PermissionGuard>(0);
        builder.AddAttribute(1, "Permission", "ERP_INV_PHYSICAL_INV");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(3, "div");
            content.AddAttribute(4, "class", "inventory-container");

            content.OpenElement(5, "div");
            content.AddAttribute(6, "class", "inventory-header");

            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "header-info");
            content.OpenElement(9, "h1");
            content.AddAttribute(10, "class", "header-title d-flex align-center gap-2");
            content.OpenComponent<MudIcon>(11);
            // Icon markup passed to MudIcon as a literal string.
            content.AddAttribute(12, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M20,2H4C3,2,2,2.9,2,4v3.01C2,7.73,2.43,8.35,3,8.7V20c0,1.1,1.1,2,2,2h14c0.9,0,2-0.9,2-2V8.7c0.57-0.35,1-0.97,1-1.69V4 C22,2.9,21,2,20,2z M15,14H9v-2h6V14z M20,7H4V4h16V7z\"/></g>");
            content.AddAttribute(13, "Size", Size.Large);
            content.CloseComponent();
            content.AddContent(14, "Inventario Físico");
            content.CloseElement();
            content.AddMarkupContent(15, "<p class=\"header-subtitle\">Gestión y administración de Inventario Físico en el sistema.</p>");
            content.CloseElement();

            content.OpenElement(16, "div");
            content.AddAttribute(17, "class", "header-actions");
            content.OpenComponent<PermissionGuard>(18);
            content.AddAttribute(19, "Permission", "ERP_INV_PHYSICAL_INV");
            content.AddAttribute(20, "Access", PermissionAction.Create);
            content.AddAttribute(21, "ShowMessage", false);
            content.AddAttribute(22, "ChildContent", (RenderFragment)(guard =>
            {
                guard.OpenComponent<MudButton>(23);
                guard.AddAttribute(24, "Variant", Variant.Filled);
                guard.AddAttribute(25, "Color", Color.Primary);
                guard.AddAttribute(26, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                // Clicking the button runs the same OpenCreateDialog used by the Ctrl+N hotkey.
                guard.AddAttribute(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateDialog));
                guard.AddAttribute(28, "Size", Size.Medium);
                guard.AddAttribute(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, "Nuevo Inventario")));
                guard.CloseComponent();
            }));
            content.CloseComponent();
            // Help button pointing at the physical-inventory help topic.
            content.OpenComponent<ScreenHelpButton>(31);
            content.AddAttribute(32, "Topic", "inventario/inventarios_fisicos");
            content.AddAttribute(33, "Title", "Inventario Físico");
            content.CloseComponent();
            content.CloseElement();

            content.CloseElement();

            content.OpenElement(34, "div");
            content.AddAttribute(35, "class", "app-grid-wrapper shadow-lg");
            content.OpenComponent<MudDataGrid<InventorySummaryDto>>(36);
            // Wires ServerReload as the grid's data source, so paging, sorting and
            // ReloadServerData all go through it.
            content.AddAttribute(37, "ServerData", new Func<GridState<InventorySummaryDto>, CancellationToken, Task<GridData<InventorySummaryDto>>>(ServerReload));
            content.AddAttribute(38, "Filterable", false);
            // Multiple sort mode lets the grid state carry several sort definitions, which
            // MapState copies into the request.
            content.AddAttribute(39, "SortMode", SortMode.Multiple);
            content.AddAttribute(40, "Class", "app-premium-grid flex-grow-1");
            content.AddAttribute(41, "FixedHeader", true);
            content.AddAttribute(42, "Height", "100%");
            content.AddAttribute(43, "Hover", true);
            content.AddAttribute(44, "Striped", true);
            content.AddAttribute(45, "Dense", true);
            content.AddAttribute(46, "Outlined", false);
            content.AddAttribute(47, "Elevation", 0);
            content.AddAttribute(48, "ToolBarContent", (RenderFragment)BuildToolBar);
            content.AddAttribute(49, "Columns", (RenderFragment)BuildColumns);
            content.AddAttribute(50, "PagerContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudDataGridPager<InventorySummaryDto>>(51);
                pager.CloseComponent();
            }));
            // Stores the rendered grid instance in _dataGrid on each render so the handlers can
            // call ReloadServerData.
            content.AddComponentReferenceCapture(52, value => _dataGrid = (MudDataGrid<InventorySummaryDto>)value);
            content.CloseComponent();
            content.CloseElement();

            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the toolbar as a MudGrid of three items, each with xs 12, sm 6 and md 4. That gives
    /// one item per row on extra-small screens, two on small ones, and all three in a row from md
    /// up (4 + 4 + 4 = 12).
    /// </summary>
    private void BuildToolBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(2);
            grid.AddAttribute(3, "xs", 12);
            grid.AddAttribute(4, "sm", 6);
            grid.AddAttribute(5, "md", 4);
            grid.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<WarehouseAutocomplete>(7);
                // The current filter value goes in, and changes come back through
                // OnWarehouseChanged, which stores the value and reloads the grid.
                item.AddAttribute(8, "SelectedWarehouseId", _selectedWarehouseId);
                item.AddAttribute(9, "SelectedWarehouseIdChanged", EventCallback.Factory.Create<Guid?>(this, OnWarehouseChanged));
                item.AddAttribute(10, "Label", "Depósito");
                item.AddAttribute(11, "Variant", Variant.Outlined);
                item.AddAttribute(12, "Dense", true);
                item.AddAttribute(13, "Margin", (Margin?)Margin.Dense);
                item.AddAttribute(14, "Clearable", true);
                // Passes OnlyActive true to WarehouseAutocomplete.
                item.AddAttribute(15, "OnlyActive", true);
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(16);
            grid.AddAttribute(17, "xs", 12);
            grid.AddAttribute(18, "sm", 6);
            grid.AddAttribute(19, "md", 4);
            grid.AddAttribute(20, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudSelect<string>>(21);
                item.AddAttribute(22, "Label", "Estado");
                // The value is bound one way from _status. Selections and clears go through
                // OnStatusChanged, which stores the value as given, and ServerReload then sends a
                // null value as an empty string.
                item.AddAttribute(23, "Value", _status);
                item.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<string>(this, OnStatusChanged));
                item.AddAttribute(25, "Clearable", true);
                item.AddAttribute(26, "Variant", Variant.Outlined);
                item.AddAttribute(27, "Dense", true);
                item.AddAttribute(28, "Margin", Margin.Dense);
                item.AddAttribute(29, "AnchorOrigin", Origin.BottomCenter);
                item.AddAttribute(30, "ChildContent", (RenderFragment)(select =>
                {
                    // The item values are the same codes that GetStatusColor and the actions
                    // column compare against. Only the visible labels are translated text.
                    select.OpenComponent<MudSelectItem<string>>(31);
                    select.AddAttribute(32, "Value", "Draft");
                    select.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34, "Borrador")));
                    select.CloseComponent();

                    select.OpenComponent<MudSelectItem<string>>(35);
                    select.AddAttribute(36, "Value", "InProgress");
                    select.AddAttribute(37, "ChildContent", (RenderFragment)(text => text.AddContent(38, "En Progreso")));
                    select.CloseComponent();

                    select.OpenComponent<MudSelectItem<string>>(39);
                    select.AddAttribute(40, "Value", "Completed");
                    select.AddAttribute(41, "ChildContent", (RenderFragment)(text => text.AddContent(42, "Completado")));
                    select.CloseComponent();

                    select.OpenComponent<MudSelectItem<string>>(43);
                    select.AddAttribute(44, "Value", "Cancelled");
                    select.AddAttribute(45, "ChildContent", (RenderFragment)(text => text.AddContent(46, "Cancelado")));
                    select.CloseComponent();
                }));
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(47);
            grid.AddAttribute(48, "xs", 12);
            grid.AddAttribute(49, "sm", 6);
            grid.AddAttribute(50, "md", 4);
            grid.AddAttribute(51, "Class", "d-flex justify-end align-center");
            grid.AddAttribute(52, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudButton>(53);
                item.AddAttribute(54, "Variant", Variant.Text);
                item.AddAttribute(55, "Color", Color.Default);
                // Clears both filters through OnClearFiltersAsync with a single reload.
                item.AddAttribute(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFiltersAsync));
                item.AddAttribute(57, "ChildContent", (RenderFragment)(text => text.AddContent(58, "Limpiar Filtros")));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Defines five columns: number, warehouse, date, status and actions. The first three are
    /// property columns with sorting on and filtering off. The number column uses a bold text
    /// template instead of the default cell.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PropertyColumn<InventorySummaryDto, string>>(0);
        builder.AddAttribute(1, "Property", (Expression<Func<InventorySummaryDto, string>>)(x => x.InventoryNumber));
        builder.AddAttribute(2, "Title", "Número");
        builder.AddAttribute(3, "Sortable", true);
        builder.AddAttribute(4, "Filterable", false);
        builder.AddAttribute(5, "CellTemplate", (RenderFragment<CellContext<InventorySummaryDto>>)(context => cell =>
        {
            cell.OpenComponent<MudText>(6);
            cell.AddAttribute(7, "Typo", Typo.body2);
            cell.AddAttribute(8, "Class", "fw-bold");
            cell.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, context.Item.InventoryNumber)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<InventorySummaryDto, string>>(11);
        builder.AddAttribute(12, "Property", (Expression<Func<InventorySummaryDto, string>>)(x => x.WarehouseName));
        builder.AddAttribute(13, "Title", "Depósito");
        builder.AddAttribute(14, "Sortable", true);
        builder.AddAttribute(15, "Filterable", false);
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<InventorySummaryDto, DateTime>>(16);
        builder.AddAttribute(17, "Property", (Expression<Func<InventorySummaryDto, DateTime>>)(x => x.InventoryDate));
        builder.AddAttribute(18, "Title", "Fecha");
        // Dates are shown as day/month/year.
        builder.AddAttribute(19, "Format", "dd/MM/yyyy");
        builder.AddAttribute(20, "Sortable", true);
        builder.AddAttribute(21, "Filterable", false);
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<InventorySummaryDto>>(22);
        builder.AddAttribute(23, "Sortable", true);
        // Sorting for this template column is keyed on the raw StatusCode string.
        builder.AddAttribute(25, "SortBy", new Func<InventorySummaryDto, object>(x => x.StatusCode));
        builder.AddAttribute(26, "Title", "Estado");
        builder.AddAttribute(27, "CellTemplate", (RenderFragment<CellContext<InventorySummaryDto>>)(context => cell =>
        {
            cell.OpenComponent<MudChip<string>>(28);
            cell.AddAttribute(29, "Size", (Size?)Size.Small);
            // The chip color comes from GetStatusColor, while the chip text is the raw status code
            // rather than the translated select label.
            cell.AddAttribute(30, "Color", (Color?)GetStatusColor(context.Item.StatusCode));
            cell.AddAttribute(31, "Class", "syrilix-chip-text");
            cell.AddAttribute(32, "ChildContent", (RenderFragment)(text => text.AddContent(33, context.Item.StatusCode)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<InventorySummaryDto>>(34);
        builder.AddAttribute(35, "Title", "Acciones");
        builder.AddAttribute(36, "Sortable", false);
        builder.AddAttribute(37, "Filterable", false);
        builder.AddAttribute(38, "CellStyle", "text-align: center");
        builder.AddAttribute(39, "CellTemplate", (RenderFragment<CellContext<InventorySummaryDto>>)(context => cell =>
        {
            var statusCode = context.Item.StatusCode;
            // Only Draft and InProgress rows get the complete button. Rows with any other status
            // render an empty actions cell.
            if (statusCode == "Draft" || statusCode == "InProgress")
            {
                // Requires Edit access on the same permission key, and ShowMessage false hides the
                // button silently for users without that access.
                cell.OpenComponent<PermissionGuard>(40);
                cell.AddAttribute(41, "Permission", "ERP_INV_PHYSICAL_INV");
                cell.AddAttribute(42, "Access", PermissionAction.Edit);
                cell.AddAttribute(43, "ShowMessage", false);
                cell.AddAttribute(44, "ChildContent", (RenderFragment)(guard =>
                {
                    guard.OpenComponent<MudTooltip>(45);
                    guard.AddAttribute(46, "Text", "Completar");
                    guard.AddAttribute(47, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<MudIconButton>(48);
                        tooltip.AddAttribute(49, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>");
                        tooltip.AddAttribute(50, "Color", Color.Success);
                        tooltip.AddAttribute(51, "Size", Size.Small);
                        // The lambda captures this row's context.Item, so each button completes
                        // its own inventory's InventoryId.
                        tooltip.AddAttribute(52, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CompleteInventory(context.Item.InventoryId)));
                        tooltip.CloseComponent();
                    }));
                    guard.CloseComponent();
                }));
                cell.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
