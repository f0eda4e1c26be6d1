/*
 * A MudBlazor dialog that charges Monto on a Mercado Pago Point terminal. It creates a terminal
 * order at start-up and, if the order is accepted, polls the order's status every 1.5 s in a
 * detached loop until the order is approved, rejected, canceled or expired. Every outcome is
 * written to _status, which drives the rendered content, the action buttons and the keyboard
 * shortcuts. A single CancellationTokenSource ties the order start, the polling loop, CancelAsync
 * and DisposeAsync together. Close hands the PointTransactionResult back to the caller only after
 * an approval.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Payment;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

public class MercadoPagoPointDialog : ComponentBase, IAsyncDisposable
{
	[CascadingParameter] private IMudDialogInstance? MudDialog { get; set; }

	/// <summary>
	/// Amounts below 15.00 are turned away before any request is sent: 14.99 ends in the Error
	/// state, while 15.00 goes through.
	/// </summary>
	[Parameter] public decimal Monto { get; set; }
	[Parameter] public Guid? CompanyId { get; set; }
	[Parameter] public string DeviceId { get; set; } = string.Empty;
	/// <summary>
	/// A blank or whitespace value here is replaced by a generated reference when the order is
	/// built.
	/// </summary>
	[Parameter] public string ExternalReference { get; set; } = string.Empty;
	[Parameter] public string Description { get; set; } = "Cobro en Punto de Venta";

	[Inject] private IMercadoPagoBlazorService? MercadoPagoService { get; set; }
	[Inject] private ISnackbar? Snackbar { get; set; }

	/// <summary>
	/// Current step of the payment flow. The content branch, the visible buttons and the
	/// Enter/Escape handling are all chosen from it.
	/// </summary>
	private PointStatus _status;
	/// <summary>
	/// Only set when polling sees an approval. Close returns it only together with the Completed
	/// status.
	/// </summary>
	private PointTransactionResult? _result;
	private string _errorMessage = string.Empty;
	/// <summary>
	/// Stays empty until the terminal accepts the order. CancelAsync uses this to decide whether a
	/// terminal-side cancel is needed or the dialog can just close.
	/// </summary>
	private string _orderId = string.Empty;
	/// <summary>
	/// Loop flag checked on every polling iteration. It is cleared by a final status, by
	/// CancelAsync, by DisposeAsync and by the loop's finally block. Once cleared, late exceptions
	/// in the loop are not shown.
	/// </summary>
	private bool _isPolling;
	private bool _isCancelling;
	/// <summary>
	/// Shared by the order start and the polling loop. CancelAsync replaces it after a failed
	/// cancel, because a canceled source cannot be reused for the restarted loop.
	/// </summary>
	private CancellationTokenSource? _cts;

	protected override async Task OnInitializedAsync()
	{
		// Created before the order request so that a cancel or dispose during the request can be
		// detected afterwards.
		_cts = new CancellationTokenSource();
		await StartPaymentOnTerminalAsync();
	}

	private async Task StartPaymentOnTerminalAsync()
	{
		_status = PointStatus.CreatingOrder;
		// Asks for a render so the spinner shows while the order is being sent. The early returns
		// below skip this call and rely on the render Blazor performs once OnInitializedAsync
		// completes.
		StateHasChanged();

		if (string.IsNullOrWhiteSpace(DeviceId))
		{
			_status = PointStatus.Error;
			_errorMessage = "No se ha configurado el Device ID del Point para este puesto.";
			return;
		}

		if (Monto < 15.00m)
		{
			_status = PointStatus.Error;
			_errorMessage = "El monto mínimo para cobrar con terminal Mercado Pago Point es de $ 15,00 (mínimo exigido por la plataforma).";
			return;
		}

		// When ExternalReference is blank, the reference becomes "POS-" followed by the UTC time
		// formatted as yyyyMMddHHmmss.
		var request = new SavePointOrderRequest
		{
			DeviceId = DeviceId.Trim(),
			Amount = Monto,
			ExternalReference = string.IsNullOrWhiteSpace(ExternalReference) ? $"POS-{DateTime.UtcNow:yyyyMMddHHmmss}" : ExternalReference.Trim(),
			Description = Description,
			PrintOnTerminal = true,
			CompanyId = CompanyId
		};

		// The token is read before the await, because the save call below takes no token and
		// cannot be interrupted.
		var ct = _cts?.Token ?? CancellationToken.None;
		var response = await MercadoPagoService!.SavePointOrderAsync(request);
		// If the user canceled or the dialog was disposed while the save was in flight,
		// CancelAsync could not cancel the order, since _orderId was still empty. An order that
		// was created anyway is therefore canceled on the terminal here, and nothing else is
		// shown.
		if (ct.IsCancellationRequested)
		{
			if (response.Status && response.Data != null && response.Data.Success)
			{
				var cancelResponse = await MercadoPagoService.CancelPointOrderAsync(new CancelPointOrderRequest
				{
					OrderId = response.Data.OrderId,
					DeviceId = DeviceId,
					CompanyId = CompanyId
				});
				if (!cancelResponse.Status)
				{
					Snackbar?.Add($"No se pudo cancelar la orden en la terminal: {cancelResponse.Error?.ErrorMessage}", Severity.Error);
				}
			}
			return;
		}
		// Success requires the transport Status, a non-null Data and Data.Success all to be true.
		if (response.Status && response.Data != null && response.Data.Success)
		{
			// The order id is stored so CancelAsync can target it. Polling is started without
			// awaiting, so initialization completes and the waiting screen renders while the loop
			// runs.
			_orderId = response.Data.OrderId;
			_status = PointStatus.WaitingCard;
			StateHasChanged();

			// Iniciar polling asíncrono en segundo plano cada 1.5s
			_ = PollOrderStatusAsync(_orderId, ct);
		}
		else
		{
			_status = PointStatus.Error;
			// The message is taken from the service error first, then from the order's own error
			// message, then from the fixed text.
			_errorMessage = response.Error?.ErrorMessage ?? response.Data?.ErrorMessage ?? "No se pudo enviar la orden a la terminal.";
			StateHasChanged();
		}
	}

	/// <summary>
	/// The first status query happens only after the first 1.5 s tick, not at once. When the token
	/// is canceled, WaitForNextTickAsync or the status call throws OperationCanceledException,
	/// which ends the loop silently.
	/// </summary>
	private async Task PollOrderStatusAsync(string orderId, CancellationToken ct)
	{
		_isPolling = true;
		try
		{
			using var timer = new PeriodicTimer(TimeSpan.FromMilliseconds(1500));
			while (_isPolling && !ct.IsCancellationRequested && await timer.WaitForNextTickAsync(ct))
			{
				var statusResponse = await MercadoPagoService!.GetPointOrderStatusAsync(orderId, CompanyId, ct);
				// A failed or empty status response is ignored and the next tick tries again. An
				// unrecognised status also just keeps the loop waiting.
				if (statusResponse.Status && statusResponse.Data != null)
				{
					var order = statusResponse.Data;
					// All comparisons ignore case. Approval is tested first, so an order matching
					// both the approved and rejected tests counts as approved.
					bool isApproved = string.Equals(order.Status, "APPROVED", StringComparison.OrdinalIgnoreCase) ||
					                  string.Equals(order.Status, "closed", StringComparison.OrdinalIgnoreCase) || string.Equals(order.PaymentState, "approved", StringComparison.OrdinalIgnoreCase);
					
					bool isRejected = string.Equals(order.Status, "REJECTED", StringComparison.OrdinalIgnoreCase) ||
					                  string.Equals(order.PaymentState, "rejected", StringComparison.OrdinalIgnoreCase);
					
					bool isCanceled = string.Equals(order.Status, "CANCELED", StringComparison.OrdinalIgnoreCase) ||
					                  string.Equals(order.Status, "expired", StringComparison.OrdinalIgnoreCase);

					if (isApproved)
					{
						_isPolling = false;
						_status = PointStatus.Completed;
						// Without a PaymentId, the authorization code falls back to the fixed
						// placeholder text.
						_result = new PointTransactionResult
						{
							Success = true,
							OrderId = orderId,
							PaymentId = order.PaymentId,
							AuthorizationCode = order.PaymentId?.ToString() ?? "MP-POINT-OK",
							Message = "Cobro aprobado exitosamente"
						};
						// InvokeAsync marshals the render onto the component's dispatcher, since
						// this loop runs detached from any event handler.
						await InvokeAsync(StateHasChanged);
						break;
					}
					
					if (isRejected)
					{
						_isPolling = false;
						_status = PointStatus.Error;
						_errorMessage = "Pago rechazado por el emisor de la tarjeta.";
						await InvokeAsync(StateHasChanged);
						break;
					}

					if (isCanceled)
					{
						_isPolling = false;
						_status = PointStatus.Error;
						_errorMessage = "La orden fue cancelada o expiró en la terminal.";
						await InvokeAsync(StateHasChanged);
						break;
					}

					// Actualizar a en proceso si corresponde
					if (string.Equals(order.Status, "PROCESSING", StringComparison.OrdinalIgnoreCase))
					{
						// Processing only changes the display; the loop keeps polling until a
						// final status arrives.
						_status = PointStatus.Processing;
						await InvokeAsync(StateHasChanged);
					}
				}
			}
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception ex)
		{
			// Errors are reported only while polling is still wanted. After a cancel or dispose
			// has cleared _isPolling, failures are dropped.
			if (_isPolling)
			{
				_status = PointStatus.Error;
				_errorMessage = $"Error al verificar estado: {ex.Message}";
				await InvokeAsync(StateHasChanged);
			}
		}
		finally
		{
			_isPolling = false;
		}
	}

	/// <summary>
	/// Clearing the flag and canceling the token stops the polling loop before the terminal cancel
	/// is attempted. With no order id yet, the dialog simply closes, and any order that is still
	/// being created is handled by the check in StartPaymentOnTerminalAsync.
	/// </summary>
	private async Task CancelAsync()
	{
		_isPolling = false;
		_cts?.Cancel();
		
		if (!string.IsNullOrWhiteSpace(_orderId))
		{
			// Disables the cancel button and switches its label to the spinner while the request
			// runs.
			_isCancelling = true;
			StateHasChanged();
			try
			{
				var cancelResponse = await MercadoPagoService!.CancelPointOrderAsync(new CancelPointOrderRequest
				{
					OrderId = _orderId,
					DeviceId = DeviceId,
					CompanyId = CompanyId
				});
				// A negative status is turned into an exception so both kinds of failure share one
				// recovery path.
				if (!cancelResponse.Status)
					throw new InvalidOperationException(cancelResponse.Error?.ErrorMessage);
			}
			catch (Exception ex)
			{
				// On failure the dialog stays open. A fresh token source is created and polling
				// restarts for the same order, so a payment completed on the terminal is still
				// detected.
				_isCancelling = false;
				Snackbar?.Add($"No se pudo cancelar la orden en la terminal: {ex.Message}", Severity.Error);
				_cts?.Dispose();
				_cts = new CancellationTokenSource();
				_ = PollOrderStatusAsync(_orderId, _cts.Token);
				StateHasChanged();
				return;
			}
			finally
			{
				_isCancelling = false;
			}
		}
		
		// Closes the dialog without a result, which the caller sees as a cancellation.
		MudDialog!.Cancel();
	}

	private void Close()
	{
		// Only an approved payment with a recorded result returns DialogResult.Ok. An error, or a
		// missing result, closes as canceled.
		if (_status == PointStatus.Completed && _result != null)
			MudDialog!.Close(DialogResult.Ok(_result));
		else
			MudDialog!.Cancel();
	}

	/// <summary>
	/// Enter closes the dialog only once a final state is reached. Escape cancels only while the
	/// order is being created, waiting for a card or processing, so it does nothing after
	/// completion or an error.
	/// </summary>
	private void HandleKeyDown(KeyboardEventArgs e)
	{
		if (e.Key is "Enter" or "NumpadEnter")
		{
			if (_status is PointStatus.Completed or PointStatus.Error)
				Close();
			return;
		}
		if (e.Key == "Escape" && _status is PointStatus.CreatingOrder or PointStatus.WaitingCard or PointStatus.Processing)
			_ = CancelAsync();
	}

	/// <summary>
	/// Cancels and releases the token source so a running polling loop or an in-flight status call
	/// stops once the dialog is removed.
	/// </summary>
	public async ValueTask DisposeAsync()
	{
		_isPolling = false;
		if (_cts != null)
		{
			_cts.Cancel();
			_cts.Dispose();
			_cts = null;
		}
		// Awaits Task.CompletedTask because the method has no real asynchronous work.
		await Task.CompletedTask;
	}

	/// <summary>
	/// Builds the MudDialog by hand. The content and action fragments are method groups that read
	/// the current fields on every render, so a StateHasChanged call is enough to reflect a new
	/// status.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		builder.AddAttribute(1, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
		builder.AddAttribute(2, "DialogContent", (RenderFragment)RenderDialogContent);
		builder.AddAttribute(3, "DialogActions", (RenderFragment)RenderDialogActions);
		builder.CloseComponent();
	}

	/// <summary>
	/// Exactly one status branch renders, followed by the total and the optional description.
	/// Sequence numbers are unique within this fragment so the renderer can diff between branches.
	/// </summary>
	private void RenderDialogContent(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex flex-column align-center py-4 mp-point-content");

		if (_status == PointStatus.CreatingOrder)
		{
			builder.OpenComponent<MudProgressCircular>(2);
			builder.AddAttribute(3, "Color", Color.Primary);
			builder.AddAttribute(4, "Indeterminate", true);
			builder.AddAttribute(5, "Size", Size.Large);
			builder.AddAttribute(6, "Class", "mb-4");
			builder.CloseComponent();

			builder.OpenComponent<MudText>(7);
			builder.AddAttribute(8, "Typo", Typo.h6);
			builder.AddAttribute(9, "Align", Align.Center);
			builder.AddAttribute(10, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Enviando orden a la terminal Point...")));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(11);
			builder.AddAttribute(12, "Typo", Typo.body2);
			builder.AddAttribute(13, "Color", Color.Secondary);
			builder.AddAttribute(14, "Align", Align.Center);
			builder.AddAttribute(15, "Class", "mt-1");
			builder.AddAttribute(16, "ChildContent", (RenderFragment)(b =>
			{
				b.AddContent(0, "Dispositivo: ");
				b.AddContent(1, DeviceId);
			}));
			builder.CloseComponent();
		}
		else if (_status == PointStatus.WaitingCard)
		{
			builder.OpenComponent<MudIcon>(17);
			builder.AddAttribute(18, "Icon", Icons.Material.Filled.CreditCard);
			builder.AddAttribute(19, "Size", Size.Large);
			builder.AddAttribute(20, "Color", Color.Primary);
			builder.AddAttribute(21, "Class", "mb-4 animate-pulse");
			builder.CloseComponent();

			builder.OpenComponent<MudText>(22);
			builder.AddAttribute(23, "Typo", Typo.h6);
			builder.AddAttribute(24, "Align", Align.Center);
			builder.AddAttribute(25, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Acerque, inserte o deslice la tarjeta")));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(26);
			builder.AddAttribute(27, "Typo", Typo.body2);
			builder.AddAttribute(28, "Color", Color.Secondary);
			builder.AddAttribute(29, "Align", Align.Center);
			builder.AddAttribute(30, "Class", "mt-1");
			builder.AddAttribute(31, "ChildContent", (RenderFragment)(b =>
			{
				b.AddContent(0, "Esperando acción del cliente en la terminal ");
				b.AddContent(1, DeviceId);
			}));
			builder.CloseComponent();
		}
		else if (_status == PointStatus.Processing)
		{
			builder.OpenComponent<MudProgressCircular>(32);
			builder.AddAttribute(33, "Color", Color.Info);
			builder.AddAttribute(34, "Indeterminate", true);
			builder.AddAttribute(35, "Size", Size.Large);
			builder.AddAttribute(36, "Class", "mb-4");
			builder.CloseComponent();

			builder.OpenComponent<MudText>(37);
			builder.AddAttribute(38, "Typo", Typo.h6);
			builder.AddAttribute(39, "Align", Align.Center);
			builder.AddAttribute(40, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Procesando pago con el banco...")));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(41);
			builder.AddAttribute(42, "Typo", Typo.body2);
			builder.AddAttribute(43, "Color", Color.Secondary);
			builder.AddAttribute(44, "Align", Align.Center);
			builder.AddAttribute(45, "Class", "mt-1");
			builder.AddAttribute(46, "ChildContent", (RenderFragment)(b => b.AddContent(0, "No retire la tarjeta")));
			builder.CloseComponent();
		}
		else if (_status == PointStatus.Completed)
		{
			builder.OpenComponent<MudIcon>(47);
			builder.AddAttribute(48, "Icon", Icons.Material.Filled.CheckCircle);
			builder.AddAttribute(49, "Size", Size.Large);
			builder.AddAttribute(50, "Color", Color.Success);
			builder.AddAttribute(51, "Class", "mb-4");
			builder.CloseComponent();

			builder.OpenComponent<MudText>(52);
			builder.AddAttribute(53, "Typo", Typo.h6);
			builder.AddAttribute(54, "Align", Align.Center);
			builder.AddAttribute(55, "Color", Color.Success);
			builder.AddAttribute(56, "ChildContent", (RenderFragment)(b => b.AddContent(0, "¡Pago Aprobado en Point!")));
			builder.CloseComponent();

			if (_result != null)
			{
				builder.OpenComponent<MudText>(57);
				builder.AddAttribute(58, "Typo", Typo.body1);
				builder.AddAttribute(59, "Class", "mt-2");
				builder.AddAttribute(60, "ChildContent", (RenderFragment)(b =>
				{
					// The label is fixed markup, while the authorization code is added as text
					// content and is therefore encoded.
					b.AddMarkupContent(0, "<b>Cód. Autorización:</b> ");
					b.AddContent(1, _result.AuthorizationCode);
				}));
				builder.CloseComponent();

				if (!string.IsNullOrEmpty(_result.OrderId))
				{
					builder.OpenComponent<MudText>(61);
					builder.AddAttribute(62, "Typo", Typo.caption);
					builder.AddAttribute(63, "Color", Color.Secondary);
					builder.AddAttribute(64, "ChildContent", (RenderFragment)(b =>
					{
						b.AddContent(0, "Orden: ");
						b.AddContent(1, _result.OrderId);
					}));
					builder.CloseComponent();
				}
			}
		}
		else if (_status == PointStatus.Error)
		{
			builder.OpenComponent<MudIcon>(65);
			builder.AddAttribute(66, "Icon", Icons.Material.Filled.Error);
			builder.AddAttribute(67, "Size", Size.Large);
			builder.AddAttribute(68, "Color", Color.Error);
			builder.AddAttribute(69, "Class", "mb-4");
			builder.CloseComponent();

			builder.OpenComponent<MudText>(70);
			builder.AddAttribute(71, "Typo", Typo.h6);
			builder.AddAttribute(72, "Align", Align.Center);
			builder.AddAttribute(73, "Color", Color.Error);
			builder.AddAttribute(74, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Transacción no completada")));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(75);
			builder.AddAttribute(76, "Typo", Typo.body2);
			builder.AddAttribute(77, "Align", Align.Center);
			builder.AddAttribute(78, "Class", "mt-2");
			builder.AddAttribute(79, "Color", Color.Error);
			builder.AddAttribute(80, "ChildContent", (RenderFragment)(b => b.AddContent(0, _errorMessage)));
			builder.CloseComponent();
		}

		builder.OpenComponent<MudText>(81);
		builder.AddAttribute(82, "Typo", Typo.h5);
		builder.AddAttribute(83, "Class", "mt-6 font-weight-bold");
		builder.AddAttribute(84, "ChildContent", (RenderFragment)(b =>
		{
			b.AddContent(0, "Total: ");
			// "C2" formats with the current culture's currency symbol and two decimals: for
			// example, 1234.5 is shown with ",50" or ".50" depending on the culture.
			b.AddContent(1, Monto.ToString("C2"));
		}));
		builder.CloseComponent();

		if (!string.IsNullOrEmpty(Description))
		{
			builder.OpenComponent<MudText>(85);
			builder.AddAttribute(86, "Typo", Typo.caption);
			builder.AddAttribute(87, "Color", Color.Secondary);
			builder.AddAttribute(88, "ChildContent", (RenderFragment)(b => b.AddContent(0, Description)));
			builder.CloseComponent();
		}

		builder.CloseElement();
	}

	/// <summary>
	/// The in-progress states and the final states do not overlap, so only one button is ever
	/// shown: Cancel while waiting, or Aceptar or Cerrar at the end.
	/// </summary>
	private void RenderDialogActions(RenderTreeBuilder builder)
	{
		if (_status is PointStatus.CreatingOrder or PointStatus.WaitingCard or PointStatus.Processing)
		{
			builder.OpenComponent<MudButton>(0);
			builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
			builder.AddAttribute(2, "Color", Color.Error);
			builder.AddAttribute(3, "Variant", Variant.Outlined);
			// Blocks repeated clicks while a terminal cancel is pending.
			builder.AddAttribute(4, "Disabled", _isCancelling);
			builder.AddAttribute(5, "ChildContent", (RenderFragment)(b =>
			{
				if (_isCancelling)
				{
					b.OpenComponent<MudProgressCircular>(0);
					b.AddAttribute(1, "Size", Size.Small);
					b.AddAttribute(2, "Indeterminate", true);
					b.AddAttribute(3, "Class", "mr-1");
					b.CloseComponent();
					b.AddMarkupContent(4, "<span>Cancelando en terminal...</span>");
				}
				else
				{
					b.AddMarkupContent(5, "<span>Cancelar cobro</span>");
				}
			}));
			builder.CloseComponent();
		}

		if (_status is PointStatus.Completed or PointStatus.Error)
		{
			builder.OpenComponent<MudButton>(6);
			builder.AddAttribute(7, "Color", Color.Primary);
			builder.AddAttribute(8, "Variant", Variant.Filled);
			builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
			builder.AddAttribute(10, "ChildContent", (RenderFragment)(b => b.AddContent(0, _status == PointStatus.Completed ? "Aceptar" : "Cerrar")));
			builder.CloseComponent();
		}
	}
}
