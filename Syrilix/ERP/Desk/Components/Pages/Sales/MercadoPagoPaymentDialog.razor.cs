/*
 * Shows a modal that waits for a Mercado Pago QR payment and returns the approved payment to
 * whoever opened the dialog. OnInitialized starts a background loop that asks
 * IMercadoPagoBlazorService for the payment by ExternalReference every two seconds. An approved
 * payment closes the dialog with that payment as its result. A rejected or cancelled payment
 * switches the view to an error state. The cashier can stop polling and type a payment ID by hand,
 * or go back to polling. All of these paths share _status, _isPolling and _cts, and
 * BuildRenderTree picks which markup to show from those same fields.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Payment;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

/// <summary>
/// The component writes its markup through BuildRenderTree and owns a CancellationTokenSource,
/// which is why it implements IDisposable.
/// </summary>
public class MercadoPagoPaymentDialog : ComponentBase, IDisposable
{
	/// <summary>
	/// Added as an attribute with no value to each plain element, so the component's scoped CSS
	/// rules match only this dialog's markup.
	/// </summary>
	private const string ScopeId = "b-uxc0ao2hej";

	/// <summary>
	/// Supplied by the enclosing MudBlazor dialog; Cerrar and Cancel use it to end the dialog with
	/// or without a result.
	/// </summary>
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = null!;

	/// <summary>
	/// The key sent on every status query; it is also shown under the total as "Ref:".
	/// </summary>
	[Parameter]
	public string ExternalReference { get; set; } = string.Empty;

	/// <summary>
	/// Shown as the total, and copied into TransactionAmount when a payment is confirmed by hand.
	/// </summary>
	[Parameter]
	public decimal Monto { get; set; }

	[Parameter]
	public string PosId { get; set; } = string.Empty;

	/// <summary>
	/// Shown in bold inside the waiting message.
	/// </summary>
	[Parameter]
	public string PosName { get; set; } = string.Empty;

	[Inject]
	private IMercadoPagoBlazorService MercadoPagoService { get; set; } = null!;

	/// <summary>
	/// Drives both render methods; it starts as Waiting and polling moves it only to Success or
	/// Error.
	/// </summary>
	private MercadoPagoQrStatus _status = MercadoPagoQrStatus.Waiting;
	/// <summary>
	/// Filled by an approved poll or by manual confirmation; Cerrar passes it back only when
	/// _status is Success.
	/// </summary>
	private GetMercadoPagoPaymentResponse? _result;
	private string _errorMessage = string.Empty;
	/// <summary>
	/// The loop reads this flag before each pass and again before each delay, so clearing it ends
	/// polling after the current step.
	/// </summary>
	private bool _isPolling = false;
	/// <summary>
	/// One source per polling run. ConfirmarManualmente and Cancel cancel it, and
	/// VolverDeConfirmacionManual replaces it before polling starts again.
	/// </summary>
	private CancellationTokenSource? _cts;

	// Manual confirmation UI
	private bool _mostrarInputManual = false;
	/// <summary>
	/// Bound to the manual ID text field; it is parsed only on confirmation.
	/// </summary>
	private string _manualPaymentIdStr = string.Empty;
	/// <summary>
	/// Non-null while the entered ID fails validation; the text field shows it as its error text.
	/// </summary>
	private string? _validationError = null;

	/// <summary>
	/// The token source must exist before StartPaymentPolling, because that method reads _cts with
	/// the null-forgiving operator.
	/// </summary>
	protected override void OnInitialized()
	{
		_cts = new CancellationTokenSource();
		StartPaymentPolling();
	}

	/// <summary>
	/// Resets the view to Waiting and starts the loop without awaiting it, so initialisation and
	/// rendering never block on the network.
	/// </summary>
	private void StartPaymentPolling()
	{
		_isPolling = true;
		_status = MercadoPagoQrStatus.Waiting;

		// The task is discarded on purpose; the loop handles its own exceptions and renders
		// through InvokeAsync.
		_ = PollPaymentStatusAsync(_cts!.Token);
	}

	/// <summary>
	/// Runs until a final status arrives, polling is switched off, or the token is cancelled. Any
	/// response that is not approved, rejected or cancelled leaves the dialog in Waiting and leads
	/// to another query two seconds later.
	/// </summary>
	private async Task PollPaymentStatusAsync(CancellationToken ct)
	{
		// Both conditions are needed: Dispose and ConfirmarManualmente clear the flag and cancel
		// the token, and either one stops the next pass.
		while (_isPolling && !ct.IsCancellationRequested)
		{
			try
			{
				// If a cancelled token makes this call throw, the general catch below logs the
				// error, and the cleared flag then ends the loop.
				var response = await MercadoPagoService.GetPaymentStatusByExternalReferenceAsync(ExternalReference, ct);

				// A failed service response or a missing payment is treated like "not paid yet"
				// and the loop keeps polling.
				if (response.Status && response.Data != null)
				{
					var payment = response.Data;

					// The payment status strings are compared exactly, so a value in different
					// letter case does not match any branch.
					if (payment.Status == "approved")
					{
						_status = MercadoPagoQrStatus.Success;
						_result = payment;
						_isPolling = false;

						await InvokeAsync(StateHasChanged);
						// Keeps the success receipt visible for 1.5 seconds before closing. If the
						// token is cancelled during this wait, the exception is caught below and
						// the loop ends without calling Cerrar.
						await Task.Delay(1500, ct);
						Cerrar();
						break;
					}
					else if (payment.Status == "rejected" || payment.Status == "cancelled")
					{
						_status = MercadoPagoQrStatus.Error;
						// Prefers the detail text over the bare status; for example, a null
						// StatusDetail with Status "rejected" gives "El pago fue rejected."
						_errorMessage = $"El pago fue {payment.StatusDetail ?? payment.Status}.";
						_isPolling = false;
						await InvokeAsync(StateHasChanged);
						break;
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged to the console and do not end the loop, so a single failed
				// request is retried on the next pass.
				Console.WriteLine($"Error transitorio de polling MP: {ex.Message}");
			}

			// Renders after every pass, because the loop runs outside the renderer's
			// synchronisation context.
			await InvokeAsync(StateHasChanged);
			// Skips the wait once a final status has cleared the flag, so the loop exits right
			// away.
			if (_isPolling)
			{
				try
				{
					await Task.Delay(2000, ct);
				}
				catch (TaskCanceledException)
				{
					// A cancellation during the wait ends the loop at once instead of sending one
					// more query.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Stops polling before showing the ID input, so a late poll cannot switch the view to Success
	/// or Error while the cashier is typing.
	/// </summary>
	private void ConfirmarManualmente()
	{
		_isPolling = false;
		_cts?.Cancel();
		_mostrarInputManual = true;
		StateHasChanged();
	}

	/// <summary>
	/// Checks the typed ID and, if it is valid, closes the dialog with a made-up approved result.
	/// For example, "" or "   " gives the "required" message, "0", "-5" or "12a" gives the
	/// "positive integer" message, and "12345" becomes PaymentId 12345.
	/// </summary>
	private void ConfirmarManualConId()
	{
		if (string.IsNullOrWhiteSpace(_manualPaymentIdStr))
		{
			_validationError = "El ID de pago es requerido.";
			return;
		}

		// TryParse rejects anything outside the long range, and the second test rejects zero and
		// negative numbers.
		if (!long.TryParse(_manualPaymentIdStr, out long paymentId) || paymentId <= 0)
		{
			_validationError = "El ID de pago debe ser un número entero positivo válido.";
			return;
		}

		// Clears any earlier message so the field no longer shows an error state.
		_validationError = null;

		// Confirmamos e inyectamos el ID
		_result = new GetMercadoPagoPaymentResponse
		{
			Success = true,
			Status = "approved",
			PaymentId = paymentId,
			TransactionAmount = Monto,
			ExternalReference = ExternalReference,
			ErrorMessage = "Confirmado manualmente por el cajero con ID provisto"
		};

		// _status must be Success and _result must be set before Cerrar runs, or Cerrar cancels
		// the dialog instead of returning the result.
		_status = MercadoPagoQrStatus.Success;
		_mostrarInputManual = false;
		StateHasChanged();
		Cerrar();
	}

	/// <summary>
	/// Enter confirms the manual ID while that input is open, and closes the dialog in Success or
	/// Error. In Waiting it does nothing.
	/// </summary>
	private void HandleDialogKeyDown(KeyboardEventArgs e)
	{
		if (e.Key == "Enter" || e.Key == "NumpadEnter")
		{
			if (_mostrarInputManual)
			{
				ConfirmarManualConId();
			}
			else if (_status == MercadoPagoQrStatus.Success || _status == MercadoPagoQrStatus.Error)
			{
				Cerrar();
			}
		}
	}

	/// <summary>
	/// The field is Immediate, so _manualPaymentIdStr already holds the typed text when Enter is
	/// handled.
	/// </summary>
	private void HandleManualKeyDown(KeyboardEventArgs e)
	{
		if (e.Key == "Enter" || e.Key == "NumpadEnter")
		{
			ConfirmarManualConId();
		}
	}

	/// <summary>
	/// Handles Enter on key release as well, through the same validation and confirmation path as
	/// key down.
	/// </summary>
	private void HandleManualKeyUp(KeyboardEventArgs e)
	{
		if (e.Key == "Enter" || e.Key == "NumpadEnter")
		{
			ConfirmarManualConId();
		}
	}

	/// <summary>
	/// Clears the manual input state and starts a fresh polling run. A new token source is needed
	/// because the previous one was cancelled when manual entry began.
	/// </summary>
	private void VolverDeConfirmacionManual()
	{
		_mostrarInputManual = false;
		_manualPaymentIdStr = string.Empty;
		_validationError = null;
		_cts = new CancellationTokenSource();
		StartPaymentPolling();
		StateHasChanged();
	}

	/// <summary>
	/// Stops polling and ends the dialog with no result, whatever the current status.
	/// </summary>
	private void Cancel()
	{
		_isPolling = false;
		_cts?.Cancel();
		MudDialog.Cancel();
	}

	/// <summary>
	/// Returns the payment only on Success with a result; an Error status, or Success without a
	/// result, cancels the dialog.
	/// </summary>
	private void Cerrar()
	{
		if (_status == MercadoPagoQrStatus.Success && _result != null)
		{
			MudDialog.Close(DialogResult.Ok(_result));
		}
		else
		{
			MudDialog.Cancel();
		}
	}

	/// <summary>
	/// Clears the flag and cancels before disposing, so a running loop stops at its next check or
	/// during its current wait.
	/// </summary>
	public void Dispose()
	{
		_isPolling = false;
		_cts?.Cancel();
		_cts?.Dispose();
	}

	/// <summary>
	/// Wraps the two fragments in a MudDialog. Sequence numbers are fixed literals: content uses 4
	/// to 159 and actions start at 160, so the numbers never overlap between renders.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		builder.AddComponentParameter(1, "Class", "mp-payment-dialog");
		// Sends key presses anywhere in the dialog to HandleDialogKeyDown, which lets Enter work
		// without clicking a button.
		builder.AddComponentParameter(2, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleDialogKeyDown));
		builder.AddComponentParameter(3, "DialogContent", (RenderFragment)RenderDialogContent);
		builder.AddComponentParameter(160, "DialogActions", (RenderFragment)RenderDialogActions);
		builder.CloseComponent();
	}

	/// <summary>
	/// Picks one body from the state, checking the manual input flag before _status. The total and
	/// the reference are drawn below every body.
	/// </summary>
	private void RenderDialogContent(RenderTreeBuilder builder)
	{
		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "d-flex flex-column align-center py-6 px-4 mp-dialog-container");
		builder.AddAttribute(6, ScopeId);

		// Manual entry comes first, so it replaces the status view even though _status is still
		// Waiting underneath.
		if (_mostrarInputManual)
		{
			builder.OpenElement(7, "div");
			builder.AddAttribute(8, "class", "mp-icon-wrapper mb-4");
			builder.AddAttribute(9, ScopeId);
			builder.OpenComponent<MudIcon>(10);
			builder.AddComponentParameter(11, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 3.01H3c-1.1 0-2 .9-2 2V9h2V4.99h18v14.03H3V15H1v4.01c0 1.1.9 1.98 2 1.98h18c1.1 0 2-.88 2-1.98v-14c0-1.11-.9-2-2-2zM11 16l4-4-4-4v3H1v2h10v3z\"/>");
			builder.AddComponentParameter(12, "Size", Size.Large);
			builder.AddComponentParameter(13, "Color", Color.Success);
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenComponent<MudText>(15);
			builder.AddComponentParameter(16, "Typo", Typo.h6);
			builder.AddComponentParameter(17, "Align", Align.Center);
			builder.AddComponentParameter(18, "Class", "mp-title font-bold");
			builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, "Ingreso Manual de ID")));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(22);
			builder.AddComponentParameter(23, "Typo", Typo.body2);
			builder.AddComponentParameter(24, "Align", Align.Center);
			builder.AddComponentParameter(25, "Class", "mp-subtitle mt-2");
			builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(27, "Ingrese el ID de pago numérico provisto por el cliente o desde la aplicación de Mercado Pago.")));
			builder.CloseComponent();

			builder.OpenElement(28, "div");
			builder.AddAttribute(29, "class", "mt-6 w-100");
			builder.AddAttribute(30, ScopeId);
			builder.OpenComponent<MudTextField<string>>(31);
			builder.AddComponentParameter(32, "Label", "ID de Pago (Mercado Pago)");
			builder.AddComponentParameter(33, "Variant", Variant.Outlined);
			builder.AddComponentParameter(34, "AutoFocus", true);
			// Immediate updates the bound value on every keystroke instead of on blur, so the
			// Enter handlers and the Confirm button's disabled state see the current text.
			builder.AddComponentParameter(35, "Immediate", true);
			builder.AddComponentParameter(36, "Error", !string.IsNullOrEmpty(_validationError));
			builder.AddComponentParameter(37, "ErrorText", _validationError);
			builder.AddComponentParameter(38, "HelperText", "Ingrese sólo números");
			builder.AddComponentParameter(39, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleManualKeyDown));
			builder.AddComponentParameter(40, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleManualKeyUp));
			builder.AddComponentParameter(41, "Class", "mt-2");
			builder.AddComponentParameter(42, "Value", _manualPaymentIdStr);
			// Two-way binding is wired by hand: the callback stores each new value, and the next
			// render sends it back as Value.
			builder.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _manualPaymentIdStr = value));
			builder.CloseComponent();
			builder.CloseElement();
		}
		else if (_status == MercadoPagoQrStatus.Waiting)
		{
			// Waiting view: QR icon, prompt and point-of-sale name.
			builder.OpenElement(44, "div");
			builder.AddAttribute(45, "class", "mp-icon-wrapper pulse-animation mb-4");
			builder.AddAttribute(46, ScopeId);
			builder.OpenComponent<MudIcon>(47);
			builder.AddComponentParameter(48, "Icon", "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M9.5,6.5v3h-3v-3H9.5 M11,5H5v6h6V5L11,5z M9.5,14.5v3h-3v-3H9.5 M11,13H5v6h6V13L11,13z M17.5,6.5v3h-3v-3H17.5 M19,5h-6v6 h6V5L19,5z M13,13h1.5v1.5H13V13z M14.5,14.5H16V16h-1.5V14.5z M16,13h1.5v1.5H16V13z M13,16h1.5v1.5H13V16z M14.5,17.5H16V19h-1.5 V17.5z M16,16h1.5v1.5H16V16z M17.5,14.5H19V16h-1.5V14.5z M17.5,17.5H19V19h-1.5V17.5z M22,7h-2V4h-3V2h5V7z M22,22v-5h-2v3h-3v2 H22z M2,22h5v-2H4v-3H2V22z M2,2v5h2V4h3V2H2z\"/>");
			builder.AddComponentParameter(49, "Size", Size.Large);
			builder.AddComponentParameter(50, "Class", "mp-icon-info");
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenComponent<MudText>(52);
			builder.AddComponentParameter(53, "Typo", Typo.h6);
			builder.AddComponentParameter(54, "Align", Align.Center);
			builder.AddComponentParameter(55, "Class", "mp-title");
			builder.AddComponentParameter(56, "ChildContent", (RenderFragment)(text => text.AddContent(57, "Aguardando pago del cliente")));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(59);
			builder.AddComponentParameter(60, "Typo", Typo.body2);
			builder.AddComponentParameter(61, "Align", Align.Center);
			builder.AddComponentParameter(62, "Class", "mp-subtitle mt-2");
			builder.AddComponentParameter(63, "ChildContent", (RenderFragment)(text =>
			{
				text.AddMarkupContent(64, "Se ha enviado la orden a la caja ");
				text.OpenElement(65, "b");
				text.AddAttribute(66, ScopeId);
				text.AddContent(67, PosName);
				text.CloseElement();
				text.AddMarkupContent(68, ". Escanee el código QR exhibido para pagar.");
			}));
			builder.CloseComponent();
		}
		else if (_status == MercadoPagoQrStatus.Processing)
		{
			builder.OpenComponent<MudProgressCircular>(69);
			builder.AddComponentParameter(70, "Color", Color.Info);
			builder.AddComponentParameter(71, "Indeterminate", true);
			builder.AddComponentParameter(72, "Size", Size.Large);
			builder.AddComponentParameter(73, "Class", "mb-4");
			builder.CloseComponent();

			builder.OpenComponent<MudText>(75);
			builder.AddComponentParameter(76, "Typo", Typo.h6);
			builder.AddComponentParameter(77, "Align", Align.Center);
			builder.AddComponentParameter(78, "Class", "mp-title");
			builder.AddComponentParameter(79, "ChildContent", (RenderFragment)(text => text.AddContent(80, "Procesando pago...")));
			builder.CloseComponent();
		}
		else if (_status == MercadoPagoQrStatus.Success)
		{
			builder.OpenElement(81, "div");
			builder.AddAttribute(82, "class", "mp-icon-wrapper success-animation mb-4");
			builder.AddAttribute(83, ScopeId);
			builder.OpenComponent<MudIcon>(84);
			builder.AddComponentParameter(85, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm-2 15-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>");
			builder.AddComponentParameter(86, "Size", Size.Large);
			builder.AddComponentParameter(87, "Class", "mp-icon-success");
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenComponent<MudText>(89);
			builder.AddComponentParameter(90, "Typo", Typo.h6);
			builder.AddComponentParameter(91, "Align", Align.Center);
			builder.AddComponentParameter(92, "Color", Color.Success);
			builder.AddComponentParameter(93, "Class", "mp-title font-bold");
			builder.AddComponentParameter(94, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(95, "¡Pago Aprobado!")));
			builder.CloseComponent();

			// Copied to a local so the lambdas below capture this value rather than reading the
			// field when they run.
			var result = _result;
			if (result != null)
			{
				builder.OpenElement(96, "div");
				builder.AddAttribute(97, "class", "mp-receipt-card mt-4 p-4");
				builder.AddAttribute(98, ScopeId);

				builder.OpenComponent<MudText>(99);
				builder.AddComponentParameter(100, "Typo", Typo.body2);
				builder.AddComponentParameter(101, "ChildContent", (RenderFragment)(text =>
				{
					text.AddMarkupContent(102, $"<b {ScopeId}>ID Pago:</b> ");
					text.AddContent(103, result.PaymentId);
				}));
				builder.CloseComponent();

				builder.OpenComponent<MudText>(105);
				builder.AddComponentParameter(106, "Typo", Typo.body2);
				builder.AddComponentParameter(107, "ChildContent", (RenderFragment)(text =>
				{
					text.AddMarkupContent(108, $"<b {ScopeId}>Monto:</b> ");
					// Amounts use the "C2" currency format of the current culture, with two
					// decimals.
					text.AddContent(109, result.TransactionAmount.ToString("C2"));
				}));
				builder.CloseComponent();

				builder.OpenComponent<MudText>(111);
				builder.AddComponentParameter(112, "Typo", Typo.body2);
				builder.AddComponentParameter(113, "ChildContent", (RenderFragment)(text =>
				{
					text.AddMarkupContent(114, $"<b {ScopeId}>Método:</b> ");
					text.AddContent(115, result.PaymentMethodId);
				}));
				builder.CloseComponent();

				// The approval date line is drawn only when the payment carries one; it is
				// converted to local time before formatting.
				if (result.DateApproved.HasValue)
				{
					builder.OpenComponent<MudText>(116);
					builder.AddComponentParameter(117, "Typo", Typo.body2);
					builder.AddComponentParameter(118, "ChildContent", (RenderFragment)(text =>
					{
						text.AddMarkupContent(119, $"<b {ScopeId}>Fecha:</b> ");
						text.AddContent(120, result.DateApproved.Value.ToLocalTime().ToString("dd/MM/yyyy HH:mm"));
					}));
					builder.CloseComponent();
				}

				builder.CloseElement();
			}
		}
		else if (_status == MercadoPagoQrStatus.Error)
		{
			builder.OpenElement(121, "div");
			builder.AddAttribute(122, "class", "mp-icon-wrapper error-animation mb-4");
			builder.AddAttribute(123, ScopeId);
			builder.OpenComponent<MudIcon>(124);
			builder.AddComponentParameter(125, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-2h2v2zm0-4h-2V7h2v6z\"/>");
			builder.AddComponentParameter(126, "Size", Size.Large);
			builder.AddComponentParameter(127, "Class", "mp-icon-error");
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenComponent<MudText>(129);
			builder.AddComponentParameter(130, "Typo", Typo.h6);
			builder.AddComponentParameter(131, "Align", Align.Center);
			builder.AddComponentParameter(132, "Color", Color.Error);
			builder.AddComponentParameter(133, "Class", "mp-title");
			builder.AddComponentParameter(134, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(135, "No se detectó el pago")));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(137);
			builder.AddComponentParameter(138, "Typo", Typo.body2);
			builder.AddComponentParameter(139, "Align", Align.Center);
			builder.AddComponentParameter(140, "Class", "mp-subtitle mt-2");
			builder.AddComponentParameter(141, "ChildContent", (RenderFragment)(text => text.AddContent(142, _errorMessage)));
			builder.CloseComponent();
		}

		// The total and the reference are drawn after every branch, so they stay visible in all
		// states.
		builder.OpenElement(143, "div");
		builder.AddAttribute(144, "class", "mp-amount-tag mt-6 px-6 py-2");
		builder.AddAttribute(145, ScopeId);
		builder.OpenComponent<MudText>(146);
		builder.AddComponentParameter(147, "Typo", Typo.h5);
		builder.AddComponentParameter(148, "Class", "mp-amount-text font-bold");
		builder.AddComponentParameter(149, "ChildContent", (RenderFragment)(text =>
		{
			text.AddContent(150, "Total: ");
			text.AddContent(151, Monto.ToString("C2"));
		}));
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenComponent<MudText>(153);
		builder.AddComponentParameter(154, "Typo", Typo.caption);
		builder.AddComponentParameter(155, "Color", Color.Secondary);
		builder.AddComponentParameter(156, "Class", "mt-2");
		builder.AddComponentParameter(157, "ChildContent", (RenderFragment)(text =>
		{
			text.AddContent(158, "Ref: ");
			text.AddContent(159, ExternalReference);
		}));
		builder.CloseComponent();

		builder.CloseElement();
	}

	/// <summary>
	/// Chooses the buttons to match the same state order as the content: manual entry first, then
	/// Waiting, then the two final states.
	/// </summary>
	private void RenderDialogActions(RenderTreeBuilder builder)
	{
		builder.OpenElement(161, "div");
		builder.AddAttribute(162, "class", "d-flex justify-center pb-6 w-100");
		builder.AddAttribute(163, ScopeId);

		if (_mostrarInputManual)
		{
			builder.OpenComponent<MudButton>(164);
			builder.AddComponentParameter(165, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmarManualConId));
			builder.AddComponentParameter(166, "Variant", Variant.Filled);
			builder.AddComponentParameter(167, "Color", Color.Success);
			// The Confirm button is disabled while the field is blank; other invalid input is
			// still caught by ConfirmarManualConId.
			builder.AddComponentParameter(168, "Disabled", string.IsNullOrWhiteSpace(_manualPaymentIdStr));
			builder.AddComponentParameter(169, "Class", "mr-2 px-6");
			builder.AddComponentParameter(170, "ChildContent", (RenderFragment)(text => text.AddContent(171, "Confirmar Pago")));
			builder.CloseComponent();

			builder.OpenComponent<MudButton>(173);
			builder.AddComponentParameter(174, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, VolverDeConfirmacionManual));
			builder.AddComponentParameter(175, "Variant", Variant.Outlined);
			builder.AddComponentParameter(176, "Color", Color.Secondary);
			builder.AddComponentParameter(177, "Class", "px-6");
			builder.AddComponentParameter(178, "ChildContent", (RenderFragment)(text => text.AddContent(179, "Volver al QR")));
			builder.CloseComponent();
		}
		else if (_status == MercadoPagoQrStatus.Waiting)
		{
			builder.OpenComponent<MudButton>(180);
			builder.AddComponentParameter(181, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmarManualmente));
			builder.AddComponentParameter(182, "Variant", Variant.Filled);
			builder.AddComponentParameter(183, "Color", Color.Success);
			builder.AddComponentParameter(184, "Class", "mr-2");
			builder.AddComponentParameter(185, "ChildContent", (RenderFragment)(text => text.AddContent(186, "Confirmar Manualmente")));
			builder.CloseComponent();

			builder.OpenComponent<MudButton>(188);
			builder.AddComponentParameter(189, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			builder.AddComponentParameter(190, "Variant", Variant.Outlined);
			builder.AddComponentParameter(191, "Color", Color.Error);
			builder.AddComponentParameter(192, "ChildContent", (RenderFragment)(text => text.AddContent(193, "Cancelar")));
			builder.CloseComponent();
		}
		else if (_status == MercadoPagoQrStatus.Success || _status == MercadoPagoQrStatus.Error)
		{
			// In both final states a single Cerrar button ends the dialog; only Success hands back
			// a result.
			builder.OpenComponent<MudButton>(194);
			builder.AddComponentParameter(195, "Variant", Variant.Filled);
			builder.AddComponentParameter(196, "Color", Color.Primary);
			builder.AddComponentParameter(197, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cerrar));
			builder.AddComponentParameter(198, "Class", "px-8");
			builder.AddComponentParameter(199, "ChildContent", (RenderFragment)(text => text.AddContent(200, "Cerrar")));
			builder.CloseComponent();
		}

		builder.CloseElement();
	}
}
