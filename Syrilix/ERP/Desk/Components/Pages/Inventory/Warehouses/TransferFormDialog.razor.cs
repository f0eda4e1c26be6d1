/*
 * A MudBlazor dialog for creating or editing a warehouse transfer, with its UI built in code
 * through RenderTreeBuilder instead of Razor markup. On start it loads active products. When
 * TransferId is set, it also loads the stored transfer into the working request and into the
 * separate date and warehouse fields the inputs bind to. Items are added through a child product
 * dialog and carry a 1-based Seq that is renumbered on removal. Save validates, copies the bound
 * fields back into the request, calls create or update, and closes with Ok(true) on success. The
 * loading, error and saving flags decide which view renders and whether Save is enabled.
 */
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.WarehouseTransfer;
using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.Inventory.Warehouses;

public class TransferFormDialog : ComponentBase
{
	/// <summary>
	/// Two-way bound to the MudForm's IsValid and Errors; Save reads _form.IsValid directly after
	/// ValidateAsync rather than this copy.
	/// </summary>
	private bool _isValid = true;
	private string[] _errors = [];
	/// <summary>
	/// Assigned only by the reference capture in RenderDialogContent, which runs only when the form
	/// branch renders (not while loading or in the error view).
	/// </summary>
	private MudForm _form = null!;
	private bool _isSaving = false;
	private bool _isLoading = false;
	private bool _hasError = false;
	private string _errorMessage = string.Empty;

	/// <summary>
	/// Working request sent to the service; new transfers start dated now (UTC), status "Pending"
	/// and with no items, while LoadTransfer replaces the whole object on edit.
	/// </summary>
	private SaveTransferRequest _transfer = new()
	{
		TransferDate = DateTime.UtcNow,
		StatusCode = "Pending",
		Items = []
	};

	/// <summary>
	/// The date and warehouse inputs bind to these nullable fields, not to _transfer, so "nothing
	/// chosen" can be held as null; they are copied into _transfer only in Save after the checks
	/// pass.
	/// </summary>
	private DateTime? _transferDate = DateTime.UtcNow;
	private Guid? _fromWarehouseId;
	private Guid? _toWarehouseId;

	/// <summary>
	/// Used both as the choice list handed to the product dialog and to look up names and units
	/// when rendering rows; it stays empty if loading fails.
	/// </summary>
	private List<ProductItem> _products = [];

	/// <summary>
	/// Supplied by the hosting dialog; used only to close on success or cancel.
	/// </summary>
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
	[Parameter] public Guid? TransferId { get; set; }

	[Inject] private IWarehouseTransferService TransferService { get; set; } = null!;
	[Inject] private IWarehouseService WarehouseService { get; set; } = null!;
	[Inject] private IProductService ProductService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;
	[Inject] private IDialogService DialogService { get; set; } = null!;
	[Inject] private ILogger<TransferFormDialog> Logger { get; set; } = null!;

	/// <summary>
	/// Products load before the transfer, so the row name lookup already has data when the loaded
	/// items first render.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await LoadProducts();

		if (TransferId.HasValue)
		{
			await LoadTransfer();
		}
		else
		{
			// For a new transfer the request's ids are unset; Guid.Empty is turned into null so
			// both warehouse autocompletes start blank.
			_fromWarehouseId = _transfer.FromWarehouseId != Guid.Empty ? _transfer.FromWarehouseId : null;
			_toWarehouseId = _transfer.ToWarehouseId != Guid.Empty ? _transfer.ToWarehouseId : null;
		}
	}

	private async Task LoadProducts()
	{
		try
		{
			// Fetches one page of up to 5000 active products; a response with Status false or no
			// data leaves _products as it was, and only an exception shows a snackbar.
			var productsResponse = await ProductService.SearchProductsAsync(new SearchProductRequest { PageSize = 5000, Active = true });
			if (productsResponse is { Status: true, Data: not null })
			{
				_products = productsResponse.Data.Items.ToList();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar productos", ex.Message);
		}
	}

	private async Task LoadTransfer()
	{
		// Clears any earlier error and re-renders at once so the spinner replaces the error view,
		// which matters when this is re-run from the retry button.
		_isLoading = true;
		_hasError = false;
		StateHasChanged();

		try
		{
			// Even on this early return the finally block still clears _isLoading and re-renders.
			if (!TransferId.HasValue) return;
			var response = await TransferService.GetByIdAsync(TransferId.Value);
			if (response is { Status: true, Data: not null })
			{
				// Replaces the request object itself, so the loaded items, status, number and
				// notes are what the form edits and later saves.
				_transfer = response.Data;
				_transferDate = _transfer.TransferDate;
				_fromWarehouseId = _transfer.FromWarehouseId;
				_toWarehouseId = _transfer.ToWarehouseId;
			}
			else
			{
				_hasError = true;
				// Falls back to a generic not-found text when the response carries no error
				// message.
				_errorMessage = response.Error?.ErrorMessage ?? "Transferencia no encontrada o no disponible.";
				Snackbar.Add(_errorMessage, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "Error loading transfer {TransferId}", TransferId);
			_hasError = true;
			_errorMessage = "Ocurrió un error de red o de sistema al cargar la transferencia.";
			Snackbar.Add(_errorMessage, Severity.Error);
		}
		finally
		{
			// Runs on success, failure and exception alike, so the spinner cannot remain after the
			// load ends.
			_isLoading = false;
			StateHasChanged();
		}
	}

	private async Task AddProduct()
	{
		// The child dialog receives the already-loaded product list as its Products parameter.
		var parameters = new DialogParameters
		{
			["Products"] = _products
		};

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Large,
			FullWidth = true
		};

		var dialog = await DialogService.ShowAsync<TransferProductDialog>("Agregar Producto", parameters, options);
		var result = await dialog.Result;

		// Only a non-cancelled result whose Data is a TransferItem is added; any other result is
		// ignored.
		if (result is { Canceled: false } && result.Data is TransferItem item)
		{
			OnProductSelected(item);
		}
	}

	private void OnProductSelected(TransferItem item)
	{
		// Items can be null on a transfer that came from the service, so the list is created on
		// first use.
		_transfer.Items ??= [];
		// Seq is set from the count before adding: with two items present, the new one gets Seq 3.
		item.Seq = _transfer.Items.Count + 1;
		_transfer.Items.Add(item);
		StateHasChanged();
	}

	private void RemoveProduct(TransferItem item)
	{
		// After removal every remaining item is renumbered by position, so removing Seq 2 from 1,
		// 2, 3 leaves 1 and 2 with no gap.
		_transfer.Items?.Remove(item);
		if (_transfer.Items != null)
		{
			for (int i = 0; i < _transfer.Items.Count; i++)
			{
				_transfer.Items[i].Seq = i + 1;
			}
		}
		StateHasChanged();
	}

	private async Task Save()
	{
		// Guards against a second submit while one is in flight, since both the Save button and
		// the hotkey handler call this method.
		if (_isSaving) return;
		// Form rules run first; the warehouse and item checks below are done here because those
		// values live outside the form's own validation.
		await _form.ValidateAsync();
		if (!_form.IsValid) return;

		if (!_fromWarehouseId.HasValue || !_toWarehouseId.HasValue)
		{
			Snackbar.Add("Debe seleccionar depósitos de origen y destino.", Severity.Warning);
			return;
		}

		// Both ids are non-null here, so this compares the chosen Guids; choosing the same
		// warehouse on both sides is rejected.
		if (_fromWarehouseId == _toWarehouseId)
		{
			Snackbar.Add("El depósito de origen y destino no pueden ser el mismo.", Severity.Error);
			return;
		}

		if (_transfer.Items == null || !_transfer.Items.Any())
		{
			Snackbar.Add("Debe agregar al menos un producto a la transferencia.", Severity.Error);
			return;
		}

		// Fields are written into _transfer only after every check passes; a cleared date picker
		// falls back to the current UTC time.
		_isSaving = true;
		_transfer.FromWarehouseId = _fromWarehouseId.Value;
		_transfer.ToWarehouseId = _toWarehouseId.Value;
		_transfer.TransferDate = _transferDate ?? DateTime.UtcNow;

		// Re-renders so the Save button switches to its spinner and becomes disabled before the
		// service call.
		StateHasChanged();

		try
		{
			if (TransferId.HasValue)
			{
				// On edit the request's id is set from the parameter, and the same id goes to
				// UpdateAsync.
				_transfer.TransferId = TransferId.Value;
			}

			var response = TransferId.HasValue
				? await TransferService.UpdateAsync(TransferId.Value, _transfer)
				: await TransferService.CreateAsync(_transfer);

			if (response.Status)
			{
				Snackbar.Add(TransferId.HasValue ? "Transferencia actualizada correctamente" : "Transferencia creada correctamente", Severity.Success);
				// Closing with Ok(true) tells the caller that a save succeeded; on failure the
				// dialog stays open with the user's edits intact so they can retry.
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Ocurrió un error al guardar.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			// Exceptions such as network failures show an error snackbar instead of propagating
			// out of the event handler.
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Clears the in-flight guard whatever the outcome, so Save can be used again after a
			// failure.
			_isSaving = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Declared async returning Task so it fits the Func&lt;Task&gt; that HotkeyHandler expects and
	/// the click callback.
	/// </summary>
	private async Task Cancel()
	{
		MudDialog.Cancel();
		await Task.CompletedTask;
	}

	/// <summary>
	/// The dialog shell takes two fragments; sequence numbers restart at 0 in each fragment and
	/// must stay constant literals for Blazor's diffing.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDialog>(0);
		builder.AddAttribute(1, "DialogContent", (RenderFragment)RenderDialogContent);
		builder.AddAttribute(2, "DialogActions", (RenderFragment)RenderDialogActions);
		builder.CloseComponent();
	}

	private void RenderDialogContent(RenderTreeBuilder builder)
	{
		// The hotkey handler is emitted before the loading and error branches, so it exists in
		// every state of the dialog.
		builder.OpenComponent<HotkeyHandler>(0);
		builder.AddComponentParameter(1, "OnSave", new Func<Task>(Save));
		builder.AddComponentParameter(2, "OnCancel", new Func<Task>(Cancel));
		builder.CloseComponent();

		// The loading view returns early, so neither the form nor the error alert is built while
		// data is loading.
		if (_isLoading)
		{
			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", "d-flex justify-center align-center stretch-content py-8");
			builder.OpenComponent<MudProgressCircular>(5);
			builder.AddComponentParameter(6, "Color", Color.Primary);
			builder.AddComponentParameter(7, "Indeterminate", true);
			builder.AddComponentParameter(8, "Size", Size.Large);
			builder.CloseComponent();
			builder.OpenComponent<MudText>(9);
			builder.AddComponentParameter(10, "Typo", Typo.body1);
			builder.AddComponentParameter(11, "Class", "ms-4");
			builder.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Cargando datos...")));
			builder.CloseComponent();
			builder.CloseElement();
			return;
		}

		// The error view replaces the form entirely; its retry button re-runs LoadTransfer.
		if (_hasError)
		{
			builder.OpenComponent<MudAlert>(13);
			builder.AddComponentParameter(14, "Severity", Severity.Error);
			builder.AddComponentParameter(15, "Variant", Variant.Filled);
			builder.AddComponentParameter(16, "Class", "my-4");
			builder.AddAttribute(17, "ChildContent", (RenderFragment)RenderErrorAlert);
			builder.CloseComponent();
			return;
		}

		builder.OpenComponent<MudForm>(18);
		builder.AddComponentParameter(19, "IsValid", _isValid);
		builder.AddComponentParameter(20, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _isValid = value));
		builder.AddComponentParameter(21, "Errors", _errors);
		builder.AddComponentParameter(22, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
		builder.AddAttribute(23, "ChildContent", (RenderFragment)RenderFormContent);
		// This capture is what gives Save its form reference for ValidateAsync and IsValid.
		builder.AddComponentReferenceCapture(24, value => _form = (MudForm)value);
		builder.CloseComponent();
	}

	private void RenderErrorAlert(RenderTreeBuilder builder)
	{
		builder.AddContent(0, _errorMessage);
		builder.OpenComponent<MudButton>(1);
		builder.AddComponentParameter(2, "Variant", Variant.Text);
		builder.AddComponentParameter(3, "Color", Color.Inherit);
		// Retry calls LoadTransfer again, which resets _hasError and shows the spinner while it
		// loads.
		builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadTransfer));
		builder.AddComponentParameter(5, "Class", "ms-4");
		builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Reintentar")));
		builder.CloseComponent();
	}

	private void RenderFormContent(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudGrid>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderFormFields);
		builder.CloseComponent();

		builder.OpenComponent<MudDivider>(2);
		builder.AddComponentParameter(3, "Class", "my-4");
		builder.CloseComponent();

		builder.OpenComponent<MudText>(4);
		builder.AddComponentParameter(5, "Typo", Typo.h6);
		builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Productos a Transferir")));
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(7);
		builder.AddComponentParameter(8, "Variant", Variant.Outlined);
		builder.AddComponentParameter(9, "Color", Color.Primary);
		builder.AddComponentParameter(10, "StartIcon", Icons.Material.Filled.Add);
		builder.AddComponentParameter(11, "Class", "mt-2");
		builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddProduct));
		builder.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Agregar Producto")));
		builder.CloseComponent();

		// The table is omitted while there are no items, leaving only the heading and the add
		// button.
		if (_transfer.Items != null && _transfer.Items.Any())
		{
			builder.OpenComponent<MudTable<TransferItem>>(14);
			builder.AddComponentParameter(15, "Items", _transfer.Items);
			builder.AddComponentParameter(16, "Hover", true);
			builder.AddComponentParameter(17, "Dense", true);
			builder.AddComponentParameter(18, "Class", "mt-4");
			builder.AddAttribute(19, "HeaderContent", (RenderFragment)RenderTableHeader);
			// Each row's fragment closes over its own item and passes it to RenderTableRow.
			builder.AddAttribute(20, "RowTemplate", (RenderFragment<TransferItem>)(item => row => RenderTableRow(row, item)));
			builder.CloseComponent();
		}
	}

	/// <summary>
	/// Each MudItem's child fragment has its own sequence space, so the inner numbering restarts at
	/// 0.
	/// </summary>
	private void RenderFormFields(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(0);
		builder.AddComponentParameter(1, "xs", 12);
		builder.AddComponentParameter(2, "md", 6);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<WarehouseAutocomplete>(0);
			item.AddComponentParameter(1, "SelectedWarehouseId", _fromWarehouseId);
			// Callbacks are created against this component, so a selection both sets the field and
			// re-renders the dialog.
			item.AddComponentParameter(2, "SelectedWarehouseIdChanged", EventCallback.Factory.Create<Guid?>(this, (Guid? id) => _fromWarehouseId = id));
			item.AddComponentParameter(3, "Label", "Depósito Origen");
			item.AddComponentParameter(4, "Variant", Variant.Outlined);
			item.AddComponentParameter(5, "Clearable", true);
			item.AddComponentParameter(6, "OnlyActive", true);
			item.AddComponentParameter(7, "Margin", (Margin?)Margin.Dense);
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(4);
		builder.AddComponentParameter(5, "xs", 12);
		builder.AddComponentParameter(6, "md", 6);
		builder.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<WarehouseAutocomplete>(0);
			item.AddComponentParameter(1, "SelectedWarehouseId", _toWarehouseId);
			item.AddComponentParameter(2, "SelectedWarehouseIdChanged", EventCallback.Factory.Create<Guid?>(this, (Guid? id) => _toWarehouseId = id));
			item.AddComponentParameter(3, "Label", "Depósito Destino");
			item.AddComponentParameter(4, "Variant", Variant.Outlined);
			item.AddComponentParameter(5, "Clearable", true);
			item.AddComponentParameter(6, "OnlyActive", true);
			item.AddComponentParameter(7, "Margin", (Margin?)Margin.Dense);
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(8);
		builder.AddComponentParameter(9, "xs", 12);
		builder.AddComponentParameter(10, "md", 6);
		builder.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudDatePicker>(0);
			item.AddComponentParameter(1, "Label", "Fecha Transferencia");
			item.AddComponentParameter(2, "Variant", Variant.Outlined);
			item.AddComponentParameter(3, "Required", true);
			item.AddComponentParameter(4, "Class", "mt-4");
			item.AddComponentParameter(5, "Margin", Margin.Dense);
			item.AddComponentParameter(6, "Date", _transferDate);
			item.AddComponentParameter(7, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => _transferDate = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(12);
		builder.AddComponentParameter(13, "xs", 12);
		builder.AddComponentParameter(14, "md", 6);
		builder.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudTextField<string>>(0);
			item.AddComponentParameter(1, "Label", "Número Transferencia");
			item.AddComponentParameter(2, "Variant", Variant.Outlined);
			item.AddComponentParameter(3, "Class", "mt-4");
			item.AddComponentParameter(4, "Margin", Margin.Dense);
			// Number and notes write straight into _transfer, unlike the warehouses and date,
			// which are copied over only in Save.
			item.AddComponentParameter(5, "Value", _transfer.TransferNumber);
			item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _transfer.TransferNumber = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(16);
		builder.AddComponentParameter(17, "xs", 12);
		builder.AddAttribute(18, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudTextField<string>>(0);
			item.AddComponentParameter(1, "Label", "Notas");
			item.AddComponentParameter(2, "Variant", Variant.Outlined);
			item.AddComponentParameter(3, "Lines", 3);
			item.AddComponentParameter(4, "Class", "mt-4");
			item.AddComponentParameter(5, "Margin", Margin.Dense);
			item.AddComponentParameter(6, "Value", _transfer.Notes);
			item.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _transfer.Notes = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private static void RenderTableHeader(RenderTreeBuilder builder)
	{
		AddHeaderCell(builder, 0, "Producto");
		AddHeaderCell(builder, 1, "Cantidad");
		AddHeaderCell(builder, 2, "Lote");
		AddHeaderCell(builder, 3, "Acciones");
	}

	/// <summary>
	/// A region per header cell gives each call its own sequence space, so the repeated inner 0 and
	/// 1 do not clash across the four calls.
	/// </summary>
	private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string title)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudTh>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, title)));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	private void RenderTableRow(RenderTreeBuilder builder, TransferItem item)
	{
		// Linear search per row; if the product is not in the loaded list the cell shows "ID: "
		// plus the Guid and a null unit name is passed to the quantity formatter.
		var product = _products.FirstOrDefault(p => p.ProductId == item.ProductId);

		builder.OpenComponent<MudTd>(0);
		builder.AddComponentParameter(1, "DataLabel", "Producto");
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, product?.Name ?? $"ID: {item.ProductId}")));
		builder.CloseComponent();

		builder.OpenComponent<MudTd>(3);
		builder.AddComponentParameter(4, "DataLabel", "Cantidad");
		builder.AddAttribute(5, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, UnitHelper.FormatQuantity(item.Quantity, product?.UnitName))));
		builder.CloseComponent();

		builder.OpenComponent<MudTd>(6);
		builder.AddComponentParameter(7, "DataLabel", "Lote");
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, item.Lot)));
		builder.CloseComponent();

		builder.OpenComponent<MudTd>(9);
		builder.AddComponentParameter(10, "DataLabel", "Acciones");
		builder.AddAttribute(11, "ChildContent", (RenderFragment)(cell =>
		{
			cell.OpenComponent<MudIconButton>(0);
			cell.AddComponentParameter(1, "Icon", Icons.Material.Filled.Delete);
			cell.AddComponentParameter(2, "Color", Color.Error);
			cell.AddComponentParameter(3, "Size", Size.Small);
			// The lambda captures this row's item, so the delete button removes that exact entry
			// and triggers renumbering.
			cell.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveProduct(item)));
			cell.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void RenderDialogActions(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(0);
		builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Cancelar")));
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(3);
		builder.AddComponentParameter(4, "Color", Color.Primary);
		builder.AddComponentParameter(5, "Variant", Variant.Filled);
		builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
		// Disabled while loading, in the error view, while saving, or with no items; Save still
		// repeats its own checks because the hotkey path does not go through this button.
		builder.AddComponentParameter(7, "Disabled", _isLoading || _hasError || _isSaving || _transfer.Items == null || !_transfer.Items.Any());
		builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderSaveButtonContent);
		builder.CloseComponent();
	}

	private void RenderSaveButtonContent(RenderTreeBuilder builder)
	{
		// While saving, the button shows a small spinner with "Guardando..." instead of its normal
		// label.
		if (_isSaving)
		{
			builder.OpenComponent<MudProgressCircular>(0);
			builder.AddComponentParameter(1, "Class", "ms-n1");
			builder.AddComponentParameter(2, "Size", Size.Small);
			builder.AddComponentParameter(3, "Indeterminate", true);
			builder.CloseComponent();
			builder.OpenComponent<MudText>(4);
			builder.AddComponentParameter(5, "Class", "ms-2");
			builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Guardando...")));
			builder.CloseComponent();
			return;
		}

		builder.OpenComponent<MudText>(7);
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Guardar")));
		builder.CloseComponent();
	}
}
