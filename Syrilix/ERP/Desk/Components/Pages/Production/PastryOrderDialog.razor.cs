/*
 * Drives a modal dialog for pastry orders in three modes: create (no OrderId), read-only detail
 * (OrderId given), and completion (OrderId plus IsCompletion). OnInitializedAsync loads payment
 * methods first, then either loads the existing order (prices, and in completion mode the
 * ingredients of its linked production orders) or seeds one empty row and a default client. The UI
 * is built by hand in BuildRenderTree and its helpers; every input writes straight into _model,
 * _completeRequest, _itemsToAdjust or the selection fields. Submit reads that shared state and
 * sends either a create request or a completion request, then closes the dialog with an Ok result
 * on success.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Finance;
using Syrilix.ERP.Models.Production.PastryOrder;
using Syrilix.ERP.Models.Production.ProductionOrder;
using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Finance;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syrilix.ERP.Desk.Components.Shared;

namespace Syrilix.ERP.Desk.Components.Pages.Production;

/// <summary>
/// Razor-free component: markup comes from BuildRenderTree below, so the sequence numbers passed to
/// the builder must stay fixed constants for each source position, because Blazor diffs renders by
/// them.
/// </summary>
public class PastryOrderDialog : ComponentBase
{

	/// <summary>
	/// Supplied by the surrounding MudBlazor dialog service; Close and Cancel on it end the dialog
	/// and report the result to whoever opened it.
	/// </summary>
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter] public Guid? OrderId { get; set; }
	/// <summary>
	/// Read only once, in OnInitializedAsync, into _isCompletion; later changes to this parameter
	/// do not switch the mode.
	/// </summary>
	[Parameter] public bool IsCompletion { get; set; }

	[Inject] private IPastryOrderService PastryOrderService { get; set; } = null!;
	[Inject] private IProductionOrderService ProductionOrderService { get; set; } = null!;
	[Inject] private ICashRegisterService CashRegisterService { get; set; } = null!;
	[Inject] private IProductService ProductService { get; set; } = null!;
	[Inject] private IClientService ClientService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;

	/// <summary>
	/// The DeliveryDate set here is only a starting value: Submit overwrites it from _deliveryDate
	/// and _deliveryTime before the create request is sent.
	/// </summary>
	private CreatePastryOrderRequest _model = new CreatePastryOrderRequest { DeliveryDate = DateTime.Today.AddDays(1) };
	private Syrilix.ERP.Models.Production.PastryOrder.GetPastryOrderResponse? _existingOrder = null;
	/// <summary>
	/// Filled only in completion mode: the order id and the default balance come from
	/// LoadExistingOrderAsync, and ConsumedMaterials and PaymentWayId are added in Submit.
	/// </summary>
	private CompletePastryOrderRequest _completeRequest = new CompletePastryOrderRequest();
	/// <summary>
	/// Ingredient lines gathered from all production orders linked to the order; the completion
	/// table edits ActualQuantity on these same instances, and Submit sums them.
	/// </summary>
	private List<ProductionOrderItemDto> _itemsToAdjust = new List<ProductionOrderItemDto>();
	private List<PaymentWayDto> _paymentWays = new List<PaymentWayDto>();

	/// <summary>
	/// The date and time pickers are bound separately and only combined into one DateTime in
	/// Submit.
	/// </summary>
	private DateTime? _deliveryDate = DateTime.Today.AddDays(1);
	private TimeSpan? _deliveryTime = new TimeSpan(17, 0, 0); // 5 PM default
	private Guid? _selectedClientId = null;
	/// <summary>
	/// Shared by both payment selects: in create mode it is the method for the deposit, and in
	/// completion mode it is the method for the remaining balance.
	/// </summary>
	private Guid? _selectedPaymentWayId = null;

	private bool _isEdit = false;
	private bool _isCompletion = false;
	private bool _success = false;
	/// <summary>
	/// Guards Submit against a second run while the first is still awaiting, for example a hotkey
	/// press plus a button click; it also disables the save button.
	/// </summary>
	private bool _isSaving = false;
	/// <summary>
	/// Assigned by the component reference capture in RenderContent, so it is only set after the
	/// first render.
	/// </summary>
	private MudForm _form = null!;
	/// <summary>
	/// Unit price cache keyed by product id, filled when an existing order loads and when a row's
	/// product is picked; it is what GetProductPrice reads for display and for totals.
	/// </summary>
	private readonly Dictionary<Guid, decimal> _productPrices = new();

	protected override async Task OnInitializedAsync()
	{
		// Payment methods are loaded first in both modes, because the deposit and balance selects
		// build their options from _paymentWays.
		await LoadPaymentWaysAsync();
		if (OrderId.HasValue)
		{
			_isEdit = true;
		}

		_isCompletion = IsCompletion;

		// An existing order replaces the model contents; a new order instead gets a single blank
		// row with quantity 1 so the table is never empty.
		if (_isEdit && OrderId.HasValue)
		{
			await LoadExistingOrderAsync(OrderId.Value);
		}
		else
		{
			// Add at least one empty item row
			_model.Items.Add(new CreatePastryOrderItemRequest { Quantity = 1 });

			await LoadDefaultClientAsync();
		}
	}

	private async Task LoadDefaultClientAsync()
	{
		try
		{
			// Looks up clients by a fixed search term and preselects the first match; any failure
			// or empty result leaves the client unselected.
			var response = await ClientService.GetClientLookupAsync(new Syrilix.Shared.Models.LookupRequest { SearchTerm = "consumidor final" });
			if (response is { Status: true, Data: not null } && response.Data.Any())
			{
				// A lookup item is turned into a Guid through AsGuid before being stored as the
				// selected client.
				_selectedClientId = response.Data.First().AsGuid();
			}
		}
		catch
		{
		}
	}

	private async Task LoadPaymentWaysAsync()
	{
		try
		{
			var response = await CashRegisterService.GetPaymentWaysAsync();
			// A failed status leaves the list empty, and a successful status with null data is
			// also turned into an empty list, so the selects render with no options rather than
			// failing.
			if (response.Status)
			{
				_paymentWays = response.Data ?? new List<PaymentWayDto>();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar medios de pago", ex.Message);
		}
	}

	/// <summary>
	/// Copies the fetched order into the bound fields and into _model so the same order form can
	/// show it, then, only in completion mode, prepares the balance and the ingredient list. On a
	/// failed status or an exception it shows an error and cancels the dialog.
	/// </summary>
	private async Task LoadExistingOrderAsync(Guid id)
	{
		try
		{
			var response = await PastryOrderService.GetPastryOrderAsync(id);
			if (response.Status && response.Data != null)
			{
_existingOrder = response.Data;
			_selectedClientId = _existingOrder.ClientId;
			// The stored delivery DateTime is split into its date and its time of day, so each
			// picker shows its own part.
			_deliveryDate = _existingOrder.DeliveryDate.Date;
			_deliveryTime = _existingOrder.DeliveryDate.TimeOfDay;

				// Populate model for editing/viewing
				_model.ClientId = _existingOrder.ClientId;
				_model.DeliveryDate = _existingOrder.DeliveryDate;
				_model.IsDelivery = _existingOrder.IsDelivery;
				_model.DeliveryAddress = _existingOrder.DeliveryAddress;
				_model.TotalAmount = _existingOrder.TotalAmount;
				_model.DepositAmount = _existingOrder.DepositAmount;
				
				// Existing rows are cleared first so the blank row from a fresh model does not
				// remain next to the loaded items.
				_model.Items.Clear();
				foreach (var item in _existingOrder.Items)
				{
					_model.Items.Add(new CreatePastryOrderItemRequest
					{
						ProductId = item.ProductId,
						Quantity = item.Quantity,
						CustomizationNotes = item.CustomizationNotes
					});

					// Each price is fetched on its own; one failed lookup is ignored and only
					// leaves that product out of the cache, so its price and subtotal show as 0.
					try
					{
						var productResponse = await ProductService.GetProductAsync(item.ProductId);
						if (productResponse is { Status: true, Data: not null })
						{
							_productPrices[item.ProductId] = productResponse.Data.Price;
						}
					}
					catch { }
				}

				// If completion mode, prepare completion request properly
				if (_isCompletion)
				{
					_completeRequest.OrderId = id;
					// The balance due defaults to total minus deposit and is never negative: a
					// total of 5000 with a 2000 deposit gives 3000, while a 6000 deposit gives 0.
					_completeRequest.PaymentAmount = Math.Max(0, _existingOrder.TotalAmount - _existingOrder.DepositAmount);

					// Load consumable ingredients from all linked production orders
					_itemsToAdjust.Clear();
					foreach (var item in _existingOrder.Items)
					{
						// Only items linked to a production order contribute ingredients; items
						// without a link add nothing to the table.
						if (item.ProductionOrderId.HasValue)
						{
							var poResponse = await ProductionOrderService.GetProductionOrderAsync(item.ProductionOrderId.Value);
					if (poResponse is { Status: true, Data: not null })
					{
						foreach (var prodItem in poResponse.Data.Items ?? new List<ProductionOrderItemDto>())
						{
							// Actual consumption starts equal to the standard requirement, so an
							// unedited table reports exactly the planned quantities.
							prodItem.ActualQuantity = prodItem.RequiredQuantity;
							// The parent pastry item name is appended to the ingredient name so
							// rows from different items can be told apart in the table.
							prodItem.ProductName += $" (para {item.ProductName})";
							_itemsToAdjust.Add(prodItem);
						}
					}
						}
					}
				}
			}
			else
			{
				Snackbar.Add("No se pudo cargar el encargo.", Severity.Error);
				MudDialog.Cancel();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar encargo", ex.Message);
			MudDialog.Cancel();
		}
	}

	/// <summary>
	/// Returns 0 for any product not in the cache, including Guid.Empty for rows with no product
	/// picked yet.
	/// </summary>
	private decimal GetProductPrice(Guid productId)
	{
		return _productPrices.GetValueOrDefault(productId, 0m);
	}

	private decimal GetRowSubtotal(CreatePastryOrderItemRequest item)
	{
		// Quantity times cached unit price: a quantity of 2 at a price of 1500 gives 3000.
		return item.Quantity * GetProductPrice(item.ProductId);
	}

	/// <summary>
	/// Stores the chosen product on the row, fetches its price only if it is not cached yet, then
	/// recomputes the total. Clearing the selection resets the row to Guid.Empty, which Submit
	/// rejects in create mode.
	/// </summary>
	private async Task OnProductSelectedAsync(CreatePastryOrderItemRequest item, Guid? productId)
	{
		if (productId.HasValue)
		{
			item.ProductId = productId.Value;
			if (!_productPrices.ContainsKey(productId.Value))
			{
				try
				{
					var response = await ProductService.GetProductAsync(productId.Value);
					if (response is { Status: true, Data: not null })
					{
						_productPrices[productId.Value] = response.Data.Price;
					}
				}
				catch { }
			}
		}
		else
		{
			item.ProductId = Guid.Empty;
		}

		RecalculateTotal();
	}

	/// <summary>
	/// Only recomputes in create mode, so an existing order's total is never changed here. Any
	/// manual edit of the total field is overwritten the next time a product, quantity or row
	/// removal triggers this.
	/// </summary>
	private void RecalculateTotal()
	{
		if (!_isEdit)
		{
			// Sum of all row subtotals: rows of 2 × 1500 and 1 × 800 give a total of 3800.
			_model.TotalAmount = _model.Items.Sum(item => GetRowSubtotal(item));
		}
	}

	/// <summary>
	/// Shared save entry point for the button and the hotkey. It validates the form, then either
	/// completes the order with the ingredient and payment data or builds and sends the create
	/// request, closing the dialog with an Ok result only when the service reports success.
	/// </summary>
	private async Task Submit()
	{
		if (_isSaving) return;
		_isSaving = true;

		try
		{
			if (_form is not null)
			{
				await _form.ValidateAsync();
				// Returning here still runs the finally block, so _isSaving is reset and the user
				// can fix the form and retry.
				if (!_form.IsValid) return;
			}

			// Validate items contain selected products
			if (!_isCompletion && _model.Items.Any(i => i.ProductId == Guid.Empty))
			{
				Snackbar.Add("Debe seleccionar un producto para todos los renglones.", Severity.Warning);
				return;
			}

			if (_isCompletion)
			{
				// Build ConsumedMaterials dictionary from the ingredients table
				_completeRequest.ConsumedMaterials = _itemsToAdjust
					.GroupBy(i => i.ProductId)
					.ToDictionary(g => g.Key, g => g.Sum(i => i.ActualQuantity));

				// Pass the selected payment method for the balance payment
				_completeRequest.PaymentWayId = _selectedPaymentWayId;

				var response = await PastryOrderService.CompleteAsync(_completeRequest);
				if (response.Status)
				{
					// The service's own message takes precedence over the fixed success text.
					Snackbar.Add(response.Message ?? "Encargo entregado con éxito.", Severity.Success);
					MudDialog.Close(DialogResult.Ok(true));
				}
				else
				{
					Snackbar.Add(response.Error?.ErrorMessage ?? "Error al completar el encargo.", Severity.Error);
				}
			}
			else
			{
				// No selected client is sent as Guid.Empty rather than null.
				if (_selectedClientId.HasValue)
				{
					_model.ClientId = _selectedClientId.Value;
				}
				else
				{
					_model.ClientId = Guid.Empty;
				}
				
				// Takes the picked day at midnight and adds the picked time: a picked day with
				// 17:00 becomes that day at 17:00. A missing date falls back to today, and a
				// missing time to midnight.
				var normalizedDeliveryDate = (_deliveryDate ?? DateTime.Today).Date + (_deliveryTime ?? TimeSpan.Zero);
				_model.DeliveryDate = normalizedDeliveryDate;
				_model.PaymentWayId = _selectedPaymentWayId;
				
				var response = await PastryOrderService.CreateAsync(_model);
				if (response.Status)
				{
					Snackbar.Add(response.Message ?? "Encargo registrado con éxito.", Severity.Success);
					MudDialog.Close(DialogResult.Ok(true));
				}
				else
				{
					Snackbar.Add(response.Error?.ErrorMessage ?? "Error al registrar el encargo.", Severity.Error);
				}
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ProcessError, Severity.Error, ex.Message);
		}
		finally
		{
			_isSaving = false;
		}
	}

	/// <summary>
	/// Wrapped as a Task so it fits the Func&lt;Task&gt; signature that HotkeyHandler expects, next
	/// to Submit.
	/// </summary>
	private Task Cancel()
	{
		MudDialog.Cancel();
		return Task.CompletedTask;
	}

	/// <summary>
	/// Wraps the three section fragments in a MudDialog; the actions use sequence 349 so they come
	/// after the content range that ends at 348.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		builder.AddAttribute(1, "TitleContent", (RenderFragment)RenderTitle);
		builder.AddAttribute(16, "DialogContent", (RenderFragment)RenderContent);
		builder.AddAttribute(349, "DialogActions", (RenderFragment)RenderActions);
		builder.CloseComponent();
	}

	private void RenderTitle(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudText>(2);
		builder.AddAttribute(3, "Typo", Typo.h6);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
		{
			title.OpenComponent<MudIcon>(5);
			title.AddAttribute(6, "Icon", Icons.Material.Filled.Cake);
			title.AddAttribute(7, "Class", "mr-3 mb-n1");
			title.AddAttribute(8, "Color", Color.Primary);
			title.CloseComponent();

			// The heading text depends on the mode; completion is checked first because a
			// completion dialog is also in edit mode.
			if (_isCompletion)
			{
				title.OpenElement(9, "span");
				title.AddContent(10, "Completar y Entregar Encargo ");
				title.AddContent(11, _existingOrder?.OrderNumber);
				title.CloseElement();
			}
			else if (_isEdit)
			{
				title.OpenElement(12, "span");
				title.AddContent(13, "Detalle de Encargo ");
				title.AddContent(14, _existingOrder?.OrderNumber);
				title.CloseElement();
			}
			else
			{
				title.AddMarkupContent(15, "<span>Nuevo Encargo de Pastelería</span>");
			}
		}));
		builder.CloseComponent();
	}

	private void RenderContent(RenderTreeBuilder builder)
	{
		builder.OpenComponent<HotkeyHandler>(17);
		// Binds the dialog's save and cancel handlers to keyboard shortcuts, so Submit can be
		// reached without the button.
		builder.AddAttribute(18, "OnSave", (Func<Task>)Submit);
		builder.AddAttribute(19, "OnCancel", (Func<Task>)Cancel);
		builder.CloseComponent();

		builder.OpenComponent<MudForm>(21);
		builder.AddAttribute(22, "IsValid", _success);
		// Keeps _success in step with the form's validity through the two-way IsValid binding.
		builder.AddAttribute(23, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _success = value));
		builder.AddAttribute(24, "ChildContent", (RenderFragment)(form =>
		{
			form.OpenComponent<MudGrid>(25);
			form.AddAttribute(26, "ChildContent", (RenderFragment)(grid =>
			{
				// Completion mode swaps the whole order form for the ingredient and payment form
				// inside the same MudForm, so Submit still validates whichever fields are shown.
				if (!_isCompletion)
				{
					RenderOrderFields(grid);
				}
				else
				{
					RenderCompletionFields(grid);
				}
			}));
			form.CloseComponent();
		}));
		// Hands the MudForm instance to _form so Submit can call ValidateAsync on it.
		builder.AddComponentReferenceCapture(348, reference => _form = (MudForm)reference);
		builder.CloseComponent();
	}

	/// <summary>
	/// Builds the order form. Every input is disabled when _isEdit is set, which turns the dialog
	/// into a read-only detail view. In create mode it shows the editable deposit, and the deposit
	/// payment select once the deposit is above zero; in detail mode it shows the stored deposit.
	/// </summary>
	private void RenderOrderFields(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(27);
		builder.AddAttribute(28, "xs", 12);
		builder.AddAttribute(29, "md", 6);
		builder.AddAttribute(30, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<ClientAutocomplete>(31);
			item.AddAttribute(32, "Label", "Cliente");
			// Disabled in edit mode, so the client of an existing order cannot be changed here.
			item.AddAttribute(33, "Disabled", _isEdit);
			item.AddAttribute(34, "SelectedClientId", _selectedClientId);
			item.AddAttribute(35, "SelectedClientIdChanged", EventCallback.Factory.Create<Guid?>(this, value => _selectedClientId = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(36);
		builder.AddAttribute(37, "xs", 12);
		builder.AddAttribute(38, "md", 3);
		builder.AddAttribute(39, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudDatePicker>(40);
			item.AddAttribute(41, "Label", "Fecha de Entrega/Retiro");
			item.AddAttribute(42, "Required", true);
			item.AddAttribute(43, "Disabled", _isEdit);
			item.AddAttribute(44, "Variant", Variant.Outlined);
			item.AddAttribute(45, "Margin", Margin.Dense);
			item.AddAttribute(46, "Date", _deliveryDate);
			item.AddAttribute(47, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => _deliveryDate = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(49);
		builder.AddAttribute(50, "xs", 12);
		builder.AddAttribute(51, "md", 3);
		builder.AddAttribute(52, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudTimePicker>(53);
			item.AddAttribute(54, "Label", "Hora de Entrega");
			item.AddAttribute(55, "Required", true);
			item.AddAttribute(56, "Disabled", _isEdit);
			item.AddAttribute(57, "Variant", Variant.Outlined);
			item.AddAttribute(58, "Margin", Margin.Dense);
			item.AddAttribute(59, "Time", _deliveryTime);
			item.AddAttribute(60, "TimeChanged", EventCallback.Factory.Create<TimeSpan?>(this, value => _deliveryTime = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(61);
		builder.AddAttribute(62, "xs", 12);
		builder.AddAttribute(63, "md", 3);
		builder.AddAttribute(64, "Class", "d-flex align-center");
		builder.AddAttribute(65, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudSwitch<bool>>(66);
			item.AddAttribute(67, "Label", "Envío a Domicilio");
			item.AddAttribute(68, "Color", Color.Primary);
			item.AddAttribute(69, "Disabled", _isEdit);
			item.AddAttribute(70, "Value", _model.IsDelivery);
			item.AddAttribute(71, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.IsDelivery = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(73);
		builder.AddAttribute(74, "xs", 12);
		builder.AddAttribute(75, "md", 9);
		builder.AddAttribute(76, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudTextField<string>>(77);
			item.AddAttribute(78, "Label", "Dirección de Entrega");
			// The address can only be entered when delivery is switched on, and it is required
			// only in that case; it stays locked in edit mode either way.
			item.AddAttribute(79, "Disabled", !_model.IsDelivery || _isEdit);
			item.AddAttribute(80, "Required", _model.IsDelivery);
			item.AddAttribute(81, "Variant", Variant.Outlined);
			item.AddAttribute(82, "Margin", Margin.Dense);
			item.AddAttribute(83, "Value", _model.DeliveryAddress);
			item.AddAttribute(84, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.DeliveryAddress = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(85);
		builder.AddAttribute(86, "xs", 12);
		builder.AddAttribute(87, "md", 4);
		builder.AddAttribute(88, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudNumericField<decimal>>(89);
			item.AddAttribute(90, "Label", "Monto Total Pactado");
			item.AddAttribute(91, "Format", "C2");
			item.AddAttribute(92, "Step", 0.01m);
			item.AddAttribute(93, "Required", true);
			item.AddAttribute(94, "Disabled", _isEdit);
			item.AddAttribute(95, "Variant", Variant.Outlined);
			item.AddAttribute(96, "Margin", Margin.Dense);
			item.AddAttribute(97, "HelperText", "Sumatoria automática de productos (editable)");
			item.AddAttribute(98, "Value", _model.TotalAmount);
			// Writing the total by hand is allowed, but RecalculateTotal replaces it after any
			// later product or quantity change.
			item.AddAttribute(99, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _model.TotalAmount = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		if (!_isEdit)
		{
			builder.OpenComponent<MudItem>(100);
			builder.AddAttribute(101, "xs", 12);
			builder.AddAttribute(102, "md", 4);
			builder.AddAttribute(103, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudNumericField<decimal>>(104);
				item.AddAttribute(105, "Label", "Seña / Anticipo");
				item.AddAttribute(106, "Format", "C2");
				item.AddAttribute(107, "Min", 0m);
				// The deposit is capped at the current total, and the cap follows the total on
				// each render.
				item.AddAttribute(108, "Max", _model.TotalAmount);
				item.AddAttribute(109, "Variant", Variant.Outlined);
				item.AddAttribute(110, "Margin", Margin.Dense);
				item.AddAttribute(111, "Value", _model.DepositAmount);
				item.AddAttribute(112, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _model.DepositAmount = value));
				item.CloseComponent();
			}));
			builder.CloseComponent();

			// The payment select appears only after a deposit above zero is entered, because the
			// value change triggers a re-render that re-evaluates this condition.
			if (_model.DepositAmount > 0)
			{
				builder.OpenComponent<MudItem>(113);
				builder.AddAttribute(114, "xs", 12);
				builder.AddAttribute(115, "md", 4);
				builder.AddAttribute(116, "ChildContent", (RenderFragment)(item => RenderPaymentWaySelect(item, "Medio de Pago de la Seña")));
				builder.CloseComponent();
			}
		}
		else
		{
			builder.OpenComponent<MudItem>(129);
			builder.AddAttribute(130, "xs", 12);
			builder.AddAttribute(131, "md", 4);
			builder.AddAttribute(132, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudNumericField<decimal>>(133);
				// Shows the deposit already recorded on the loaded order, or 0 if it has not
				// loaded, and is read-only.
				item.AddAttribute(134, "Value", _existingOrder?.DepositAmount ?? 0m);
				item.AddAttribute(135, "Label", "Seña Abonada");
				item.AddAttribute(136, "Format", "C2");
				item.AddAttribute(137, "ReadOnly", true);
				item.AddAttribute(138, "Variant", Variant.Outlined);
				item.AddAttribute(139, "Margin", Margin.Dense);
				item.CloseComponent();
			}));
			builder.CloseComponent();
		}

		builder.OpenComponent<MudItem>(140);
		builder.AddAttribute(141, "xs", 12);
		builder.AddAttribute(142, "Class", "mt-4");
		builder.AddAttribute(143, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenElement(144, "div");
			item.AddAttribute(145, "class", "d-flex justify-between align-center mb-2");
			item.OpenComponent<MudText>(146);
			item.AddAttribute(147, "Typo", Typo.subtitle1);
			item.AddAttribute(148, "Class", "font-bold");
			item.AddAttribute(149, "ChildContent", (RenderFragment)(text => text.AddContent(150, "Productos & Encargos del Cliente")));
			item.CloseComponent();
			item.CloseElement();

			RenderItemsTable(item);
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Table bound directly to _model.Items, so adding or removing rows in the footer or action
	/// buttons changes the list that Submit sends.
	/// </summary>
	private void RenderItemsTable(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudTable<CreatePastryOrderItemRequest>>(152);
		builder.AddAttribute(153, "Items", _model.Items);
		builder.AddAttribute(154, "Dense", true);
		builder.AddAttribute(155, "Hover", true);
		builder.AddAttribute(156, "Bordered", true);
		builder.AddAttribute(157, "Elevation", 1);
		builder.AddAttribute(158, "Outlined", true);
		builder.AddAttribute(159, "HeaderContent", (RenderFragment)(header =>
		{
			header.OpenComponent<MudTh>(160);
			header.AddAttribute(161, "Style", "width: 30%;");
			header.AddAttribute(162, "ChildContent", (RenderFragment)(cell => cell.AddContent(163, "Torta / Pastel Base")));
			header.CloseComponent();

			header.OpenComponent<MudTh>(165);
			header.AddAttribute(166, "Style", "width: 12%;");
			header.AddAttribute(167, "ChildContent", (RenderFragment)(cell => cell.AddContent(168, "Cantidad")));
			header.CloseComponent();

			header.OpenComponent<MudTh>(170);
			header.AddAttribute(171, "Style", "width: 15%; text-align: right;");
			header.AddAttribute(172, "ChildContent", (RenderFragment)(cell => cell.AddContent(173, "Precio Unit.")));
			header.CloseComponent();

			header.OpenComponent<MudTh>(175);
			header.AddAttribute(176, "Style", "width: 15%; text-align: right;");
			header.AddAttribute(177, "ChildContent", (RenderFragment)(cell => cell.AddContent(178, "Subtotal")));
			header.CloseComponent();

			header.OpenComponent<MudTh>(180);
			header.AddAttribute(181, "Style", "width: 23%;");
			header.AddAttribute(182, "ChildContent", (RenderFragment)(cell => cell.AddContent(183, "Notas de Decoración")));
			header.CloseComponent();

			header.OpenComponent<MudTh>(185);
			header.AddAttribute(186, "Style", "width: 5%;");
			header.AddAttribute(187, "ChildContent", (RenderFragment)(cell => cell.AddContent(188, "Acciones")));
			header.CloseComponent();
		}));
		builder.AddAttribute(189, "RowTemplate", (RenderFragment<CreatePastryOrderItemRequest>)(context => row =>
		{
			row.OpenComponent<MudTd>(190);
			row.AddAttribute(191, "ChildContent", (RenderFragment)(cell =>
			{
				cell.OpenComponent<ProductAutocomplete>(192);
				cell.AddAttribute(193, "SelectedProductId", (Guid?)context.ProductId);
				// The handler returns the Task from OnProductSelectedAsync, so the component
				// re-renders after the price fetch finishes and the price and subtotal cells
				// update.
				cell.AddAttribute(194, "SelectedProductIdChanged", EventCallback.Factory.Create<Guid?>(this, id => OnProductSelectedAsync(context, id)));
				cell.AddAttribute(195, "Label", "Seleccionar Producto");
				// Restricts the product search to one product type code.
				cell.AddAttribute(196, "ProductTypeCodes", (IEnumerable<string>)new[] { "FinishedProduct" });
				cell.AddAttribute(197, "Disabled", _isEdit);
				cell.AddAttribute(198, "Variant", Variant.Outlined);
				cell.AddAttribute(199, "Dense", true);
				cell.AddAttribute(200, "Margin", Margin.Dense);
				cell.CloseComponent();
			}));
			row.CloseComponent();

			row.OpenComponent<MudTd>(202);
			row.AddAttribute(203, "ChildContent", (RenderFragment)(cell =>
			{
				cell.OpenComponent<MudNumericField<decimal>>(204);
				cell.AddAttribute(205, "Value", context.Quantity);
				// Each quantity change updates the row and then the total in create mode.
				cell.AddAttribute(206, "ValueChanged", EventCallback.Factory.Create<decimal>(this, (decimal val) =>
				{
					context.Quantity = val;
					RecalculateTotal();
				}));
				cell.AddAttribute(207, "Min", 1m);
				cell.AddAttribute(208, "Required", true);
				cell.AddAttribute(209, "Disabled", _isEdit);
				cell.AddAttribute(210, "Variant", Variant.Outlined);
				cell.AddAttribute(211, "Margin", Margin.Dense);
				cell.CloseComponent();
			}));
			row.CloseComponent();

			row.OpenComponent<MudTd>(213);
			row.AddAttribute(214, "Style", "text-align: right; font-weight: 500;");
			// Formatted as currency with the current culture; products without a cached price show
			// 0.
			row.AddAttribute(215, "ChildContent", (RenderFragment)(cell => cell.AddContent(216, GetProductPrice(context.ProductId).ToString("C2"))));
			row.CloseComponent();

			row.OpenComponent<MudTd>(218);
			row.AddAttribute(219, "Style", "text-align: right; font-weight: bold;");
			row.AddAttribute(220, "Class", "text-primary");
			row.AddAttribute(221, "ChildContent", (RenderFragment)(cell => cell.AddContent(222, GetRowSubtotal(context).ToString("C2"))));
			row.CloseComponent();

			row.OpenComponent<MudTd>(224);
			row.AddAttribute(225, "ChildContent", (RenderFragment)(cell =>
			{
				cell.OpenComponent<MudTextField<string>>(226);
				cell.AddAttribute(227, "Placeholder", "Sabor, Relleno, Deco, etc.");
				cell.AddAttribute(228, "Disabled", _isEdit);
				cell.AddAttribute(229, "Variant", Variant.Outlined);
				cell.AddAttribute(230, "Margin", Margin.Dense);
				cell.AddAttribute(231, "Value", context.CustomizationNotes);
				cell.AddAttribute(232, "ValueChanged", EventCallback.Factory.Create<string>(this, value => context.CustomizationNotes = value));
				cell.CloseComponent();
			}));
			row.CloseComponent();

			row.OpenComponent<MudTd>(234);
			row.AddAttribute(235, "ChildContent", (RenderFragment)(cell =>
			{
				cell.OpenComponent<MudIconButton>(236);
				cell.AddAttribute(237, "Icon", Icons.Material.Filled.Delete);
				cell.AddAttribute(238, "Color", Color.Error);
				cell.AddAttribute(239, "Size", Size.Small);
				// Disabled while only one row is left, so the order keeps at least one row.
				cell.AddAttribute(240, "Disabled", _isEdit || _model.Items.Count <= 1);
				cell.AddAttribute(241, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
				{
					// Removes this exact row instance and recomputes the total without it.
					_model.Items.Remove(context);
					RecalculateTotal();
				}));
				cell.CloseComponent();
			}));
			row.CloseComponent();
		}));
		builder.AddAttribute(242, "FooterContent", (RenderFragment)(footer =>
		{
			// Adding rows is only offered in create mode.
			if (!_isEdit)
			{
				footer.OpenComponent<MudTd>(243);
				footer.AddAttribute(244, "colspan", "6");
				footer.AddAttribute(245, "ChildContent", (RenderFragment)(cell =>
				{
					cell.OpenComponent<MudButton>(246);
					cell.AddAttribute(247, "StartIcon", Icons.Material.Filled.Add);
					cell.AddAttribute(248, "Color", Color.Primary);
					cell.AddAttribute(249, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
					{
						// No recalculation is needed here: the new row has no product, so its
						// subtotal is 0 and the total does not change.
						_model.Items.Add(new CreatePastryOrderItemRequest { Quantity = 1 });
					}));
					cell.AddAttribute(250, "ChildContent", (RenderFragment)(text => text.AddContent(251, "Agregar Producto")));
					cell.CloseComponent();
				}));
				footer.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Builds the completion form: an editable ingredient table over _itemsToAdjust, the balance
	/// amount with its payment select, a lot number and notes, all writing into _completeRequest or
	/// the ingredient DTOs.
	/// </summary>
	private void RenderCompletionFields(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(252);
		builder.AddAttribute(253, "xs", 12);
		builder.AddAttribute(254, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudAlert>(255);
			item.AddAttribute(256, "Severity", Severity.Info);
			item.AddAttribute(257, "Class", "mb-3");
			item.AddAttribute(258, "ChildContent", (RenderFragment)(text => text.AddContent(259, "Ajuste los insumos y materias primas consumidos realmente para la elaboración de este pastel personalizado.")));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(260);
		builder.AddAttribute(261, "xs", 12);
		builder.AddAttribute(262, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudTable<ProductionOrderItemDto>>(263);
			item.AddAttribute(264, "Items", _itemsToAdjust);
			item.AddAttribute(265, "Dense", true);
			item.AddAttribute(266, "Hover", true);
			item.AddAttribute(267, "Elevation", 0);
			item.AddAttribute(268, "Outlined", true);
			item.AddAttribute(269, "HeaderContent", (RenderFragment)(header =>
			{
				header.OpenComponent<MudTh>(270);
				header.AddAttribute(271, "ChildContent", (RenderFragment)(cell => cell.AddContent(272, "Ingrediente")));
				header.CloseComponent();

				header.OpenComponent<MudTh>(274);
				header.AddAttribute(275, "Style", "width: 150px;");
				header.AddAttribute(276, "ChildContent", (RenderFragment)(cell => cell.AddContent(277, "Req. Estándar")));
				header.CloseComponent();

				header.OpenComponent<MudTh>(279);
				header.AddAttribute(280, "Style", "width: 180px;");
				header.AddAttribute(281, "ChildContent", (RenderFragment)(cell => cell.AddContent(282, "Consumo Real")));
				header.CloseComponent();
			}));
			item.AddAttribute(283, "RowTemplate", (RenderFragment<ProductionOrderItemDto>)(context => row =>
			{
				row.OpenComponent<MudTd>(284);
				row.AddAttribute(285, "ChildContent", (RenderFragment)(cell => cell.AddContent(286, context.ProductName)));
				row.CloseComponent();

				row.OpenComponent<MudTd>(288);
				row.AddAttribute(289, "ChildContent", (RenderFragment)(cell => cell.AddContent(290, UnitHelper.FormatQuantity(context.RequiredQuantity, null))));
				row.CloseComponent();

				row.OpenComponent<MudTd>(292);
				row.AddAttribute(293, "ChildContent", (RenderFragment)(cell =>
				{
					cell.OpenComponent<MudNumericField<decimal>>(294);
					cell.AddAttribute(295, "Min", 0m);
					cell.AddAttribute(296, "Variant", Variant.Outlined);
					cell.AddAttribute(297, "Margin", Margin.Dense);
					cell.AddAttribute(298, "Value", context.ActualQuantity);
					// Writes into the same DTO instance held in _itemsToAdjust, which is what
					// Submit groups into ConsumedMaterials.
					cell.AddAttribute(299, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => context.ActualQuantity = value));
					cell.CloseComponent();
				}));
				row.CloseComponent();
			}));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(300);
		builder.AddAttribute(301, "xs", 12);
		builder.AddAttribute(302, "md", 6);
		builder.AddAttribute(303, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudNumericField<decimal>>(304);
			item.AddAttribute(305, "Label", "Cobrar Saldo Restante");
			item.AddAttribute(306, "Format", "C2");
			item.AddAttribute(307, "Min", 0m);
			item.AddAttribute(308, "Variant", Variant.Outlined);
			item.AddAttribute(309, "Margin", Margin.Dense);
			item.AddAttribute(310, "Value", _completeRequest.PaymentAmount);
			item.AddAttribute(311, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _completeRequest.PaymentAmount = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		// The balance payment select is shown only while there is something left to charge;
		// setting the amount to 0 hides it.
		if (_completeRequest.PaymentAmount > 0)
		{
			builder.OpenComponent<MudItem>(312);
			builder.AddAttribute(313, "xs", 12);
			builder.AddAttribute(314, "md", 6);
			builder.AddAttribute(315, "ChildContent", (RenderFragment)(item => RenderPaymentWaySelect(item, "Medio de Pago del Saldo")));
			builder.CloseComponent();
		}

		builder.OpenComponent<MudItem>(328);
		builder.AddAttribute(329, "xs", 12);
		builder.AddAttribute(330, "md", 6);
		builder.AddAttribute(331, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudTextField<string>>(332);
			item.AddAttribute(333, "Label", "Nro de Lote (Trazabilidad)");
			item.AddAttribute(334, "Variant", Variant.Outlined);
			item.AddAttribute(335, "Margin", Margin.Dense);
			item.AddAttribute(336, "Value", _completeRequest.LotNumber);
			item.AddAttribute(337, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _completeRequest.LotNumber = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(338);
		builder.AddAttribute(339, "xs", 12);
		builder.AddAttribute(340, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudTextField<string>>(341);
			item.AddAttribute(342, "Label", "Observaciones del Cocinado / Entrega");
			item.AddAttribute(343, "Lines", 2);
			item.AddAttribute(344, "Variant", Variant.Outlined);
			item.AddAttribute(345, "Margin", Margin.Dense);
			item.AddAttribute(346, "Value", _completeRequest.Notes);
			item.AddAttribute(347, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _completeRequest.Notes = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Used for both the deposit and the balance select, under different parents, so its fixed
	/// sequence numbers 117 to 128 do not collide. Options come from _paymentWays and write to the
	/// shared _selectedPaymentWayId; with no loaded methods the select has no options.
	/// </summary>
	private void RenderPaymentWaySelect(RenderTreeBuilder builder, string label)
	{
		builder.OpenComponent<MudSelect<Guid?>>(117);
		builder.AddAttribute(118, "Label", label);
		builder.AddAttribute(119, "Variant", Variant.Outlined);
		builder.AddAttribute(120, "Required", true);
		builder.AddAttribute(121, "Margin", Margin.Dense);
		builder.AddAttribute(122, "Value", _selectedPaymentWayId);
		builder.AddAttribute(123, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => _selectedPaymentWayId = value));
		builder.AddAttribute(124, "ChildContent", (RenderFragment)(options =>
		{
			foreach (var way in _paymentWays)
			{
				options.OpenComponent<MudSelectItem<Guid?>>(125);
				options.AddAttribute(126, "Value", (Guid?)way.Id);
				options.AddAttribute(127, "ChildContent", (RenderFragment)(text => text.AddContent(128, way.PaymentWayName)));
				options.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}

	private void RenderActions(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(350);
		builder.AddAttribute(351, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
		builder.AddAttribute(352, "ChildContent", (RenderFragment)(text => text.AddContent(353, "Cancelar")));
		builder.CloseComponent();

		// The save button is offered in create and completion modes only; the plain detail view
		// can only be closed.
		if (!_isEdit || _isCompletion)
		{
			builder.OpenComponent<MudButton>(354);
			builder.AddAttribute(355, "Color", Color.Primary);
			builder.AddAttribute(356, "Variant", Variant.Filled);
			builder.AddAttribute(357, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
			// Disabled while a submit is in progress, matching the _isSaving guard in Submit.
			builder.AddAttribute(358, "Disabled", _isSaving);
			builder.AddAttribute(359, "ChildContent", (RenderFragment)(text =>
			{
				if (_isCompletion)
				{
					text.AddMarkupContent(360, "<span>Finalizar y Entregar</span>");
				}
				else
				{
					text.AddMarkupContent(361, "<span>Guardar Encargo</span>");
				}
			}));
			builder.CloseComponent();
		}
	}
}
