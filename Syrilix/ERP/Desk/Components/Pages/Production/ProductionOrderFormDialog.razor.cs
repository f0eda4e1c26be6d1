/*
 * Drives a dialog that either builds a new production order or shows an existing one with its
 * operations. When an order id is given, the stored order is loaded and copied into the request
 * model. Otherwise, picking a product looks for an active BOM first, falls back to an active
 * formula, then finds a routing. It also loads component stock and builds a material summary that
 * stays linked to the recipe count. Submit needs a BOM or formula id before sending the create
 * request, and starting or completing an operation reloads the order so the view refreshes.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Models.Manufacturing.Bom;
using Syrilix.ERP.Models.Manufacturing.Routing;
using Syrilix.ERP.Models.Production.ProductionFormula;
using Syrilix.ERP.Models.Production.ProductionOrder;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Collections.Generic;

namespace Syrilix.ERP.Desk.Components.Pages.Production;

public partial class ProductionOrderFormDialog : ComponentBase
{
	/// <summary>
	/// Cascaded by the dialog host; closed with Ok(true) after a successful create, or cancelled by
	/// Cancel.
	/// </summary>
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

	/// <summary>
	/// When set, the order is loaded on init, and the operation actions are enabled; without it
	/// they return immediately.
	/// </summary>
	[Parameter] public Guid? OrderId { get; set; }
	[Parameter] public bool ReadOnly { get; set; }

	[Inject] private IProductionOrderService ProductionOrderService { get; set; } = null!;
	[Inject] private IProductionFormulaService FormulaService { get; set; } = null!;
	[Inject] private IBillOfMaterialsService BomService { get; set; } = null!;
	[Inject] private IRoutingService RoutingService { get; set; } = null!;
	[Inject] private IProductService ProductService { get; set; } = null!;
	[Inject] private IDialogService DialogService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;

	/// <summary>
	/// Starts as the "Direct" strategy with quantity 1, and is replaced whole when an existing
	/// order is loaded.
	/// </summary>
	private CreateProductionOrderRequest _model = new()
	{
		StrategyCode = "Direct",
		QuantityToProduce = 1.0m
	};

	/// <summary>
	/// Kept apart from the model and copied into ScheduledStartDate only at Submit.
	/// </summary>
	private DateTime? _scheduledDate;

	private string _specificationName = string.Empty;
	private string _specificationStatusMsg = string.Empty;
	private string _routingName = string.Empty;

	private GetProductionOrderResponse? _orderDetail;

	private Guid? _selectedProductId;
	private GetProductionFormulaResponse? _selectedFormula;
	private GetBomResponse? _selectedBom;
	/// <summary>
	/// Equals QuantityToProduce divided by the chosen BOM or formula output quantity, e.g. 25 / 10
	/// = 2.5, and is edited back through OnRecipesChanged.
	/// </summary>
	private decimal _recipesToPrepare = 1.0m;

	private readonly List<OrderMaterialSummary> _summaryIngredients = [];
	/// <summary>
	/// Maps component product id to total current stock summed over its stock settings; cleared on
	/// each BOM or formula load.
	/// </summary>
	private readonly Dictionary<Guid, decimal> _ingredientStocks = [];

	protected override async Task OnInitializedAsync()
	{
		_scheduledDate = DateTime.Today;

		if (OrderId.HasValue)
		{
			await LoadOrderDetailAsync();
		}
	}

	private async Task LoadOrderDetailAsync()
	{
		try
		{
			// Only reached with OrderId set, since both OnInitializedAsync and the operation
			// actions check it first.
			var resp = await ProductionOrderService.GetProductionOrderAsync(OrderId!.Value);
			if (resp != null && resp.Status && resp.Data != null)
			{
				_orderDetail = resp.Data;

				_model = new CreateProductionOrderRequest
				{
					FormulaId = resp.Data.FormulaId,
					BomId = resp.Data.BomId,
					RoutingId = resp.Data.RoutingId,
					QuantityToProduce = resp.Data.QuantityToProduce,
					StrategyCode = resp.Data.StrategyCode,
					WarehouseId = resp.Data.WarehouseId,
					ScheduledStartDate = resp.Data.ScheduledStartDate,
					Notes = resp.Data.Notes,
					UserId = resp.Data.UserId ?? Guid.Empty
				};

				_scheduledDate = resp.Data.ScheduledStartDate;
				// The BOM name wins over the formula name when the order carries both.
				_specificationName = resp.Data.BomName ?? resp.Data.FormulaName ?? string.Empty;
				_routingName = resp.Data.RoutingName ?? string.Empty;
				_selectedProductId = resp.Data.ProductId;
				return;
			}

			// Reached when the call returned no data or a failed status; the model keeps its
			// previous values.
			var errMsg = resp?.Error?.ErrorMessage ?? "Error al obtener la orden de producción de la API.";
			Snackbar.Add(errMsg, Severity.Error);
		}
		catch (Exception ex)
		{
			Snackbar.Add(Syrilix.Shared.Messages.Err.Ui.ActionError, Severity.Error, "inicializar el detalle de orden", ex.Message);
		}
	}

	/// <summary>
	/// Clears every trace of the previous product before searching, so an old BOM, formula or
	/// routing cannot leak into the new order.
	/// </summary>
	private async Task OnProductSelected(Guid? productId)
	{
		_selectedProductId = productId;
		_selectedFormula = null;
		_selectedBom = null;
		_specificationName = string.Empty;
		_routingName = string.Empty;
		_model.FormulaId = null;
		_model.BomId = null;
		_model.RoutingId = null;
		_summaryIngredients.Clear();

		// A cleared selection ends here with an empty specification and summary.
		if (!productId.HasValue) return;

		try
		{
			// 1. Check if the product has an active Bill of Materials (BOM)
			var bomSearchReq = new SearchBomRequest
			{
				OutputProductId = productId.Value,
				Inactive = false,
				PageIndex = 0,
				PageSize = 1
			};
			var bomSearchResp = await BomService.SearchBomsAsync(bomSearchReq);
			// The search asks for one page of size one, so only the first active BOM found is
			// used.
			if (bomSearchResp != null && bomSearchResp.Status && bomSearchResp.Data?.Items != null && bomSearchResp.Data.Items.Count > 0)
			{
				var baseBomItem = bomSearchResp.Data.Items.First();
				var detailResp = await BomService.GetBomAsync(baseBomItem.Id);
				if (detailResp != null && detailResp.Status && detailResp.Data != null)
				{
					_selectedBom = detailResp.Data;
					_model.BomId = detailResp.Data.Id;
					_specificationName = $"BOM: {detailResp.Data.Name} (v{detailResp.Data.Version})";
					_specificationStatusMsg = "Lista de Materiales (BOM) activa vinculada.";

					// Stocks must be loaded before UpdateSummary, which reads _ingredientStocks; a
					// component with no entry shows stock 0.
					await LoadBomComponentStocksAsync();
					UpdateSummary();
				}
			}

			// 2. Check if the product has an active traditional Formula
			if (_model.BomId == null)
			{
				// Runs only when no BOM was linked, making the formula a fallback.
				var searchReq = new SearchProductionFormulaRequest
				{
					ProductId = productId.Value,
					Status = true,
					PageIndex = 0,
					PageSize = 1
				};
				var searchResp = await FormulaService.SearchProductionFormulasAsync(searchReq);
				if (searchResp != null && searchResp.Status && searchResp.Data?.Items != null && searchResp.Data.Items.Count > 0)
				{
					var baseDto = searchResp.Data.Items.First();
					// LoadFormula reports its own errors and leaves _selectedFormula null on
					// failure, hence the check below.
					await LoadFormula(baseDto.FormulaId);

					if (_selectedFormula != null)
					{
						_model.FormulaId = _selectedFormula.FormulaId;
						_specificationName = "Fórmula: " + _selectedFormula.Name;
						_specificationStatusMsg = "Fórmula tradicional encontrada.";
						UpdateSummary();
					}
				}
			}

			if (_model.BomId == null && _model.FormulaId == null)
			{
				_specificationStatusMsg = "No se encontró BOM ni Fórmula activa para este producto.";
			}

			// 3. Check if the product has an active Routing
			var routingSearchReq = new SearchRoutingRequest
			{
				OutputProductId = productId.Value,
				Inactive = false,
				PageIndex = 0,
				PageSize = 1
			};
			// The routing lookup runs whether or not a BOM or formula was found.
			var routingSearchResp = await RoutingService.SearchRoutingsAsync(routingSearchReq);
			if (routingSearchResp != null && routingSearchResp.Status && routingSearchResp.Data?.Items != null && routingSearchResp.Data.Items.Count > 0)
			{
				var baseRouting = routingSearchResp.Data.Items.First();
				_model.RoutingId = baseRouting.Id;
				_routingName = $"{baseRouting.Name} ({baseRouting.OperationsCount} operaciones)";
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Syrilix.Shared.Messages.Err.Ui.ActionError, Severity.Error, "evaluar especificaciones del producto", ex.Message);
		}
	}

	private async Task LoadBomComponentStocksAsync()
	{
		if (_selectedBom == null) return;

		// Cleared first so stock from a previously selected specification does not stay in the
		// map.
		_ingredientStocks.Clear();
		foreach (var item in _selectedBom.Items)
		{
			var resp = await ProductService.GetProductAsync(item.ComponentProductId);
			// A failed call, missing data or missing stock settings count as 0 stock.
			_ingredientStocks[item.ComponentProductId] = resp != null && resp.Status ? resp.Data?.StockSettings?.Sum(s => s.CurrentStock) ?? 0m : 0m;
		}
	}

	private async Task LoadFormula(Guid formulaId)
	{
		try
		{
			var resp = await FormulaService.GetProductionFormulaAsync(formulaId);
			if (resp != null && resp.Status && resp.Data != null)
			{
				_selectedFormula = resp.Data;
				// Same stock loading as for BOM components, keyed by ingredient product id.
				_ingredientStocks.Clear();
				foreach (var ing in _selectedFormula.Ingredients)
				{
					var prodResp = await ProductService.GetProductAsync(ing.ProductId);
					_ingredientStocks[ing.ProductId] = prodResp != null && prodResp.Status ? prodResp.Data?.StockSettings?.Sum(s => s.CurrentStock) ?? 0m : 0m;
				}
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Syrilix.Shared.Messages.Err.Ui.ActionError, Severity.Error, "cargar la fórmula", ex.Message);
		}
	}

	private void UpdateSummary()
	{
		_summaryIngredients.Clear();
		if (_selectedBom != null)
		{
			// A BOM with output quantity 0 or less uses a multiplier of 1 instead of dividing.
			decimal recipeMultiplier = _selectedBom.OutputQuantity > 0
				? (_model.QuantityToProduce / _selectedBom.OutputQuantity)
				: 1.0m;

			_recipesToPrepare = recipeMultiplier;

			foreach (var itemDetail in _selectedBom.Items)
			{
				_ingredientStocks.TryGetValue(itemDetail.ComponentProductId, out var stock);
				// Example: multiplier 2.5, item quantity 4 and wastage 5% give 4 * 1.05 * 2.5 =
				// 10.5, kept to four decimals.
				var required = itemDetail.Quantity * (1 + (itemDetail.WastagePercentage / 100m)) * recipeMultiplier;

				_summaryIngredients.Add(new OrderMaterialSummary
				{
					Name = itemDetail.ComponentProductName ?? "Insumo",
					RequiredQty = Math.Round(required, 4),
					StockAvailable = stock
				});
			}
		}
		else if (_selectedFormula != null)
		{
			// With a zero or negative output quantity, _recipesToPrepare keeps its previous value.
			if (_selectedFormula.OutputQuantity > 0)
			{
				_recipesToPrepare = _model.QuantityToProduce / _selectedFormula.OutputQuantity;
			}
			// Divides by 1 when output quantity is 0, so the order quantity is used directly as
			// the ratio.
			var ratio = _model.QuantityToProduce / (_selectedFormula.OutputQuantity == 0 ? 1 : _selectedFormula.OutputQuantity);
			foreach (var ing in _selectedFormula.Ingredients)
			{
				_ingredientStocks.TryGetValue(ing.ProductId, out var stock);
				// Example: quantity 3, ratio 2.5 and wastage 10% give 8.25, which Math.Ceiling
				// raises to 9; formula needs are rounded up to whole units, unlike BOM needs.
				var requiredQty = ing.Quantity * ratio * (1 + (ing.WastagePercentage / 100m));
				_summaryIngredients.Add(new OrderMaterialSummary
				{
					Name = ing.ProductName,
					RequiredQty = Math.Ceiling(requiredQty),
					StockAvailable = stock
				});
			}
		}
	}

	/// <summary>
	/// Works the other way from UpdateSummary, e.g. 3 recipes of a BOM with output 10 set the
	/// quantity to 30. Without a specification that has a positive output, only the recipe count
	/// changes.
	/// </summary>
	private void OnRecipesChanged(decimal val)
	{
		_recipesToPrepare = val;
		if (_selectedBom != null && _selectedBom.OutputQuantity > 0)
		{
			_model.QuantityToProduce = val * _selectedBom.OutputQuantity;
			UpdateSummary();
		}
		else if (_selectedFormula != null && _selectedFormula.OutputQuantity > 0)
		{
			_model.QuantityToProduce = val * _selectedFormula.OutputQuantity;
			UpdateSummary();
		}
	}

	private async Task StartOperationAsync(ProductionOrderOperationDto op)
	{
		if (!OrderId.HasValue) return;
		var req = new StartProductionOrderOperationRequest
		{
			OrderId = OrderId.Value,
			OperationId = op.OperationId
		};

		var resp = await ProductionOrderService.StartOperationAsync(req);
		if (resp.Status)
		{
			Snackbar.Add(resp.Message ?? "Operación iniciada.", Severity.Success);
			// Reloads the order so the operation statuses shown match the server.
			await LoadOrderDetailAsync();
		}
		else
		{
			Snackbar.Add(resp.Error?.ErrorMessage ?? "Error al iniciar operación.", Severity.Error);
		}
	}

	private async Task CompleteOperationAsync(ProductionOrderOperationDto op)
	{
		if (!OrderId.HasValue) return;
		var req = new CompleteProductionOrderOperationRequest
		{
			OrderId = OrderId.Value,
			OperationId = op.OperationId,
			ActualDurationMinutes = op.PlannedDurationMinutes > 0 ? op.PlannedDurationMinutes : 1.0m
		};

		var resp = await ProductionOrderService.CompleteOperationAsync(req);
		if (resp.Status)
		{
			Snackbar.Add(resp.Message ?? "Operación completada.", Severity.Success);
			await LoadOrderDetailAsync();
		}
		else
		{
			Snackbar.Add(resp.Error?.ErrorMessage ?? "Error al completar operación.", Severity.Error);
		}
	}

	private async Task Submit()
	{
		// Both null and Guid.Empty count as no specification.
		if ((_model.BomId == null || _model.BomId == Guid.Empty) &&
		    (_model.FormulaId == null || _model.FormulaId == Guid.Empty))
		{
			Snackbar.Add("Debe seleccionar un producto con Lista de Materiales (BOM) o Fórmula válida.", Severity.Warning);
			return;
		}

		// The picked date is copied here, so changes made after loading still reach the request.
		_model.ScheduledStartDate = _scheduledDate;

		var resp = await ProductionOrderService.CreateAsync(_model);
		if (resp.Status)
		{
			Snackbar.Add("Orden de producción creada correctamente.", Severity.Success);
			// Ok(true) tells the opener an order was created.
			MudDialog.Close(DialogResult.Ok(true));
		}
		else
		{
			Snackbar.Add(resp.Error?.ErrorMessage ?? "Error al crear la orden.", Severity.Error);
		}
	}

	private Task Cancel()
	{
		MudDialog.Cancel();
		return Task.CompletedTask;
	}

	/// <summary>
	/// Matching ignores case through ToUpperInvariant; null or any other status maps to the default
	/// color.
	/// </summary>
	private static Color GetOperationStatusColor(string? status) => status?.ToUpperInvariant() switch
	{
		"INPROGRESS" => Color.Warning,
		"COMPLETED" => Color.Success,
		_ => Color.Default
	};

	/// <summary>
	/// Null or unrecognised statuses show as pending.
	/// </summary>
	private static string GetOperationStatusText(string? status) => status?.ToUpperInvariant() switch
	{
		"INPROGRESS" => "En Progreso",
		"COMPLETED" => "Completada",
		_ => "Pendiente"
	};

	/// <summary>
	/// One row of the material summary: the computed requirement beside the summed stock of that
	/// component.
	/// </summary>
	private class OrderMaterialSummary
	{
		public string Name { get; set; } = string.Empty;
		public decimal RequiredQty { get; set; }
		public decimal StockAvailable { get; set; }
	}
}
