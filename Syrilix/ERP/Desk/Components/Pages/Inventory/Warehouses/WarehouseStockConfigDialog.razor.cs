/*
 * Renders a MudBlazor dialog that loads one warehouse's per-product stock configuration, lets the
 * user edit each product's minimum and maximum stock in a paged, searchable table, and sends the
 * edited values back through IWarehouseStockService. OnInitializedAsync calls LoadConfig, which
 * fills _config. BuildRenderTree then shows a loading bar, the table, or an empty-state message
 * depending on _isLoading and _config. The numeric fields write straight into the loaded item
 * objects, so Save only has to copy _config.Items into a request. Save and Cancel are wired both
 * to the action buttons and to a HotkeyHandler.
 */
using Syrilix.ERP.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syrilix.Shared.Messages;
using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Models.Admin.WarehouseStock;
using Syrilix.ERP.Desk.Components.Shared;

namespace Syrilix.ERP.Desk.Components.Pages.Inventory.Warehouses;

/// <summary>
/// Diálogo para configurar el stock mínimo de cada producto en un depósito específico.
/// </summary>
public class WarehouseStockConfigDialog : ComponentBase
{
	/// <summary>
	/// Raw SVG path markup handed to the search field as its AdornmentIcon.
	/// </summary>
	private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

	/// <summary>
	/// Stays null until a load succeeds. Its Items are the same objects the row editors change, so
	/// unsaved edits exist only here.
	/// </summary>
	private GetWarehouseStockResponse? _config;
	/// <summary>
	/// Selects the loading branch in BuildRenderTree and is true only while LoadConfig runs.
	/// </summary>
	private bool _isLoading = false;
	/// <summary>
	/// Blocks Save from running again while a request is pending, for example when a hotkey and a
	/// click fire together. It also disables the save button.
	/// </summary>
	private bool _isSaving = false;
	/// <summary>
	/// Bound to the toolbar search field; empty or whitespace means no filtering.
	/// </summary>
	private string _searchString = string.Empty;

	/// <summary>Instancia del diálogo MudBlazor (provista en cascada).</summary>
	[CascadingParameter]
	private IMudDialogInstance? MudDialog { get; set; }

	/// <summary>ID del depósito a configurar.</summary>
	[Parameter]
	public Guid WarehouseId { get; set; }

	[Inject]
	private IWarehouseStockService WarehouseStockService { get; set; } = default!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = default!;

	/// <summary>
	/// Inicializa el diálogo asíncronamente.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await LoadConfig();
	}

	/// <summary>
	/// Carga la configuración actual de stocks en los productos para este depósito.
	/// </summary>
	private async Task LoadConfig()
	{
		_isLoading = true;
		// Requests a render so the loading bar shows while the service call is in flight.
		StateHasChanged();

		try
		{
			var response = await WarehouseStockService.GetConfigAsync(WarehouseId);
			// A load counts as successful only when a response exists, Status is true and Data is
			// non-null. Otherwise _config keeps its previous value (null on the first load) and an
			// error is shown.
			if (response is not null && response.Status && response.Data is not null)
			{
				_config = response.Data;
			}
			else
			{
				Snackbar.Add(response.Error!.ErrorMessage, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			// Service exceptions are reported through the snackbar with Err.Ui.ActionError, the
			// action name and the exception message, instead of escaping initialization.
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar configuración", ex.Message);
		}
		finally
		{
			// Runs on every path, so the loading bar clears after a failure too.
			_isLoading = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Guarda las configuraciones modificadas en el backend y cierra el diálogo.
	/// </summary>
	private async Task Save()
	{
		// Ignores repeat calls while a save is already in progress.
		if (_isSaving) return;
		// With nothing loaded or no items there is nothing to store, so the dialog is cancelled
		// instead of sending an empty request.
		if (_config is null || _config.Items is null || !_config.Items.Any())
		{
			MudDialog!.Cancel();
			return;
		}

		_isSaving = true;
		StateHasChanged();

		try
		{
			// Each item is projected to ProductId, MinimumStock and MaximumStock only; the
			// displayed Stock is not sent. Every loaded item is included, whether or not it was
			// edited or matches the search.
			var request = new SaveWarehouseStockRequest
			{
				WarehouseId = _config.WarehouseId,
				Items = _config.Items.Select(i => new WarehouseStockItemConfig
				{
					ProductId    = i.ProductId,
					MinimumStock = i.MinimumStock,
					MaximumStock = i.MaximumStock
				}).ToList()
			};

			// Uses the WarehouseId from the loaded configuration, not the component parameter.
			var response = await WarehouseStockService.SaveConfigAsync(_config.WarehouseId, request);
			if (response.Status)
			{
				Snackbar.Add("Configuración de stock guardada correctamente", Severity.Success);
				// The dialog closes only on success and returns Ok(true) to the caller. On failure
				// it stays open and keeps the user's edits.
				MudDialog!.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(response.Error!.ErrorMessage, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "guardar configuración", ex.Message);
		}
		finally
		{
			// Re-enables the save button and restores its label whether the request succeeded,
			// failed or threw.
			_isSaving = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Filtra localmente la lista de productos cargados por nombre.
	/// </summary>
	private IEnumerable<WarehouseStockItemModel> GetFilteredItems()
	{
		// Returns an empty sequence rather than null, so the table always gets a collection.
		if (_config?.Items is null) return Array.Empty<WarehouseStockItemModel>();
		
		if (string.IsNullOrWhiteSpace(_searchString))
			return _config.Items;

		// Case-insensitive substring match on ProductName. The Where is deferred, so it reads
		// _searchString when the table enumerates it during render.
		return _config.Items.Where(i => i.ProductName.Contains(_searchString, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// Cierra el diálogo local sin guardar cambios.
	/// </summary>
	private async Task Cancel()
	{
		// Returns a Task only so it fits HotkeyHandler's Func<Task> parameter and the
		// EventCallback factory.
		MudDialog!.Cancel();
		await Task.CompletedTask;
	}

	/// <summary>
	/// Construye la interfaz del diálogo.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The tree is built by hand. Blazor's diffing relies on each call site keeping a fixed
		// sequence number, so new elements need fresh unique numbers instead of renumbering
		// existing ones.
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
		{
			// Receives the same Save and Cancel delegates as the buttons, so keyboard shortcuts
			// pass through the same guards.
			content.OpenComponent<HotkeyHandler>(2);
			content.AddComponentParameter(3, "OnSave", (Func<Task>)Save);
			content.AddComponentParameter(4, "OnCancel", (Func<Task>)Cancel);
			content.CloseComponent();

			content.OpenComponent<MudText>(6);
			content.AddComponentParameter(7, "Typo", Typo.h5);
			content.AddAttribute(8, "ChildContent", (RenderFragment)(title =>
			{
				// The warehouse name is blank until the configuration has loaded.
				title.AddContent(9, "Stock Mínimo por Depósito - " + (_config?.WarehouseName ?? string.Empty));
			}));
			content.CloseComponent();

			// Exactly one of three branches renders: the loading indicator, the table when items
			// exist, or the empty-state text.
			if (_isLoading)
			{
				content.OpenComponent<MudProgressLinear>(10);
				content.AddComponentParameter(11, "Color", Color.Primary);
				content.AddComponentParameter(12, "Indeterminate", true);
				content.AddComponentParameter(13, "Class", "mt-4");
				content.CloseComponent();

				content.OpenComponent<MudText>(15);
				content.AddComponentParameter(16, "Class", "mt-2");
				content.AddAttribute(17, "ChildContent", (RenderFragment)(text =>
				{
					text.AddMarkupContent(18, "Cargando configuración...");
				}));
				content.CloseComponent();
			}
			else if (_config?.Items is not null && _config.Items.Any())
			{
				content.OpenComponent<MudTable<WarehouseStockItemModel>>(19);
				// Recomputed on every render, so the table re-filters after the search callback
				// changes _searchString.
				content.AddComponentParameter(20, "Items", GetFilteredItems());
				content.AddComponentParameter(21, "Hover", true);
				content.AddComponentParameter(22, "Dense", true);
				content.AddComponentParameter(23, "Class", "mt-4");
				content.AddComponentParameter(24, "RowsPerPage", 10);
				content.AddComponentParameter(25, "ToolBarContent", (RenderFragment)(toolbar =>
				{
					toolbar.OpenComponent<MudSpacer>(26);
					toolbar.CloseComponent();

					toolbar.OpenComponent<MudTextField<string>>(28);
					toolbar.AddComponentParameter(29, "Placeholder", "Buscar producto...");
					toolbar.AddComponentParameter(30, "Adornment", Adornment.Start);
					toolbar.AddComponentParameter(31, "AdornmentIcon", SearchIcon);
					toolbar.AddComponentParameter(32, "IconSize", Size.Medium);
					toolbar.AddComponentParameter(33, "Class", "mt-0");
					// Immediate updates the value on each keystroke rather than on blur, so
					// filtering follows typing.
					toolbar.AddComponentParameter(34, "Immediate", true);
					toolbar.AddComponentParameter(35, "Clearable", true);
					toolbar.AddComponentParameter(36, "Value", _searchString);
					// The callback is created with this as receiver, so the dialog re-renders
					// after _searchString changes.
					toolbar.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchString = value));
					toolbar.CloseComponent();
				}));
				content.AddComponentParameter(38, "HeaderContent", (RenderFragment)(header =>
				{
					header.OpenComponent<MudTh>(39);
					header.AddAttribute(40, "ChildContent", (RenderFragment)(th => th.AddContent(41, "Producto")));
					header.CloseComponent();

					header.OpenComponent<MudTh>(43);
					header.AddComponentParameter(44, "align", "Align.Right");
					header.AddAttribute(45, "ChildContent", (RenderFragment)(th => th.AddContent(46, "Stock Actual")));
					header.CloseComponent();

					header.OpenComponent<MudTh>(48);
					header.AddComponentParameter(49, "align", "Align.Right");
					header.AddAttribute(50, "ChildContent", (RenderFragment)(th => th.AddMarkupContent(51, "Stock Mínimo")));
					header.CloseComponent();

					header.OpenComponent<MudTh>(53);
					header.AddComponentParameter(54, "align", "Align.Right");
					header.AddAttribute(55, "ChildContent", (RenderFragment)(th => th.AddMarkupContent(56, "Stock Máximo")));
					header.CloseComponent();
				}));
				// Each row's context is the item instance held in _config.Items, so editors in the
				// row change the loaded configuration directly.
				content.AddComponentParameter(57, "RowTemplate", (RenderFragment<WarehouseStockItemModel>)(context => row =>
				{
					row.OpenComponent<MudTd>(58);
					row.AddComponentParameter(59, "DataLabel", "Producto");
					row.AddAttribute(60, "ChildContent", (RenderFragment)(td => td.AddContent(61, context.ProductName)));
					row.CloseComponent();

					row.OpenComponent<MudTd>(63);
					row.AddComponentParameter(64, "DataLabel", "Stock Actual");
					row.AddComponentParameter(65, "Style", "text-align: right");
					// Current stock is display-only and formatted through
					// UnitHelper.FormatQuantity.
					row.AddAttribute(66, "ChildContent", (RenderFragment)(td => td.AddContent(67, UnitHelper.FormatQuantity(context.Stock, null))));
					row.CloseComponent();

					row.OpenComponent<MudTd>(69);
					row.AddComponentParameter(70, "DataLabel", "Stock Mínimo");
					row.AddComponentParameter(71, "Style", "text-align: right");
					row.AddAttribute(72, "ChildContent", (RenderFragment)(td =>
					{
						td.OpenComponent<MudNumericField<decimal>>(73);
						// Min of 0 keeps the field from accepting negative values.
						td.AddComponentParameter(74, "Min", 0m);
						td.AddComponentParameter(75, "Variant", Variant.Outlined);
						td.AddComponentParameter(76, "dense", "true");
						td.AddComponentParameter(77, "Style", "max-width: 120px");
						td.AddComponentParameter(78, "Margin", Margin.Dense);
						td.AddComponentParameter(79, "Value", context.MinimumStock);
						// Writes into the item itself, so the value survives re-renders and is
						// picked up by Save.
						td.AddComponentParameter(80, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => context.MinimumStock = value));
						td.CloseComponent();
					}));
					row.CloseComponent();

					row.OpenComponent<MudTd>(82);
					row.AddComponentParameter(83, "DataLabel", "Stock Máximo");
					row.AddComponentParameter(84, "Style", "text-align: right");
					row.AddAttribute(85, "ChildContent", (RenderFragment)(td =>
					{
						td.OpenComponent<MudNumericField<decimal>>(86);
						td.AddComponentParameter(87, "Min", 0m);
						td.AddComponentParameter(88, "Variant", Variant.Outlined);
						td.AddComponentParameter(89, "dense", "true");
						td.AddComponentParameter(90, "Style", "max-width: 120px");
						td.AddComponentParameter(91, "Margin", Margin.Dense);
						td.AddComponentParameter(92, "Value", context.MaximumStock);
						// Same write-through pattern as the minimum field, targeting MaximumStock.
						td.AddComponentParameter(93, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => context.MaximumStock = value));
						td.CloseComponent();
					}));
					row.CloseComponent();
				}));
				content.AddComponentParameter(94, "PagerContent", (RenderFragment)(pager =>
				{
					pager.OpenComponent<MudTablePager>(95);
					// MudBlazor fills the placeholders. For example, page two of 35 rows at 10 per
					// page shows "11-20 de 35".
					pager.AddComponentParameter(96, "InfoFormat", "{first_item}-{last_item} de {all_items}");
					pager.AddComponentParameter(97, "RowsPerPageString", "Filas por página:");
					pager.CloseComponent();
				}));
				content.CloseComponent();
			}
			else
			{
				content.OpenComponent<MudText>(98);
				content.AddComponentParameter(99, "Class", "mt-4");
				content.AddAttribute(100, "ChildContent", (RenderFragment)(text =>
				{
					text.AddMarkupContent(101, "Este depósito aún no tiene stock asociado. Se crearán registros de stock al mover o inventariar productos.");
				}));
				content.CloseComponent();
			}
		}));
		builder.AddAttribute(102, "DialogActions", (RenderFragment)(actions =>
		{
			actions.OpenComponent<MudButton>(103);
			actions.AddComponentParameter(104, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			actions.AddAttribute(105, "ChildContent", (RenderFragment)(button => button.AddContent(106, "Cancelar")));
			actions.CloseComponent();

			actions.OpenComponent<MudButton>(108);
			actions.AddComponentParameter(109, "Color", Color.Primary);
			actions.AddComponentParameter(110, "Variant", Variant.Filled);
			actions.AddComponentParameter(111, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
			// Disabled while saving and when there are no items, matching Save's own early exits.
			actions.AddComponentParameter(112, "Disabled", _isSaving || _config?.Items is null || !_config.Items.Any());
			actions.AddAttribute(113, "ChildContent", (RenderFragment)(button =>
			{
				// While _isSaving is true, the label is replaced by a small spinner and progress
				// text.
				if (_isSaving)
				{
					button.OpenComponent<MudProgressCircular>(114);
					button.AddComponentParameter(115, "Class", "ms-n1");
					button.AddComponentParameter(116, "Size", Size.Small);
					button.AddComponentParameter(117, "Indeterminate", true);
					button.CloseComponent();

					button.OpenComponent<MudText>(119);
					button.AddComponentParameter(120, "Class", "ms-2");
					button.AddAttribute(121, "ChildContent", (RenderFragment)(text => text.AddContent(122, "Guardando...")));
					button.CloseComponent();
				}
				else
				{
					button.OpenComponent<MudText>(123);
					button.AddAttribute(124, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(125, "Guardar Configuración")));
					button.CloseComponent();
				}
			}));
			actions.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
