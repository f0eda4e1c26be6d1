/*
 * Builds the city administration page in C# render-tree code: a permission guard wraps a header
 * with export and create buttons and a server-paged MudDataGrid of cities. The grid pulls each
 * page through ServerReload, which turns the grid state into a search request for the city client.
 * Create, edit and delete go through MudBlazor dialogs, and a confirmed change reloads the grid
 * through the reference captured while rendering. Export turns the grid's items into text rows and
 * sends the report service's PDF bytes to a JavaScript download function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.ERP.Client.Services;
using Syrilix.Admin.Models.Cities;
using CityItem = Syrilix.Tenant.Models.Admin.City.CityItem;
using Syrilix.Shared.Models;
using Syrilix.Shared.Messages;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Desk.Components.Shared;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.City;

[Route("/admin/cities")]
public class Cities : ComponentBase
{
	#region Injected Services
	[Inject] private IAdminCityClient CityService { get; set; } = default!;
	[Inject] private IReportService ReportService { get; set; } = default!;
	[Inject] private IPermissionService PermissionService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private IDialogService DialogService { get; set; } = default!;
	[Inject] private IJSRuntime JsRuntime { get; set; } = default!;
	#endregion

	/// <summary>
	/// Permission code shared by the page-level guard, every per-action guard and the explicit
	/// check in ExportToPdf, so changing it changes all of them together.
	/// </summary>
	private const string CityPermission = "SYS_CITY";

	/// <summary>
	/// Stays unset until RenderPage's reference capture runs after the grid is rendered; the dialog
	/// and export handlers call it, and they can only be reached from buttons rendered after that
	/// point.
	/// </summary>
	private MudDataGrid<CityItem> _dataGrid = default!;
	/// <summary>
	/// Readonly and initialized empty, so every search request carries an empty Name.
	/// </summary>
	private readonly string _searchString = string.Empty;

	/// <summary>
	/// Inicializa la página de ciudades.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		// Permissions are loaded before the first render so the guards and HasPermission see them;
		// a failure only shows a snackbar with the exception message, and the page still renders.
		try
		{
			await PermissionService.LoadPermissionsAsync();
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
		}
	}

	/// <summary>
	/// Método de carga diferida para ciudades utilizado por el MudDataGrid.
	/// </summary>
	private async Task<GridData<CityItem>> ServerReload(GridState<CityItem> state, System.Threading.CancellationToken ct)
	{
		// MudDataGrid calls this for each load (first display, paging, sorting and explicit
		// reloads), passing its current state and a cancellation token.
		var request = new SearchCityRequest
		{
			Name = _searchString,
		};

		// Paging and sorting come from the grid state; "Id desc" is the extra ordering argument
		// MapState receives along with it.
		request.MapState(state, "Id desc");

		// The grid's token is forwarded so a superseded load can be cancelled by the grid.
		var response = await CityService.SearchCitiesAsync(request, null, ct);

		// On success the response is converted to the grid's item list and total count.
		if (response.Status)
		{
			return response.ToGridData();
		}

		// On failure the error is shown and a new, empty GridData is returned, so the grid
		// displays no rows instead of throwing.
		Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
		return new GridData<CityItem>();
	}

	/// <summary>
	/// Abre el diálogo para crear una nueva ciudad.
	/// </summary>
	private async Task OpenCreateDialog()
	{
		// Create and edit open the same dialog type; create passes null under "CityId" while edit
		// passes the row's id under the same key.
		var parameters = new DialogParameters { ["CityId"] = null };
		var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true };
		var dialog = await DialogService.ShowAsync<CityFormDialog>("Nueva Ciudad", parameters, options);
		var result = await dialog.Result;

		// A null result or a cancelled dialog leaves the grid untouched; only a completed dialog
		// triggers a reload.
		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	/// <summary>
	/// Abre el diálogo para editar una ciudad existente.
	/// </summary>
	private async Task OpenEditDialog(Guid cityId)
	{
		var parameters = new DialogParameters { ["CityId"] = cityId };
		var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true };
		var dialog = await DialogService.ShowAsync<CityFormDialog>("Editar Ciudad", parameters, options);
		var result = await dialog.Result;

		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	/// <summary>
	/// Abre el diálogo de confirmación para eliminar una ciudad.
	/// </summary>
	private async Task OpenDeleteDialog(Guid cityId)
	{
		// ConfirmDialog receives the message, button label and color through these named
		// parameters, so the keys must match its parameter names.
		var parameters = new DialogParameters
		{
			["ContentText"] = "¿Está seguro de que desea eliminar esta ciudad?",
			["ButtonText"] = "Eliminar",
			["Color"] = Color.Error
		};

		var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true };
		var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Eliminación", parameters, options);
		var result = await dialog.Result;

		// The delete call is made only after the user confirms; cancelling or closing the dialog
		// sends nothing to the server.
		if (result is not null && !result.Canceled)
		{
			// Use CancellationToken.None to ensure the deletion request completes
			// even if the dialog is closed or the view changes quickly.
			var response = await CityService.DeleteCityAsync(cityId, null, System.Threading.CancellationToken.None);

			// The grid is reloaded only when the server reports success; a failure shows the
			// server's message and keeps the current rows.
			if (response.Status)
			{
				Snackbar.Add("Ciudad eliminada correctamente", Severity.Success);
				await _dataGrid.ReloadServerData();
			}
			else
			{
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}
		}
	}

	/// <summary>
	/// Exporta el listado de ciudades a PDF.
	/// </summary>
	private async Task ExportToPdf()
	{
		// The PDF button is already wrapped in an Export guard, but the handler checks the
		// permission again before doing any work.
		if (!PermissionService.HasPermission(CityPermission, PermissionAction.Export))
		{
			Snackbar.Add("No tiene permisos para exportar ciudades.", Severity.Error);
			return;
		}

		// The items come from the grid itself, so the export uses the grid's data source; a null
		// or empty result shows a warning and stops before any PDF request.
		var items = await _dataGrid.AllServerItemsAsync();
		if (items is null || !items.Any())
		{
			Snackbar.Add(Err.Ui.NothingToExport, Severity.Warning, "ciudades");
			return;
		}

		try
		{
			Snackbar.Add(Err.Ui.GeneratingPdf, Severity.Info);

			// Each row lists the id, name and province in the same order as these three headers;
			// the report service receives both lists unchanged.
			var headers = new List<string> { "ID", "Nombre", "Provincia" };
			var rows = items.Select(c => new List<string>
			{
				c.CityId.ToString(),
				c.Name,
				c.StateName
			}).ToList();

			var pdfBytes = await ReportService.GenerateGenericListPdfAsync("cities", "LISTADO DE CIUDADES", "Listado_Ciudades", headers, rows);

			// A null or zero-length byte array counts as a failed generation and no download is
			// started.
			if (pdfBytes is not null && pdfBytes.Length > 0)
			{
				// The timestamp uses local time in year-month-day_hour-minute-second form, so
				// repeated exports get distinct file names down to the second.
				var fileName = $"Listado_Ciudades_{DateTime.Now:yyyyMMdd_HHmmss}.pdf";
				// Requires a fileDownload.downloadFile function on the page that takes the bytes,
				// the file name and the MIME type.
				await JsRuntime.InvokeVoidAsync("fileDownload.downloadFile", pdfBytes, fileName, "application/pdf");
				Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
			}
			else
			{
				Snackbar.Add(Err.Ui.PdfGenerateError, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ExportPdfError, Severity.Error, ex.Message);
		}
	}

	/// <summary>
	/// Construye la interfaz de la página de ciudades.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The whole page is the ChildContent of a PermissionGuard given only the city permission,
		// without an Access value.
		builder.OpenComponent<PermissionGuard>(0);
		builder.AddComponentParameter(1, "Permission", CityPermission);
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)RenderPage);
		builder.CloseComponent();
	}

	/// <summary>
	/// Construye la cabecera con sus acciones y la tabla de ciudades.
	/// </summary>
	private void RenderPage(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed literals in source order, as Blazor's diffing requires; each
		// nested RenderFragment starts its own numbering from 0.
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "inventory-container");

		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "inventory-header");

		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "header-info");
		builder.OpenElement(6, "h1");
		builder.AddAttribute(7, "class", "header-title d-flex align-center gap-2");
		builder.OpenComponent<MudIcon>(8);
		builder.AddComponentParameter(9, "Icon", Icons.Material.Filled.LocationCity);
		builder.AddComponentParameter(10, "Size", Size.Large);
		builder.CloseComponent();
		builder.AddContent(11, "Ciudades");
		builder.CloseElement();
		builder.AddMarkupContent(12, "<p class=\"header-subtitle\">Gestión y administración de ciudades y localidades en el sistema.</p>");
		builder.CloseElement();

		builder.OpenElement(13, "div");
		builder.AddAttribute(14, "class", "header-actions d-flex align-center gap-2");
		builder.OpenComponent<ScreenHelpButton>(15);
		builder.AddComponentParameter(16, "Topic", "configuracion/ciudades");
		builder.AddComponentParameter(17, "Title", "Ciudades y Localidades");
		builder.CloseComponent();
		builder.AddContent(18, Guard(PermissionAction.Export,
			Button(Variant.Outlined, Color.Error, Icons.Custom.FileFormats.FilePdf, ExportToPdf, "PDF")));
		builder.AddContent(19, Guard(PermissionAction.Create,
			Button(Variant.Filled, Color.Primary, Icons.Material.Filled.Add, OpenCreateDialog, "Nueva Ciudad")));
		builder.CloseElement();

		builder.CloseElement();

		builder.OpenElement(20, "div");
		builder.AddAttribute(21, "class", "app-grid-wrapper shadow-lg");
		builder.OpenComponent<MudDataGrid<CityItem>>(22);
		// The method group is wrapped in an explicit Func so the parameter has the exact delegate
		// type ServerData expects.
		builder.AddComponentParameter(23, "ServerData", new Func<GridState<CityItem>, System.Threading.CancellationToken, Task<GridData<CityItem>>>(ServerReload));
		builder.AddComponentParameter(24, "Filterable", false);
		builder.AddComponentParameter(25, "SortMode", SortMode.Multiple);
		builder.AddComponentParameter(26, "Class", "app-premium-grid flex-grow-1");
		builder.AddComponentParameter(27, "FixedHeader", true);
		builder.AddComponentParameter(28, "Height", "100%");
		builder.AddComponentParameter(29, "Hover", true);
		builder.AddComponentParameter(30, "Striped", true);
		builder.AddComponentParameter(31, "Dense", true);
		builder.AddComponentParameter(32, "Outlined", false);
		builder.AddComponentParameter(33, "Elevation", 0);
		builder.AddComponentParameter(34, "Columns", (RenderFragment)RenderColumns);
		builder.AddComponentParameter(35, "PagerContent", (RenderFragment)(pager =>
		{
			pager.OpenComponent<MudDataGridPager<CityItem>>(0);
			pager.CloseComponent();
		}));
		// Stores the grid instance so the dialog, delete and export handlers can reload it or read
		// its items.
		builder.AddComponentReferenceCapture(36, value => _dataGrid = (MudDataGrid<CityItem>)value);
		builder.CloseComponent();
		builder.CloseElement();

		builder.CloseElement();
	}

	/// <summary>
	/// Construye las columnas de la tabla de ciudades.
	/// </summary>
	private void RenderColumns(RenderTreeBuilder builder)
	{
		// The Name column starts sorted ascending; with SortMode.Multiple the user can add the
		// province column as a further sort.
		builder.OpenComponent<PropertyColumn<CityItem, string>>(0);
		builder.AddComponentParameter(1, "Property", (Expression<Func<CityItem, string>>)(x => x.Name));
		builder.AddComponentParameter(2, "Title", "Nombre");
		builder.AddComponentParameter(3, "Sortable", true);
		builder.AddComponentParameter(4, "Filterable", false);
		builder.AddComponentParameter(5, "InitialDirection", SortDirection.Ascending);
		// The cell template renders the name in bold body2 text instead of the column's default
		// display.
		builder.AddComponentParameter(6, "CellTemplate", (RenderFragment<CellContext<CityItem>>)(context => cell =>
		{
			cell.OpenComponent<MudText>(0);
			cell.AddComponentParameter(1, "Typo", Typo.body2);
			cell.AddComponentParameter(2, "Class", "fw-bold");
			cell.AddComponentParameter(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, context.Item.Name)));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<CityItem, string>>(7);
		builder.AddComponentParameter(8, "Property", (Expression<Func<CityItem, string>>)(x => x.StateName));
		builder.AddComponentParameter(9, "Title", "Provincia");
		builder.AddComponentParameter(10, "Sortable", true);
		builder.AddComponentParameter(11, "Filterable", false);
		builder.CloseComponent();

		builder.OpenComponent<TemplateColumn<CityItem>>(12);
		builder.AddComponentParameter(13, "Title", "Acciones");
		builder.AddComponentParameter(14, "Sortable", false);
		builder.AddComponentParameter(15, "Filterable", false);
		builder.AddComponentParameter(16, "CellStyle", "text-align: center");
		builder.AddComponentParameter(17, "CellTemplate", (RenderFragment<CellContext<CityItem>>)(context => cell =>
		{
			cell.OpenComponent<MudStack>(0);
			cell.AddComponentParameter(1, "Row", true);
			cell.AddComponentParameter(2, "Spacing", 0);
			cell.AddComponentParameter(3, "Justify", Justify.Center);
			cell.AddComponentParameter(4, "ChildContent", (RenderFragment)(stack =>
			{
				// Edit and delete are guarded separately, so a user may see either, both or
				// neither; each lambda captures the id of its own row.
				stack.AddContent(0, Guard(PermissionAction.Edit,
					IconButton("Editar", Icons.Material.Filled.Edit, Color.Primary, () => OpenEditDialog(context.Item.CityId))));
				stack.AddContent(1, Guard(PermissionAction.Delete,
					IconButton("Eliminar", Icons.Material.Filled.Delete, Color.Error, () => OpenDeleteDialog(context.Item.CityId))));
			}));
			cell.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Muestra el contenido solo si el usuario tiene el permiso indicado sobre ciudades.
	/// </summary>
	private RenderFragment Guard(PermissionAction access, RenderFragment childContent) => builder =>
	{
		builder.OpenComponent<PermissionGuard>(0);
		builder.AddComponentParameter(1, "Permission", CityPermission);
		builder.AddComponentParameter(2, "Access", access);
		builder.AddComponentParameter(3, "ShowMessage", false);
		builder.AddComponentParameter(4, "ChildContent", childContent);
		builder.CloseComponent();
	};

	/// <summary>
	/// Construye un botón de acción de la cabecera.
	/// </summary>
	private RenderFragment Button(Variant variant, Color color, string icon, Func<Task> onClick, string text) => builder =>
	{
		builder.OpenComponent<MudButton>(0);
		builder.AddComponentParameter(1, "Variant", variant);
		builder.AddComponentParameter(2, "Color", color);
		builder.AddComponentParameter(3, "StartIcon", icon);
		// The page is the EventCallback receiver, so ComponentBase re-renders it after the async
		// handler completes.
		builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
		builder.AddComponentParameter(5, "Size", Size.Small);
		builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
		builder.CloseComponent();
	};

	/// <summary>
	/// Construye un botón de icono con su descripción emergente.
	/// </summary>
	private RenderFragment IconButton(string tooltip, string icon, Color color, Func<Task> onClick) => builder =>
	{
		// The tooltip wraps the icon button so the text appears when hovering the icon; its click
		// callback also targets this page.
		builder.OpenComponent<MudTooltip>(0);
		builder.AddComponentParameter(1, "Text", tooltip);
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<MudIconButton>(0);
			content.AddComponentParameter(1, "Icon", icon);
			content.AddComponentParameter(2, "Color", color);
			content.AddComponentParameter(3, "Size", Size.Small);
			content.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
			content.CloseComponent();
		}));
		builder.CloseComponent();
	};
}
