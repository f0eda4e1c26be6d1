/*
 * Lists document types in an admin page, rendered entirely in code, behind a PermissionGuard on
 * "SYS_DOCUMENT_TYPE". OnInitializedAsync loads permissions first. The MudDataGrid then pulls each
 * page through ServerReload, which turns the grid state into a SearchDocTypeRequest for
 * IAdminDocTypeClient. Row and header buttons open the create, edit and confirm-delete dialogs,
 * and a successful outcome reloads the grid. The PDF export takes every server item from the grid,
 * turns the items into string rows for IReportService and hands the bytes to a JavaScript
 * download. The handlers share the _dataGrid reference, which is only set once the grid has been
 * rendered.
 */
using System.Linq.Expressions;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.DocTypes;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.DocType;

/// <summary>
/// Routable component with no markup file: BuildRenderTree produces all of its UI, so the
/// hard-coded sequence numbers below stand in for what Razor would generate.
/// </summary>
[Route("/admin/doctypes")]
public class DocTypes : ComponentBase
{
	/// <summary>
	/// Each icon constant is raw SVG path markup, passed unchanged to MudBlazor Icon or StartIcon
	/// parameters, which place it inside an svg element.
	/// </summary>
	private const string HeaderIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 3h-4.18C14.4 1.84 13.3 1 12 1c-1.3 0-2.4.84-2.82 2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-7 0c.55 0 1 .45 1 1s-.45 1-1 1-1-.45-1-1 .45-1 1-1zm2 14H7v-2h7v2zm3-4H7v-2h10v2zm0-4H7V7h10v2z\"/>";
	private const string PdfIcon = "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.060 0-1.92-0.86-1.92-1.920v0-15.36c0-1.060 0.86-1.92 1.92-1.92v0zM10.176 11.424c-0.019 0.038-0.278 1.69-2.016 4.502 0 0-3.36 1.747-2.563 3.053 0.643 1.037 2.227-0.038 3.59-2.573 0 0 1.747-0.614 4.070-0.787 0 0 3.706 1.661 4.214-0.106 0.499-1.786-2.938-1.382-3.552-1.2 0 0-1.92-1.296-2.4-3.082 0 0 1.094-3.792-0.586-3.744s-1.046 3.005-0.758 3.936zM10.954 12.423c0.029 0.010 0.451 1.162 1.814 2.362 0 0-2.237 0.442-3.254 0.864 0 0 0.96-1.661 1.44-3.226zM14.726 15.034c0.557-0.154 2.237 0.144 2.17 0.461-0.058 0.317-2.17-0.461-2.17-0.461zM7.939 16.8c-0.509 1.19-1.382 1.92-1.603 1.92s0.672-1.536 1.603-1.92zM10.954 10.147c0-0.067-0.346-2.112 0-2.064 0.518 0.077 0 1.997 0 2.064z\"/>";
	private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
	private const string EditIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.410 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
	private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

	/// <summary>
	/// Readonly and initialized empty, so ServerReload sends the same Name value on every request;
	/// nothing on this page assigns it.
	/// </summary>
	private readonly string _searchString = string.Empty;
	/// <summary>
	/// Filled by the reference capture in BuildRenderTree and read by the dialog handlers and
	/// ExportToPdf; those handlers are reached only through buttons rendered in the same tree.
	/// </summary>
	private MudDataGrid<DocTypeItem> _dataGrid;

	[Inject]
	private IAdminDocTypeClient DocTypeService { get; set; }

	[Inject]
	private IReportService ReportService { get; set; }

	/// <summary>
	/// Loaded once in OnInitializedAsync; ExportToPdf checks it directly rather than relying only
	/// on the guard around the button.
	/// </summary>
	[Inject]
	private IPermissionService PermissionService { get; set; }

	[Inject]
	private ISnackbar Snackbar { get; set; }

	[Inject]
	private IDialogService DialogService { get; set; }

	/// <summary>
	/// Used only to call the page-level JavaScript function fileDownload.downloadFile, which must
	/// be present in the host page.
	/// </summary>
	[Inject]
	private IJSRuntime JsRuntime { get; set; }

	/// <summary>
	/// A failed permission load does not stop the page: the exception is turned into an error
	/// snackbar, and rendering goes on with whatever the service holds.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		try
		{
			await PermissionService.LoadPermissionsAsync();
		}
		catch (Exception ex)
		{
			// Err.Ui.ActionError is a message template; the action description and the exception
			// text are the extra arguments for it.
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "inicializar permisos", ex.Message);
		}
	}

	/// <summary>
	/// Sequence numbers must stay literal constants in source order so Blazor's diff can match
	/// frames between renders; never compute them or reorder them without renumbering.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The outer guard is given only the permission name and no Access value, and the whole
		// page is its ChildContent.
		builder.OpenComponent<PermissionGuard>(0);
		builder.AddComponentParameter(1, "Permission", "SYS_DOCUMENT_TYPE");
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(page =>
		{
			page.OpenElement(3, "div");
			page.AddAttribute(4, "class", "inventory-container");

			page.OpenElement(5, "div");
			page.AddAttribute(6, "class", "inventory-header");

			page.OpenElement(7, "div");
			page.AddAttribute(8, "class", "header-info");
			page.OpenElement(9, "h1");
			page.AddAttribute(10, "class", "header-title d-flex align-center gap-2");
			page.OpenComponent<MudIcon>(11);
			page.AddComponentParameter(12, "Icon", HeaderIcon);
			page.AddComponentParameter(13, "Size", Size.Large);
			page.CloseComponent();
			page.AddContent(14, "Tipos de Comprobante");
			page.CloseElement();
			page.AddMarkupContent(15, "<p class=\"header-subtitle\">Gestión y administración de los diferentes tipos de comprobantes y documentos del sistema.</p>");
			page.CloseElement();

			page.OpenElement(16, "div");
			page.AddAttribute(17, "class", "header-actions d-flex align-center gap-2");

			page.OpenComponent<ScreenHelpButton>(18);
			page.AddComponentParameter(19, "Topic", "configuracion/tipos_comprobante");
			page.AddComponentParameter(20, "Title", "Tipos de Comprobante");
			page.CloseComponent();

			// ShowMessage is false here and on the other inner guards, so each one is asked not to
			// show its message in place of the button.
			page.OpenComponent<PermissionGuard>(21);
			page.AddComponentParameter(22, "Permission", "SYS_DOCUMENT_TYPE");
			page.AddComponentParameter(23, "Access", PermissionAction.Export);
			page.AddComponentParameter(24, "ShowMessage", false);
			page.AddAttribute(25, "ChildContent", (RenderFragment)(guard =>
			{
				guard.OpenComponent<MudButton>(26);
				guard.AddComponentParameter(27, "Variant", Variant.Outlined);
				guard.AddComponentParameter(28, "Color", Color.Error);
				guard.AddComponentParameter(29, "StartIcon", PdfIcon);
				// Passing this as receiver makes the component re-render after the handler's task
				// completes; the MouseEventArgs is dropped by wrapping the parameterless
				// ExportToPdf.
				guard.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(ExportToPdf)));
				guard.AddComponentParameter(31, "Size", Size.Small);
				guard.AddAttribute(32, "ChildContent", (RenderFragment)(button => button.AddContent(33, "PDF")));
				guard.CloseComponent();
			}));
			page.CloseComponent();

			page.OpenComponent<PermissionGuard>(34);
			page.AddComponentParameter(35, "Permission", "SYS_DOCUMENT_TYPE");
			page.AddComponentParameter(36, "Access", PermissionAction.Create);
			page.AddComponentParameter(37, "ShowMessage", false);
			page.AddAttribute(38, "ChildContent", (RenderFragment)(guard =>
			{
				guard.OpenComponent<MudButton>(39);
				guard.AddComponentParameter(40, "Variant", Variant.Filled);
				guard.AddComponentParameter(41, "Color", Color.Primary);
				guard.AddComponentParameter(42, "StartIcon", AddIcon);
				guard.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OpenCreateDialog)));
				guard.AddComponentParameter(44, "Size", Size.Small);
				guard.AddAttribute(45, "ChildContent", (RenderFragment)(button => button.AddContent(46, "Nuevo Tipo")));
				guard.CloseComponent();
			}));
			page.CloseComponent();

			page.CloseElement();
			page.CloseElement();

			page.OpenElement(47, "div");
			page.AddAttribute(48, "class", "app-grid-wrapper shadow-lg");
			page.OpenComponent<MudDataGrid<DocTypeItem>>(49);
			// The grid calls this delegate with its paging and sort state whenever it needs data,
			// including after ReloadServerData.
			page.AddComponentParameter(50, "ServerData", (Func<GridState<DocTypeItem>, CancellationToken, Task<GridData<DocTypeItem>>>)ServerReload);
			page.AddComponentParameter(51, "Filterable", false);
			page.AddComponentParameter(52, "SortMode", SortMode.Multiple);
			page.AddComponentParameter(53, "Class", "app-premium-grid flex-grow-1");
			page.AddComponentParameter(54, "FixedHeader", true);
			page.AddComponentParameter(55, "Height", "100%");
			page.AddComponentParameter(56, "Hover", true);
			page.AddComponentParameter(57, "Striped", true);
			page.AddComponentParameter(58, "Dense", true);
			page.AddComponentParameter(59, "Outlined", false);
			page.AddComponentParameter(60, "Elevation", 0);
			// Columns comes from a separate method, whose RenderTreeBuilder numbering restarts at
			// 0 because it is its own fragment.
			page.AddAttribute(61, "Columns", (RenderFragment)BuildColumns);
			page.AddAttribute(62, "PagerContent", (RenderFragment)(pager =>
			{
				pager.OpenComponent<MudDataGridPager<DocTypeItem>>(63);
				pager.CloseComponent();
			}));
			// Captures the grid instance after it is built; the cast is needed because the capture
			// callback receives an object.
			page.AddComponentReferenceCapture(64, value => _dataGrid = (MudDataGrid<DocTypeItem>)value);
			page.CloseComponent();
			page.CloseElement();

			page.CloseElement();
		}));
		builder.CloseComponent();
	}

	private void BuildColumns(RenderTreeBuilder columns)
	{
		columns.OpenComponent<PropertyColumn<DocTypeItem, int>>(0);
		// An expression, not a plain delegate, is passed so the grid can read the property being
		// sorted; Sortable and Filterable are cast to bool? to match nullable column parameters.
		columns.AddComponentParameter(1, "Property", (Expression<Func<DocTypeItem, int>>)(x => x.DocTypeId));
		columns.AddComponentParameter(2, "Title", "ID");
		columns.AddComponentParameter(3, "Sortable", (bool?)true);
		columns.AddComponentParameter(4, "Filterable", (bool?)false);
		columns.CloseComponent();

		columns.OpenComponent<PropertyColumn<DocTypeItem, string>>(5);
		columns.AddComponentParameter(6, "Property", (Expression<Func<DocTypeItem, string>>)(x => x.Name));
		columns.AddComponentParameter(7, "Title", "Nombre");
		columns.AddComponentParameter(8, "Sortable", (bool?)true);
		columns.AddComponentParameter(9, "Filterable", (bool?)false);
		// Makes Name ascending the sort the grid starts with, so the first ServerReload already
		// carries a sort definition.
		columns.AddComponentParameter(10, "InitialDirection", SortDirection.Ascending);
		columns.AddComponentParameter(11, "CellTemplate", (RenderFragment<CellContext<DocTypeItem>>)(context => cell =>
		{
			cell.OpenComponent<MudText>(12);
			cell.AddComponentParameter(13, "Typo", Typo.body2);
			cell.AddComponentParameter(14, "Class", "fw-bold");
			// context.Item is the row being drawn, so each cell shows its own Name in bold body
			// text.
			cell.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, context.Item.Name)));
			cell.CloseComponent();
		}));
		columns.CloseComponent();

		columns.OpenComponent<PropertyColumn<DocTypeItem, bool>>(17);
		columns.AddComponentParameter(18, "Property", (Expression<Func<DocTypeItem, bool>>)(x => x.Active));
		columns.AddComponentParameter(19, "Title", "Estado");
		columns.AddComponentParameter(20, "Sortable", (bool?)true);
		columns.AddComponentParameter(21, "Filterable", (bool?)false);
		columns.AddComponentParameter(22, "CellTemplate", (RenderFragment<CellContext<DocTypeItem>>)(context => cell =>
		{
			cell.OpenComponent<MudChip<string>>(23);
			// An active row gets Color.Success and the text "Activo"; an inactive one gets
			// Color.Error and "Inactivo". The casts match the chip's nullable parameters.
			cell.AddComponentParameter(24, "Color", (Color?)(context.Item.Active ? Color.Success : Color.Error));
			cell.AddComponentParameter(25, "Size", (Size?)Size.Small);
			cell.AddAttribute(26, "ChildContent", (RenderFragment)(chip => chip.AddContent(27, context.Item.Active ? "Activo" : "Inactivo")));
			cell.CloseComponent();
		}));
		columns.CloseComponent();

		columns.OpenComponent<TemplateColumn<DocTypeItem>>(28);
		columns.AddComponentParameter(29, "Title", "Acciones");
		columns.AddComponentParameter(30, "Sortable", (bool?)false);
		columns.AddComponentParameter(31, "Filterable", (bool?)false);
		columns.AddComponentParameter(32, "CellStyle", "text-align: center");
		columns.AddComponentParameter(33, "CellTemplate", (RenderFragment<CellContext<DocTypeItem>>)(context => cell =>
		{
			cell.OpenComponent<MudStack>(34);
			cell.AddComponentParameter(35, "Row", true);
			cell.AddComponentParameter(36, "Spacing", 0);
			cell.AddComponentParameter(37, "Justify", (Justify?)Justify.Center);
			cell.AddAttribute(38, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<PermissionGuard>(39);
				stack.AddComponentParameter(40, "Permission", "SYS_DOCUMENT_TYPE");
				stack.AddComponentParameter(41, "Access", PermissionAction.Edit);
				stack.AddComponentParameter(42, "ShowMessage", false);
				stack.AddAttribute(43, "ChildContent", (RenderFragment)(guard =>
				{
					guard.OpenComponent<MudTooltip>(44);
					guard.AddComponentParameter(45, "Text", "Editar");
					guard.AddAttribute(46, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudIconButton>(47);
						tooltip.AddComponentParameter(48, "Icon", EditIcon);
						tooltip.AddComponentParameter(49, "Color", Color.Primary);
						tooltip.AddComponentParameter(50, "Size", Size.Small);
						// The lambda captures this row's id, so the edit button on the row with
						// DocTypeId 7 calls OpenEditDialog(7).
						tooltip.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OpenEditDialog(context.Item.DocTypeId))));
						tooltip.CloseComponent();
					}));
					guard.CloseComponent();
				}));
				stack.CloseComponent();

				stack.OpenComponent<PermissionGuard>(52);
				stack.AddComponentParameter(53, "Permission", "SYS_DOCUMENT_TYPE");
				stack.AddComponentParameter(54, "Access", PermissionAction.Delete);
				stack.AddComponentParameter(55, "ShowMessage", false);
				stack.AddAttribute(56, "ChildContent", (RenderFragment)(guard =>
				{
					guard.OpenComponent<MudTooltip>(57);
					guard.AddComponentParameter(58, "Text", "Eliminar");
					guard.AddAttribute(59, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudIconButton>(60);
						tooltip.AddComponentParameter(61, "Icon", DeleteIcon);
						tooltip.AddComponentParameter(62, "Color", Color.Error);
						tooltip.AddComponentParameter(63, "Size", Size.Small);
						// Same per-row capture as the edit button; the id is only used after the
						// user confirms.
						tooltip.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OpenDeleteDialog(context.Item.DocTypeId))));
						tooltip.CloseComponent();
					}));
					guard.CloseComponent();
				}));
				stack.CloseComponent();
			}));
			cell.CloseComponent();
		}));
		columns.CloseComponent();
	}

	// Server-side reload method for MudDataGrid
	private async Task<GridData<DocTypeItem>> ServerReload(GridState<DocTypeItem> state, CancellationToken ct)
	{
		// A new request is built on each call, so nothing from an earlier page load carries over.
		var request = new SearchDocTypeRequest
		{
			Name = _searchString
		};

		// MapState copies the grid's paging and sort state into the request; "Id desc" is passed
		// alongside it as the fallback sort text.
		request.MapState(state, "Id desc");

		// Forwarding the grid's token lets the grid cancel a load that a newer request has
		// replaced.
		var response = await DocTypeService.SearchDocTypesAsync(request, ct: ct);

		// On failure the error is shown and an empty GridData is returned, so the grid shows no
		// rows instead of receiving an exception.
		if (response.Status)
		{
			return response.ToGridData();
		}

		Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
		return new GridData<DocTypeItem>();
	}

	private async Task OpenCreateDialog()
	{
		// The create and edit paths share DocTypeFormDialog; the only difference is a null
		// DocTypeId here versus the row's id in OpenEditDialog.
		var parameters = new DialogParameters
		{
			["DocTypeId"] = null
		};
		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Large,
			FullWidth = true
		};

		var dialog = await DialogService.ShowAsync<DocTypeFormDialog>("Nuevo Tipo de Documento", parameters, options);
		// Waits until the dialog closes; a null or cancelled result leaves the grid as it is.
		var result = await dialog.Result;

		if (result is not null && !result.Canceled)
		{
			// Reloading goes back through ServerReload, so the grid keeps its current paging and
			// sort.
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenEditDialog(int docTypeId)
	{
		var parameters = new DialogParameters
		{
			["DocTypeId"] = docTypeId
		};
		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Large,
			FullWidth = true
		};

		var dialog = await DialogService.ShowAsync<DocTypeFormDialog>("Editar Tipo de Documento", parameters, options);
		var result = await dialog.Result;

		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenDeleteDialog(int docTypeId)
	{
		// ConfirmDialog gets the prompt, button text and color as named parameters;
		// DeleteDocTypeAsync runs only if it closes without cancelling.
		var parameters = new DialogParameters
		{
			["ContentText"] = "¿Está seguro de que desea eliminar este tipo de documento?",
			["ButtonText"] = "Eliminar",
			["Color"] = Color.Error
		};
		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Large,
			FullWidth = true
		};

		var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Eliminación", parameters, options);
		var result = await dialog.Result;

		if (result is not null && !result.Canceled)
		{
			var response = await DocTypeService.DeleteDocTypeAsync(docTypeId);
			if (response.Status)
			{
				// The grid is reloaded only after a successful delete; on failure the service's
				// error message is shown and the rows stay as they were.
				Snackbar.Add("Tipo de documento eliminado correctamente", Severity.Success);
				await _dataGrid.ReloadServerData();
			}
			else
			{
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}
		}
	}

	private async Task ExportToPdf()
	{
		// Checked again here even though the button sits inside an Export guard, so a call without
		// that permission stops before any data is fetched.
		if (!PermissionService.HasPermission("SYS_DOCUMENT_TYPE", PermissionAction.Export))
		{
			Snackbar.Add("No tiene permisos para exportar tipos de documento.", Severity.Error);
			return;
		}

		// Requests every item from the grid's server data source, not only the visible page; an
		// empty result ends with a warning and no PDF.
		var items = await _dataGrid.AllServerItemsAsync();
		if (!items.Any())
		{
			Snackbar.Add(Err.Ui.NothingToExport, Severity.Warning, "tipos de documento");
			return;
		}

		try
		{
			Snackbar.Add(Err.Ui.GeneratingPdf, Severity.Info);
			var docTypeTitle = "LISTADO DE TIPOS DE DOCUMENTO";
			// The file name carries a timestamp from DateTime.Now in the format yyyyMMdd_HHmmss,
			// so two exports in the same second get the same name.
			var fileName = $"Listado_Tipos_Documento_{DateTime.Now:yyyyMMdd_HHmmss}.pdf";

			var headers = new List<string> { "ID", "Nombre", "Activo" };
			// Each row follows the header order: the id as text, the name, and "Sí" or "No" for
			// Active.
			var rows = items.Select(x => new List<string>
			{
				x.DocTypeId.ToString(),
				x.Name,
				x.Active ? "Sí" : "No"
			}).ToList();

			var bytes = await ReportService.GenerateGenericListPdfAsync("doctypes", docTypeTitle, "Listado_Tipos_Documento", headers, rows);

			// A null or zero-length byte array counts as a failure and triggers no download.
			if (bytes != null && bytes.Length > 0)
			{
				// The bytes, the file name and the MIME type go to JavaScript, which must start
				// the browser download.
				await JsRuntime.InvokeVoidAsync("fileDownload.downloadFile", bytes, fileName, "application/pdf");
				Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
			}
			else
			{
				Snackbar.Add(Err.Ui.PdfGenerateError, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			// This catch covers report generation and the JavaScript download, but not the earlier
			// permission check or item fetch.
			Snackbar.Add(Err.Ui.ExportPdfError, Severity.Error, ex.Message);
		}
	}
}
