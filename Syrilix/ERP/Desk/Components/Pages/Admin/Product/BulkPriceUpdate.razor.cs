/*
 * Backs a page that lists finished products in a server-paged grid, lets the user select some and
 * sends one bulk price change for the selected product ids. Each filter handler stores its value,
 * clears the selection and reloads the grid, and LoadServerData clears the selection again before
 * building a search request from the shared filter fields. ApplyBulkUpdate validates the mode and
 * value, asks for confirmation, calls the product service and, on success, clears the selection,
 * resets the value and reloads. _isLoading is true only while that update call runs.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Product;


/// <summary>
/// Bulk price update page for the inventory management, allowing it to:
/// - Update cost and recalculate selling prices.
/// - Update selling price directly.
/// - Update profit margins.
/// </summary>
[Route("/admin/products/bulk-price-update")]
public partial class BulkPriceUpdate
{
	#region Properties

	/// <summary>
	/// Declared non-null with null!, so it must be set before ClearSelection or SearchProducts
	/// runs; both use it without a check.
	/// </summary>
	private MudDataGrid<ProductItem> _dataGrid = null!;
	/// <summary>
	/// Replaced rather than mutated by OnSelectedItemsChanged and ClearSelection; ApplyBulkUpdate
	/// reads its count and product ids.
	/// </summary>
	private HashSet<ProductItem> _selectedProducts = [];
	/// <summary>
	/// Updated only when a search succeeds, so a failed search leaves the previous total.
	/// </summary>
	private int _totalProductsCount = 0;

	private Guid? _selectedMarkId = null;
	private Guid? _selectedCategoryId = null;
	private Guid? _selectedProviderId = null;
	/// <summary>
	/// Defaults to true, and ClearFilters restores true rather than null.
	/// </summary>
	private bool? _status = true;

	/// <summary>
	/// The same text is sent as both Name and Term in the search request.
	/// </summary>
	private string? _searchString = null;
	private bool _includeBarcode = false;

	// Bulk update parameters
	private PriceUpdateMode _updateMode = PriceUpdateMode.CostPercentage;
	/// <summary>
	/// Reset to zero on every mode change and after a successful update.
	/// </summary>
	private decimal _updateValue = 0m;
	private RoundingMode _roundingMode = RoundingMode.None;
	/// <summary>
	/// Sent with the request and shown in the confirmation text, formatted with N0.
	/// </summary>
	private decimal _roundingStep = 100m;
	private bool _isLoading = false;

	[Inject] private IProductService ProductService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;
	[Inject] private IDialogService DialogService { get; set; } = null!;
	[Inject] private NavigationManager NavigationManager { get; set; } = null!;

	#endregion

	#region Grid Operations

	protected override Task OnInitializedAsync() => Task.CompletedTask;

	private async Task<GridData<ProductItem>> LoadServerData(GridState<ProductItem> state, CancellationToken ct)
	{
		try
		{
			// Clearing on every load keeps the selection from holding rows of a previous page or
			// filter.
			ClearSelection();
			
			var request = new SearchProductRequest
			{
				Name = _searchString,
				Term = _searchString,
				IncludeBarcode = _includeBarcode,
				MarkId = _selectedMarkId,
				CategoryId = _selectedCategoryId,
				ProviderId = _selectedProviderId,
				Active = _status,
				ProductTypeCodes = ["FinishedProduct"] // Limit to finished products
			};
			request.MapState(state, "ProductId desc");

			var response = await ProductService.SearchProductsAsync(request, ct);
			if (response.Status)
			{
				_totalProductsCount = response.Data.TotalCount;
				return response.ToGridData();
			}

			// A failed response falls through to the empty result below.
			Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}

		// Errors and exceptions both yield an empty GridData, so the grid shows no rows instead of
		// failing.
		return new GridData<ProductItem>();
	}

	private async Task SearchProducts() => await _dataGrid.ReloadServerData();

	private async Task OnProviderChanged(Guid? providerId)
	{
		_selectedProviderId = providerId;
		ClearSelection();
		await SearchProducts();
	}

	private async Task OnStatusChanged(bool? status)
	{
		_status = status;
		ClearSelection();
		await SearchProducts();
	}

	private async Task OnMarkChanged(Guid? markId)
	{
		_selectedMarkId = markId;
		ClearSelection();
		await SearchProducts();
	}

	private async Task OnCategoryChanged(Guid? categoryId)
	{
		_selectedCategoryId = categoryId;
		ClearSelection();
		await SearchProducts();
	}

	private async Task ClearFilters()
	{
		_selectedMarkId = null;
		_selectedCategoryId = null;
		_selectedProviderId = null;
		_status = true;
		_searchString = null;
		_includeBarcode = false;
		ClearSelection();
		await SearchProducts();
	}

	#endregion

	#region Bulk Update Logic

	private string GetValueLabel()
	{
		return _updateMode switch
		{
			PriceUpdateMode.CostPercentage => "Porcentaje de Incremento (%)",
			PriceUpdateMode.CostFixedAmount => "Monto de Incremento ($)",
			PriceUpdateMode.SalePercentage => "Porcentaje de Incremento (%)",
			PriceUpdateMode.SaleFixedAmount => "Monto de Incremento ($)",
			PriceUpdateMode.DesiredMargin => "Nuevo Margen de Ganancia (%)",
			_ => "Valor"
		};
	}

	/// <summary>
	/// Resetting the value stops a percentage from being carried into a fixed-amount mode, or the
	/// reverse.
	/// </summary>
	private void OnUpdateModeChanged(PriceUpdateMode mode)
	{
		_updateMode = mode;
		_updateValue = 0;
	}

	private void OnSelectedItemsChanged(HashSet<ProductItem> items)
	{
		_selectedProducts = items;
	}

	private void ClearSelection()
	{
		_selectedProducts = [];
		_dataGrid.SelectedItems = [];
		StateHasChanged();
	}

	private async Task ApplyBulkUpdate()
	{
		if (_selectedProducts.Count == 0)
		{
			Snackbar.Add("Debe seleccionar al menos un producto.", Severity.Warning);
			return;
		}

		// Accepts 0 up to anything below 100: 99.99 passes, 100 is rejected.
		if (_updateMode == PriceUpdateMode.DesiredMargin && (_updateValue < 0 || _updateValue >= 100))
		{
			Snackbar.Add("El margen de ganancia debe ser un porcentaje válido entre 0% y 99.99%.", Severity.Warning);
			return;
		}

		// Zero is rejected for the four increment modes but allowed for DesiredMargin, where a 0%
		// margin is a valid target.
		if (_updateValue == 0 && _updateMode != PriceUpdateMode.DesiredMargin)
		{
			Snackbar.Add("El valor de incremento no puede ser cero.", Severity.Warning);
			return;
		}

		var modeDescription = _updateMode switch
		{
			PriceUpdateMode.CostPercentage => $"¿Está seguro de que desea incrementar el costo un {_updateValue}% y recalcular el precio de venta para los {_selectedProducts.Count} productos seleccionados?",
			PriceUpdateMode.CostFixedAmount => $"¿Está seguro de que desea incrementar el costo ${_updateValue} y recalcular el precio de venta para los {_selectedProducts.Count} productos seleccionados?",
			PriceUpdateMode.SalePercentage => $"¿Está seguro de que desea incrementar el precio de venta un {_updateValue}% directamente para los {_selectedProducts.Count} productos seleccionados?",
			PriceUpdateMode.SaleFixedAmount => $"¿Está seguro de que desea incrementar el precio de venta ${_updateValue} directamente para los {_selectedProducts.Count} productos seleccionados?",
			PriceUpdateMode.DesiredMargin => $"¿Está seguro de que desea establecer un nuevo margen del {_updateValue}% para los {_selectedProducts.Count} productos seleccionados?",
			_ => $"¿Desea aplicar los cambios a los {_selectedProducts.Count} productos seleccionados?"
		};

		if (_roundingMode != RoundingMode.None)
		{
			// With a rounding mode set and a step of 100, the text gains " con redondeo <enum
			// name> a múltiplos de $100".
			modeDescription += $" con redondeo {_roundingMode} a múltiplos de ${_roundingStep:N0}";
		}

		var confirm = await DialogService.ShowMessageBoxAsync(
			"Confirmar Actualización Masiva",
			modeDescription,
			yesText: "Sí, Actualizar",
			cancelText: Msg.Get(Err.Dialog.BtnCancel));

		// The result is a bool?, so a dismissed dialog (null) stops here just like a cancel.
		if (confirm != true) return;

		_isLoading = true;
		StateHasChanged();

		try
		{
			var request = new BulkPriceUpdateRequest
			{
				ProductIds = _selectedProducts.Select(p => p.ProductId).ToList(),
				UpdateMode = _updateMode,
				Value = _updateValue,
				RoundingMode = _roundingMode,
				RoundingStep = _roundingStep
			};

			var response = await ProductService.BulkUpdatePricesAsync(request);
			// Both flags must hold; a successful status with Data false is reported through the
			// error branch.
			if (response.Status && response.Data == true)
			{
				// The count is read before ClearSelection empties the set, so this line must stay
				// first.
				Snackbar.Add($"Se actualizaron correctamente {_selectedProducts.Count} productos.", Severity.Success);
				ClearSelection();
				_updateValue = 0;
				await SearchProducts();
			}
			else
			{
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Runs after exceptions too, so the loading flag never stays set.
			_isLoading = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Passing false for forceLoad navigates within the app without a full page reload.
	/// </summary>
	private void NavigateBack() => NavigationManager.NavigateTo("/admin/products", false);

	#endregion
}
