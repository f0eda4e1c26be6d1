/*
 * Lets a user correct one product's stock in one warehouse, either by entering the exact physical
 * count or by entering a signed difference, and then posts that difference as a stock adjustment.
 * On initialization it loads the active warehouses and the product with its per-warehouse stock
 * rows in parallel, picks a starting warehouse and seeds the target quantity from it. The
 * displayed figures and their colors are computed properties over the private fields: current
 * stock, delta and projected final stock. Event handlers therefore only change fields, and the
 * next render recomputes everything. Submit validates the reason and the delta, sends the delta
 * through the stock client, and closes the dialog with a true result on success. The markup is
 * built by hand in BuildRenderTree, split into Render helpers that each use a fixed block of
 * sequence numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Stock;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Models.Stock;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Stock
{
	/// <summary>
	/// The dialog closes with DialogResult.Ok(true) only after the server accepts the adjustment;
	/// Cancel closes it as canceled.
	/// </summary>
	public class ManualStockAdjustmentDialog : ComponentBase
	{
		/// <summary>
		/// Cascaded by the MudBlazor dialog host; Cancel and Submit close the dialog through it, so
		/// outside a dialog it stays null and closing would throw.
		/// </summary>
		[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

		/// <summary>
		/// Used both to load the product's stock rows and as the product in the adjustment request.
		/// </summary>
		[Parameter] public Guid ProductId { get; set; }
		[Parameter] public string ProductName { get; set; } = string.Empty;
		[Parameter] public string? ProductCode { get; set; }
		[Parameter] public string UnitName { get; set; } = string.Empty;
		[Parameter] public decimal InitialStockHint { get; set; }

		[Inject] private IWarehouseService WarehouseService { get; set; } = default!;
		[Inject] private IProductService ProductService { get; set; } = default!;
		[Inject] private IStockClientService StockClient { get; set; } = default!;
		[Inject] private ISnackbar Snackbar { get; set; } = default!;

		// Rehidratación reactiva local de display segura
		private string _productName = string.Empty;
		/// <summary>
		/// Copies of the name parameters, taken once at initialization. _unitName may be filled
		/// from the loaded product when the parameter is blank, and it drives every quantity
		/// format, step and validity check below.
		/// </summary>
		private string _unitName = string.Empty;

		// Dependencias
		private IReadOnlyList<LookupItemDTO> _warehouses = Array.Empty<LookupItemDTO>();
		/// <summary>
		/// Per-warehouse stock rows taken from the product. A warehouse without a row is treated as
		/// having 0 stock and 0 minimum by the computed properties.
		/// </summary>
		private List<WarehouseStockDto> _warehouseStocks = new();

		// Estado de Ajuste
		public enum AdjustmentMode
		{
			/// <summary>
			/// In SetExactStock the user edits _targetStock and the delta is derived from it; in
			/// AddOrSubtractDelta the user edits _deltaQuantity directly.
			/// </summary>
			SetExactStock = 0,
			AddOrSubtractDelta = 1
		}

		/// <summary>
		/// Stays Guid.Empty if the lookup returns no active warehouse.
		/// </summary>
		private Guid _warehouseId;
		private AdjustmentMode _mode = AdjustmentMode.SetExactStock;
		private decimal _targetStock = 0m;
		private decimal _deltaQuantity = 0m;
		/// <summary>
		/// Sent as StockMovementTypeCode. The select only shows it as chosen if it equals one of
		/// the codes offered in RenderMovementTypeSelect.
		/// </summary>
		private string _movementTypeCode = "ManualAdjustment";
		/// <summary>
		/// This default, the literal compared in SyncTargetWithCurrentWarehouse and the literal set
		/// there and in SetTargetZero are the same strings as the first two QuickReasons entries.
		/// Changing one text means changing the others, or the chip highlight and the automatic
		/// reason switch stop matching.
		/// </summary>
		private string _reason = "Recuento físico / Ajuste de inventario";
		
		/// <summary>
		/// Starts true so the first render, made before the loads finish, shows only the spinner.
		/// </summary>
		private bool _loading = true;
		/// <summary>
		/// True only while the adjustment request is in flight; it disables the confirm button to
		/// block a second submission.
		/// </summary>
		private bool _processing = false;

		private static readonly string[] QuickReasons = new[]
		{
			"Recuento físico / Ajuste de inventario",
			"Saneamiento de stock negativo",
			"Diferencia de recepción de mercadería",
			"Merma / Rotura / Descarte"
		};

		/// <summary>
		/// Shared by the product header and the summary panel.
		/// </summary>
		private const string PanelStyle = "background: var(--mud-palette-background); border: 1px solid var(--mud-palette-divider);";

		// Valores calculados directamente del Depósito seleccionado
		private decimal CurrentWarehouseStock => 
			_warehouseStocks.FirstOrDefault(w => w.WarehouseId == _warehouseId)?.CurrentStock ?? 0m;

		/// <summary>
		/// Like CurrentWarehouseStock, it takes the first row for the selected warehouse and falls
		/// back to 0 when there is none. A minimum of 0 turns off the low-stock warning in
		/// GetFinalStockColor.
		/// </summary>
		private decimal CurrentWarehouseMinStock => 
			_warehouseStocks.FirstOrDefault(w => w.WarehouseId == _warehouseId)?.MinStock ?? 0m;

		/// <summary>
		/// This is the only source of the quantity sent to the server. Example: with current 5 and
		/// target 8 in SetExactStock it gives +3; in AddOrSubtractDelta the typed value is returned
		/// unchanged.
		/// </summary>
		private decimal CalculatedDelta => _mode switch
		{
			AdjustmentMode.SetExactStock => _targetStock - CurrentWarehouseStock,
			AdjustmentMode.AddOrSubtractDelta => _deltaQuantity,
			_ => 0m
		};

		/// <summary>
		/// Example: current 5 and delta -7 project to -2, which GetFinalStockColor shows as an
		/// error.
		/// </summary>
		private decimal ProjectedFinalStock => CurrentWarehouseStock + CalculatedDelta;

		/// <summary>
		/// Falls back to "Un." whenever no unit name is known.
		/// </summary>
		private string DisplayUnit => string.IsNullOrWhiteSpace(_unitName) ? "Un." : _unitName;

		protected override async Task OnInitializedAsync()
		{
			// Parameters are copied only here, so later changes to ProductName or UnitName from
			// the parent do not reach the display.
			_productName = ProductName;
			_unitName = UnitName;

			await LoadDataAsync();
		}

		private async Task LoadDataAsync()
		{
			_loading = true;
			
			try
			{
				// Both requests start before either is awaited, so they run concurrently.
				// Task.WhenAll rethrows if either one fails, and the finally block still clears
				// _loading.
				var warehousesTask = WarehouseService.GetWarehouseLookupAsync(new LookupRequest { Active = true });
				var productTask = ProductService.GetProductAsync(ProductId);

				await Task.WhenAll(warehousesTask, productTask);

				// Both tasks have already completed at this point, so these awaits only read their
				// results.
				var wRes = await warehousesTask;
				// A failed or empty response keeps the empty warehouse list rather than throwing.
				if (wRes != null && wRes.Status && wRes.Data != null)
				{
					_warehouses = wRes.Data.ToList();
				}

				var pRes = await productTask;
				if (pRes != null && pRes.Status && pRes.Data != null)
				{
					// A product without stock settings gets an empty list, so every warehouse
					// reads as 0 stock.
					_warehouseStocks = pRes.Data.StockSettings ?? new List<WarehouseStockDto>();
					if (string.IsNullOrWhiteSpace(_unitName))
					{
						// Fills the unit only when the caller gave none, and prefers the
						// abbreviation over the full name.
						_unitName = pRes.Data.UnitAbbreviation ?? pRes.Data.UnitName ?? string.Empty;
					}
				}

				// Elegimos una bodega inicial: la que tenga stock seteado, de lo contrario la primera
				if (_warehouses.Count > 0)
				{
					// Priorizar en el siguiente orden: 1) Depósitos en negativo, 2) Depósitos con algún tipo de stock (+/-), y 3) Fallback al primero disponible
					var negativeWarehouse = _warehouseStocks.FirstOrDefault(ws => ws.CurrentStock < 0m);
					// Example: rows A=0, B=-2, C=5 pick B; rows A=0, C=5 pick C; if every row is
					// zero, nothing is picked.
					var preferredWarehouse = negativeWarehouse ?? _warehouseStocks.FirstOrDefault(ws => ws.CurrentStock != 0m);

					// The preferred warehouse is used only if it appears among the active
					// warehouses from the lookup; otherwise the first lookup entry is selected.
					_warehouseId = preferredWarehouse != null && _warehouses.Any(w => w.AsGuid() == preferredWarehouse.WarehouseId) 
						? preferredWarehouse.WarehouseId 
						: _warehouses[0].AsGuid();
				}

				// Runs even when no warehouse was loaded, and then seeds the target from 0 stock.
				SyncTargetWithCurrentWarehouse();
			}
			finally
			{
				_loading = false;
			}
		}

		private void OnWarehouseChanged(Guid warehouseId)
		{
			_warehouseId = warehouseId;
			// Re-seeding on every switch keeps exact mode from carrying one warehouse's count into
			// another. _deltaQuantity is left as it was.
			SyncTargetWithCurrentWarehouse();
		}

		private void SyncTargetWithCurrentWarehouse()
		{
			var current = CurrentWarehouseStock;
			// Negative stock is seeded as a target of 0, so the default delta clears the deficit.
			// Example: current -4 gives target 0 and delta +4.
			_targetStock = current < 0m ? 0m : current;

			// Si detectamos deuda o saldo negativo, cambiamos el motivo predeterminado al de saneamiento
			if (current < 0m && _reason == "Recuento físico / Ajuste de inventario")
			{
				// Only the untouched default reason is replaced, so a reason the user typed or
				// picked survives a warehouse switch.
				_reason = "Saneamiento de stock negativo";
			}
		}

		private void OnModeChanged(AdjustmentMode mode)
		{
			// Both values are read before _mode changes because they are computed from the current
			// mode. Carrying them over keeps the projected result the same. Example: current 5 and
			// target 8, switched to delta mode, give _deltaQuantity 3; switching back gives target
			// 8 again.
			var projectedFinalStock = ProjectedFinalStock;
			var calculatedDelta = CalculatedDelta;
			_mode = mode;
			if (mode == AdjustmentMode.SetExactStock)
			{
				_targetStock = projectedFinalStock;
			}
			else
			{
				_deltaQuantity = calculatedDelta;
			}
		}

		private void SetTargetZero()
		{
			// Forces exact mode so that CalculatedDelta uses the 0 target. Example: current -3
			// gives delta +3.
			_mode = AdjustmentMode.SetExactStock;
			_targetStock = 0m;
			if (CurrentWarehouseStock < 0m)
			{
				// Unlike SyncTargetWithCurrentWarehouse, this overwrites whatever reason is
				// present whenever stock is negative.
				_reason = "Saneamiento de stock negativo";
			}
		}

		private void ApplyQuickDelta(decimal stepMultiplier)
		{
			bool isFractional = UnitHelper.IsFractional(_unitName);
			decimal actualStep = isFractional ? 1m * stepMultiplier : stepMultiplier;

			// The step goes to whichever field the current mode edits. Example: in exact mode with
			// current 5 and target 8, +10 makes the target 18 and the delta 13.
			if (_mode == AdjustmentMode.SetExactStock)
			{
				_targetStock += actualStep;
			}
			else
			{
				_deltaQuantity += actualStep;
			}
		}

		private void SelectQuickReason(string reason)
		{
			_reason = reason;
		}

		private Color GetDeltaColor()
		{
			// The color follows the sign of the delta, in step with the "+" prefix shown in the
			// summary and on the confirm button.
			if (CalculatedDelta > 0) return Color.Success; // Entrada
			if (CalculatedDelta < 0) return Color.Error;   // Salida
			return Color.Default;
		}

		private Color GetFinalStockColor()
		{
			var final = ProjectedFinalStock;
			var min = CurrentWarehouseMinStock;

			// Checked in order: negative is an error, exactly 0 is a warning, and at or below a
			// positive minimum is a warning. Example: final 3 with minimum 5 is a warning; final 3
			// with minimum 0 is success.
			if (final < 0m) return Color.Error;
			if (final == 0m) return Color.Warning;
			if (min > 0 && final <= min) return Color.Warning;
			return Color.Success;
		}

		private void Cancel() => MudDialog.Cancel();

		private async Task Submit()
		{
			// The checks run in order (reason, non-zero delta, quantity accepted for the unit).
			// Each failure shows a warning and returns before any request is sent.
			if (string.IsNullOrWhiteSpace(_reason))
			{
				Snackbar.Add("Debe ingresar un motivo para el ajuste.", MudBlazor.Severity.Warning);
				return;
			}

			var finalDelta = CalculatedDelta;
			// Repeats the check made by the disabled confirm button, so a call that reaches Submit
			// with no change still sends nothing.
			if (finalDelta == 0m)
			{
				Snackbar.Add("El stock final coincide con el actual (diferencia 0). Modifique el valor para ajustar.", MudBlazor.Severity.Warning);
				return;
			}

			// Validar Fraccionabilidad matemáticamente
			if (!UnitHelper.IsValidQuantity(finalDelta, _unitName))
			{
				// The validity check applies to the delta being sent, not to the target the user
				// typed.
				Snackbar.Add($"El producto se mide en '{DisplayUnit}' y solo admite cantidades enteras sin decimales.", MudBlazor.Severity.Warning);
				return;
			}

			// Reset in finally, so the button is enabled again after success, after a server
			// failure or after an exception.
			_processing = true;
			try
			{
				// Only the signed delta is sent, never the target, and Force is always true from
				// this dialog.
				var req = new AdjustStockRequest
				{
					ProductId = ProductId,
					WarehouseId = _warehouseId,
					Quantity = finalDelta,
					StockMovementTypeCode = _movementTypeCode,
					Observations = _reason,
					Force = true
				};

				var res = await StockClient.AdjustStockAsync(req);
				if (res.Status)
				{
					// The stock shown is the locally projected figure, not a value read back from
					// the server.
					Snackbar.Add($"Stock actualizado a {UnitHelper.FormatQuantity(ProjectedFinalStock, _unitName)} {DisplayUnit} correctamente.", MudBlazor.Severity.Success);
					// Closing with Ok(true) lets the caller tell a completed adjustment apart from
					// Cancel.
					MudDialog.Close(DialogResult.Ok(true));
				}
				else
				{
					// On a failed status the dialog stays open with the user's input intact, so
					// the user can retry.
					Snackbar.Add(Err.Net.SimpleStatusError, MudBlazor.Severity.Error, res.Message);
				}
			}
			catch (Exception ex)
			{
				// Exceptions from the call are reported here rather than propagated, and the
				// dialog stays open.
				Snackbar.Add(Err.Ui.CriticalError, MudBlazor.Severity.Error, ex.Message);
			}
			finally
			{
				_processing = false;
			}
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The tree is built by hand, so each call site needs a fixed sequence number for
			// Blazor's diff to match elements between renders. Helpers take a base sequence and
			// add fixed offsets, so the bases passed to them must leave room for those offsets.
			builder.OpenComponent<MudBlazor.MudDialog>(0);
			builder.AddAttribute(1, "DialogContent", (RenderFragment)RenderDialogContent);
			builder.AddAttribute(317, "DialogActions", (RenderFragment)RenderDialogActions);
			builder.CloseComponent();
		}

		private void RenderDialogContent(RenderTreeBuilder builder)
		{
			// While loading, only the spinner renders, so no body code runs against empty lists or
			// an unset warehouse.
			if (_loading)
			{
				builder.OpenElement(2, "div");
				builder.AddAttribute(3, "class", "d-flex justify-center align-center py-8");
				builder.OpenComponent<MudProgressCircular>(4);
				builder.AddComponentParameter(5, "Color", Color.Primary);
				builder.AddComponentParameter(6, "Indeterminate", true);
				builder.CloseComponent();
				builder.CloseElement();
				return;
			}

			builder.OpenComponent<MudStack>(7);
			builder.AddComponentParameter(8, "Spacing", 3);
			builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderDialogBody);
			builder.CloseComponent();
		}

		private void RenderDialogBody(RenderTreeBuilder builder)
		{
			// Call order here is the top-to-bottom order of the dialog sections.
			RenderProductHeader(builder);
			RenderWarehouseAndMovementType(builder);
			RenderModeSelector(builder);
			RenderQuantityInput(builder);
			RenderSummary(builder);
			RenderReason(builder);
		}

		private void RenderProductHeader(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudPaper>(10);
			builder.AddComponentParameter(11, "Elevation", 0);
			builder.AddComponentParameter(12, "Class", "pa-3 rounded-lg");
			builder.AddComponentParameter(13, "Style", PanelStyle);
			builder.AddAttribute(14, "ChildContent", (RenderFragment)(paper =>
			{
				paper.OpenElement(15, "div");
				paper.AddAttribute(16, "class", "d-flex justify-space-between align-center flex-wrap gap-2");
				paper.OpenElement(17, "div");

				paper.OpenComponent<MudText>(18);
				paper.AddComponentParameter(19, "Typo", Typo.subtitle1);
				paper.AddComponentParameter(20, "Class", "fw-bold");
				paper.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(22, _productName)));
				paper.CloseComponent();

				paper.OpenComponent<MudText>(24);
				paper.AddComponentParameter(25, "Typo", Typo.caption);
				paper.AddComponentParameter(26, "Color", Color.Secondary);
				paper.AddAttribute(27, "ChildContent", (RenderFragment)(text =>
				{
					// The code and its separator appear only when a non-blank code was given.
					text.AddContent(28, !string.IsNullOrWhiteSpace(ProductCode) ? "Código: " + ProductCode + " • " : "");
					text.AddContent(29, "Unidad de Medida: ");
					text.OpenElement(30, "b");
					text.AddContent(31, DisplayUnit);
					text.CloseElement();
					text.AddContent(32, " ");
					text.AddContent(33, UnitHelper.IsFractional(_unitName) ? "(Fraccionable - 3 dec.)" : "(Unidad entera)");
				}));
				paper.CloseComponent();

				paper.CloseElement();

				paper.OpenComponent<MudChip<string>>(35);
				paper.AddComponentParameter(36, "Size", Size.Small);
				// Chip color by current stock: negative is error, zero is warning, positive is
				// info.
				paper.AddComponentParameter(37, "Color", CurrentWarehouseStock < 0m ? Color.Error : CurrentWarehouseStock == 0m ? Color.Warning : Color.Info);
				paper.AddComponentParameter(38, "Variant", Variant.Filled);
				paper.AddAttribute(39, "ChildContent", (RenderFragment)(chip =>
				{
					chip.AddContent(40, "Actual en Depósito: ");
					chip.AddContent(41, UnitHelper.FormatQuantity(CurrentWarehouseStock, _unitName));
					chip.AddContent(42, " ");
					chip.AddContent(43, DisplayUnit);
				}));
				paper.CloseComponent();

				paper.CloseElement();
			}));
			builder.CloseComponent();
		}

		private void RenderWarehouseAndMovementType(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudGrid>(45);
			builder.AddComponentParameter(46, "Spacing", 2);
			builder.AddAttribute(47, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<MudItem>(48);
				grid.AddComponentParameter(49, "xs", 12);
				grid.AddComponentParameter(50, "md", 6);
				grid.AddAttribute(51, "ChildContent", (RenderFragment)RenderWarehouseSelect);
				grid.CloseComponent();

				grid.OpenComponent<MudItem>(71);
				grid.AddComponentParameter(72, "xs", 12);
				grid.AddComponentParameter(73, "md", 6);
				grid.AddAttribute(74, "ChildContent", (RenderFragment)RenderMovementTypeSelect);
				grid.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderWarehouseSelect(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudSelect<Guid>>(52);
			builder.AddComponentParameter(53, "Label", "Depósito / Almacén");
			builder.AddComponentParameter(54, "Value", _warehouseId);
			builder.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<Guid>(this, OnWarehouseChanged));
			builder.AddComponentParameter(56, "Variant", Variant.Outlined);
			builder.AddComponentParameter(57, "Required", true);
			builder.AddComponentParameter(58, "Margin", Margin.Dense);
			builder.AddComponentParameter(59, "AnchorOrigin", Origin.BottomCenter);
			builder.AddAttribute(60, "ChildContent", (RenderFragment)(options =>
			{
				// Each option shows that warehouse's current stock from the product rows, or 0
				// when it has none. Every iteration reuses sequences 61 to 69, and items carry no
				// key, so Blazor matches them by position.
				foreach (var warehouse in _warehouses)
				{
					var stock = _warehouseStocks.FirstOrDefault(s => s.WarehouseId == warehouse.AsGuid());
					var stockText = UnitHelper.FormatQuantity(stock?.CurrentStock ?? 0m, _unitName);

					options.OpenComponent<MudSelectItem<Guid>>(61);
					options.AddComponentParameter(62, "Value", warehouse.AsGuid());
					options.AddAttribute(63, "ChildContent", (RenderFragment)(item =>
					{
						item.AddContent(64, warehouse.Name);
						item.AddContent(65, " (Actual: ");
						item.AddContent(66, stockText);
						item.AddContent(67, " ");
						item.AddContent(68, DisplayUnit);
						item.AddContent(69, ")");
					}));
					options.CloseComponent();
				}
			}));
			builder.CloseComponent();
		}

		private void RenderMovementTypeSelect(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudSelect<string>>(75);
			builder.AddComponentParameter(76, "Label", "Tipo de Movimiento");
			builder.AddComponentParameter(77, "Variant", Variant.Outlined);
			builder.AddComponentParameter(78, "Required", true);
			builder.AddComponentParameter(79, "Margin", Margin.Dense);
			builder.AddComponentParameter(80, "AnchorOrigin", Origin.BottomCenter);
			builder.AddComponentParameter(81, "Value", _movementTypeCode);
			// Changing the movement type only stores the code; the mode, delta and reason are not
			// touched.
			builder.AddComponentParameter(82, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _movementTypeCode = value));
			builder.AddAttribute(83, "ChildContent", (RenderFragment)(options =>
			{
				// Bases are spaced by 5 because each item uses its base plus offsets 0 to 3.
				RenderMovementTypeItem(options, 84, "ManualAdjustment", "Ajuste Manual / Recuento");
				RenderMovementTypeItem(options, 89, "Expiration", "Vencimiento / Descarte");
				RenderMovementTypeItem(options, 94, "TransferOut", "Transferencia Saliente (Local)");
				RenderMovementTypeItem(options, 99, "TransferIn", "Transferencia Entrante (Local)");
			}));
			builder.CloseComponent();
		}

		private static void RenderMovementTypeItem(RenderTreeBuilder builder, int sequence, string value, string text)
		{
			builder.OpenComponent<MudSelectItem<string>>(sequence);
			builder.AddComponentParameter(sequence + 1, "Value", value);
			builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(item => item.AddContent(sequence + 3, text)));
			builder.CloseComponent();
		}

		private void RenderModeSelector(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudStack>(104);
			builder.AddComponentParameter(105, "Spacing", 1);
			builder.AddAttribute(106, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudText>(107);
				stack.AddComponentParameter(108, "Typo", Typo.caption);
				stack.AddComponentParameter(109, "Color", Color.Secondary);
				stack.AddComponentParameter(110, "Class", "fw-bold");
				stack.AddAttribute(111, "ChildContent", (RenderFragment)(text => text.AddContent(112, "MODO DE OPERACIÓN")));
				stack.CloseComponent();

				stack.OpenComponent<MudGrid>(114);
				stack.AddComponentParameter(115, "Spacing", 2);
				stack.AddAttribute(116, "ChildContent", (RenderFragment)(grid =>
				{
					// RenderModeButton uses its base plus offsets 0 to 11, so bases 117 and 130 do
					// not overlap.
					RenderModeButton(grid, 117, AdjustmentMode.SetExactStock,
						"<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M20,3H4C2.9,3,2,3.9,2,5v14c0,1.1,0.9,2,2,2h16c1.1,0,2-0.9,2-2V5 C22,3.9,21.1,3,20,3z M10,17H5v-2h5V17z M10,13H5v-2h5V13z M10,9H5V7h5V9z M14.82,15L12,12.16l1.41-1.41l1.41,1.42L17.99,9 l1.42,1.42L14.82,15z\" fill-rule=\"evenodd\"/></g></g>",
						"Fijar Stock Físico Real");
					RenderModeButton(grid, 130, AdjustmentMode.AddOrSubtractDelta,
						"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 17.01V10h-2v7.01h-3L15 21l4-3.99h-3zM9 3L5 6.99h3V14h2V6.99h3L9 3z\"/>",
						"Sumar / Restar Diferencia (+/-)");
				}));
				stack.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderModeButton(RenderTreeBuilder builder, int sequence, AdjustmentMode mode, string icon, string text)
		{
			builder.OpenComponent<MudItem>(sequence);
			builder.AddComponentParameter(sequence + 1, "xs", 12);
			builder.AddComponentParameter(sequence + 2, "sm", 6);
			builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudButton>(sequence + 4);
				item.AddComponentParameter(sequence + 5, "FullWidth", true);
				// The button for the current mode is filled and primary; the other one is
				// outlined.
				item.AddComponentParameter(sequence + 6, "Variant", _mode == mode ? Variant.Filled : Variant.Outlined);
				item.AddComponentParameter(sequence + 7, "Color", _mode == mode ? Color.Primary : Color.Default);
				item.AddComponentParameter(sequence + 8, "StartIcon", icon);
				// Each button captures its own mode, so a click calls OnModeChanged with that mode
				// and the values carry over.
				item.AddComponentParameter(sequence + 9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnModeChanged(mode)));
				item.AddAttribute(sequence + 10, "ChildContent", (RenderFragment)(button => button.AddContent(sequence + 11, text)));
				item.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderQuantityInput(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudGrid>(143);
			builder.AddComponentParameter(144, "Spacing", 2);
			builder.AddComponentParameter(145, "Class", "align-center");
			builder.AddAttribute(146, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<MudItem>(147);
				grid.AddComponentParameter(148, "xs", 12);
				grid.AddComponentParameter(149, "md", 7);
				grid.AddAttribute(150, "ChildContent", (RenderFragment)(item =>
				{
					// Only the field for the current mode renders, bound to that mode's field. The
					// other value keeps its old contents until OnModeChanged overwrites it.
					if (_mode == AdjustmentMode.SetExactStock)
					{
						// Bases 151 and 161 leave room for the ten offsets that
						// RenderQuantityField uses.
						RenderQuantityField(item, 151,
							"Nuevo Stock Físico Real (" + DisplayUnit + ")",
							"Ingrese la existencia real que hay en estantería. El sistema calculará el ajuste automáticamente.",
							_targetStock,
							value => _targetStock = value);
					}
					else
					{
						RenderQuantityField(item, 161,
							"Cantidad a Sumar o Restar (" + DisplayUnit + ")",
							"Use valores positivos (+) para ingreso o negativos (-) para egreso.",
							_deltaQuantity,
							value => _deltaQuantity = value);
					}
				}));
				grid.CloseComponent();

				grid.OpenComponent<MudItem>(172);
				grid.AddComponentParameter(173, "xs", 12);
				grid.AddComponentParameter(174, "md", 5);
				grid.AddAttribute(175, "ChildContent", (RenderFragment)RenderQuickActions);
				grid.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderQuantityField(RenderTreeBuilder builder, int sequence, string label, string helperText, decimal value, Action<decimal> valueChanged)
		{
			builder.OpenComponent<MudNumericField<decimal>>(sequence);
			builder.AddComponentParameter(sequence + 1, "Label", label);
			builder.AddComponentParameter(sequence + 2, "Variant", Variant.Outlined);
			// Step and format are taken from UnitHelper for the current unit.
			builder.AddComponentParameter(sequence + 3, "Step", UnitHelper.GetStep(_unitName));
			builder.AddComponentParameter(sequence + 4, "Format", UnitHelper.GetFormat(_unitName));
			// Immediate updates the bound value on each keystroke, so the summary and the confirm
			// button recompute while the user types.
			builder.AddComponentParameter(sequence + 5, "Immediate", true);
			builder.AddComponentParameter(sequence + 6, "HelperText", helperText);
			builder.AddComponentParameter(sequence + 7, "Margin", Margin.Dense);
			builder.AddComponentParameter(sequence + 8, "Value", value);
			builder.AddComponentParameter(sequence + 9, "ValueChanged", EventCallback.Factory.Create<decimal>(this, valueChanged));
			builder.CloseComponent();
		}

		private void RenderQuickActions(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudStack>(176);
			builder.AddComponentParameter(177, "Row", true);
			builder.AddComponentParameter(178, "Spacing", 1);
			builder.AddComponentParameter(179, "Class", "flex-wrap");
			builder.AddAttribute(180, "ChildContent", (RenderFragment)(stack =>
			{
				// Hidden at 0 stock, where setting 0 would give a zero delta.
				if (CurrentWarehouseStock != 0m)
				{
					stack.OpenComponent<MudTooltip>(181);
					stack.AddComponentParameter(182, "Text", "Sanea el stock negativo o deja la existencia del depósito exactamente en 0");
					stack.AddAttribute(183, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudButton>(184);
						tooltip.AddComponentParameter(185, "Variant", Variant.Outlined);
						tooltip.AddComponentParameter(186, "Color", Color.Warning);
						tooltip.AddComponentParameter(187, "Size", Size.Small);
						tooltip.AddComponentParameter(188, "StartIcon", "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><path d=\"M12,5V2L8,6l4,4V7c3.31,0,6,2.69,6,6c0,2.97-2.17,5.43-5,5.91v2.02c3.95-0.49,7-3.85,7-7.93C20,8.58,16.42,5,12,5z\"/><path d=\"M6,13c0-1.65,0.67-3.15,1.76-4.24L6.34,7.34C4.9,8.79,4,10.79,4,13c0,4.08,3.05,7.44,7,7.93v-2.02 C8.17,18.43,6,15.97,6,13z\"/></g></g>");
						tooltip.AddComponentParameter(189, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SetTargetZero));
						tooltip.AddAttribute(190, "ChildContent", (RenderFragment)(button => button.AddContent(191, "Poner en 0")));
						tooltip.CloseComponent();
					}));
					stack.CloseComponent();
				}

				// Bases are spaced by 8 because each button uses its base plus offsets 0 to 6.
				RenderQuickDeltaButton(stack, 192, -10m, "-10");
				RenderQuickDeltaButton(stack, 200, -1m, "-1");
				RenderQuickDeltaButton(stack, 208, 1m, "+1");
				RenderQuickDeltaButton(stack, 216, 10m, "+10");
			}));
			builder.CloseComponent();
		}

		private void RenderQuickDeltaButton(RenderTreeBuilder builder, int sequence, decimal step, string text)
		{
			builder.OpenComponent<MudButton>(sequence);
			builder.AddComponentParameter(sequence + 1, "Variant", Variant.Outlined);
			builder.AddComponentParameter(sequence + 2, "Color", Color.Default);
			builder.AddComponentParameter(sequence + 3, "Size", Size.Small);
			builder.AddComponentParameter(sequence + 4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ApplyQuickDelta(step)));
			builder.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(button => button.AddContent(sequence + 6, text)));
			builder.CloseComponent();
		}

		private void RenderSummary(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudPaper>(224);
			builder.AddComponentParameter(225, "Elevation", 0);
			builder.AddComponentParameter(226, "Class", "pa-3 rounded-lg");
			builder.AddComponentParameter(227, "Style", PanelStyle);
			builder.AddAttribute(228, "ChildContent", (RenderFragment)(paper =>
			{
				paper.OpenComponent<MudGrid>(229);
				paper.AddComponentParameter(230, "Spacing", 2);
				paper.AddComponentParameter(231, "Class", "align-center text-center");
				paper.AddAttribute(232, "ChildContent", (RenderFragment)(grid =>
				{
					// Bases 233, 252 and 272 keep apart the 18 offsets that RenderSummaryItem
					// uses.
					RenderSummaryItem(grid, 233, "STOCK ACTUAL", CurrentWarehouseStock < 0m ? Color.Error : Color.Default, "", CurrentWarehouseStock);
					// A "+" prefix is added only for a positive delta.
					RenderSummaryItem(grid, 252, "AJUSTE A APLICAR", GetDeltaColor(), CalculatedDelta > 0m ? "+" : "", CalculatedDelta);
					RenderSummaryItem(grid, 272, "STOCK FINAL RESULTANTE", GetFinalStockColor(), "", ProjectedFinalStock);
				}));
				paper.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderSummaryItem(RenderTreeBuilder builder, int sequence, string label, Color valueColor, string prefix, decimal quantity)
		{
			builder.OpenComponent<MudItem>(sequence);
			builder.AddComponentParameter(sequence + 1, "xs", 4);
			builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudText>(sequence + 3);
				item.AddComponentParameter(sequence + 4, "Typo", Typo.caption);
				item.AddComponentParameter(sequence + 5, "Color", Color.Secondary);
				item.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(text => text.AddContent(sequence + 7, label)));
				item.CloseComponent();

				item.OpenComponent<MudText>(sequence + 8);
				item.AddComponentParameter(sequence + 9, "Typo", Typo.h6);
				item.AddComponentParameter(sequence + 10, "Class", "fw-bold");
				item.AddComponentParameter(sequence + 11, "Color", valueColor);
				item.AddAttribute(sequence + 12, "ChildContent", (RenderFragment)(text =>
				{
					text.AddContent(sequence + 13, prefix);
					text.AddContent(sequence + 14, UnitHelper.FormatQuantity(quantity, _unitName));
					text.AddContent(sequence + 15, " ");
					text.OpenElement(sequence + 16, "small");
					text.AddContent(sequence + 17, DisplayUnit);
					text.CloseElement();
				}));
				item.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderReason(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudStack>(291);
			builder.AddComponentParameter(292, "Spacing", 1);
			builder.AddAttribute(293, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudTextField<string>>(294);
				stack.AddComponentParameter(295, "Label", "Motivo / Concepto de Auditoría");
				stack.AddComponentParameter(296, "Variant", Variant.Outlined);
				stack.AddComponentParameter(297, "Required", true);
				stack.AddComponentParameter(298, "Margin", Margin.Dense);
				stack.AddComponentParameter(299, "Value", _reason);
				// Once the typed text differs from every quick reason, no chip is highlighted.
				stack.AddComponentParameter(300, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _reason = value));
				stack.CloseComponent();

				stack.OpenElement(302, "div");
				stack.AddAttribute(303, "class", "d-flex flex-wrap gap-1 align-center");

				stack.OpenComponent<MudText>(304);
				stack.AddComponentParameter(305, "Typo", Typo.caption);
				stack.AddComponentParameter(306, "Color", Color.Secondary);
				stack.AddComponentParameter(307, "Class", "mr-1");
				stack.AddAttribute(308, "ChildContent", (RenderFragment)(text => text.AddContent(309, "Motivos rápidos:")));
				stack.CloseComponent();

				foreach (var quickReason in QuickReasons)
				{
					// Each chip reuses sequences 310 to 316. The selected chip is the one whose
					// text equals _reason exactly.
					stack.OpenComponent<MudChip<string>>(310);
					stack.AddComponentParameter(311, "Size", Size.Small);
					stack.AddComponentParameter(312, "Variant", _reason == quickReason ? Variant.Filled : Variant.Outlined);
					stack.AddComponentParameter(313, "Color", _reason == quickReason ? Color.Primary : Color.Default);
					stack.AddComponentParameter(314, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectQuickReason(quickReason)));
					stack.AddAttribute(315, "ChildContent", (RenderFragment)(chip => chip.AddContent(316, quickReason)));
					stack.CloseComponent();
				}

				stack.CloseElement();
			}));
			builder.CloseComponent();
		}

		private void RenderDialogActions(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudButton>(318);
			builder.AddComponentParameter(319, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			builder.AddAttribute(320, "ChildContent", (RenderFragment)(button => button.AddContent(321, "Cancelar")));
			builder.CloseComponent();

			builder.OpenComponent<MudButton>(323);
			builder.AddComponentParameter(324, "Color", Color.Primary);
			builder.AddComponentParameter(325, "Variant", Variant.Filled);
			builder.AddComponentParameter(326, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm-2 15-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>");
			builder.AddComponentParameter(327, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
			// Disabled while a request runs, while loading, or when the adjustment is zero.
			builder.AddComponentParameter(328, "Disabled", _processing || _loading || CalculatedDelta == 0m);
			builder.AddAttribute(329, "ChildContent", (RenderFragment)(button =>
			{
				button.AddContent(330, "Confirmar Ajuste (");
				// The label shows the delta that will be sent, with the same "+" rule as the
				// summary.
				button.AddContent(331, CalculatedDelta > 0m ? "+" : "");
				button.AddContent(332, UnitHelper.FormatQuantity(CalculatedDelta, _unitName));
				button.AddContent(333, " ");
				button.AddContent(334, DisplayUnit);
				button.AddContent(335, ")");
			}));
			builder.CloseComponent();
		}
	}
}
