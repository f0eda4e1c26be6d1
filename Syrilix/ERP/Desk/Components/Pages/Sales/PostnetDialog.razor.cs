/*
 * Runs a card or QR payment on a physical terminal inside a MudBlazor dialog. On initialization it
 * asks IPosNetService to start a terminal payment, then polls that order's status once a second
 * until it is approved, rejected or errored, or until the user cancels. Each outcome is stored in
 * _status, and the hand-built render tree shows the matching icon, text and buttons for it. The
 * dialog closes with an Ok result carrying a PosNetTransactionResponse only after approval; every
 * other exit is a cancel.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Payment;
using MudBlazor;
using Syrilix.ERP.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

public class PostnetDialog : ComponentBase
{
	/// <summary>
	/// Added as a bare attribute to the content div and to the inline bold markup, so scoped styles
	/// also reach elements this code builds itself.
	/// </summary>
	private const string CssScope = "b-jfygd32tzu";

	/// <summary>
	/// SVG inner markup passed as MudIcon's Icon value; the next three constants are used the same
	/// way.
	/// </summary>
	private const string QrCodeIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M9.5,6.5v3h-3v-3H9.5 M11,5H5v6h6V5L11,5z M9.5,14.5v3h-3v-3H9.5 M11,13H5v6h6V13L11,13z M17.5,6.5v3h-3v-3H17.5 M19,5h-6v6 h6V5L19,5z M13,13h1.5v1.5H13V13z M14.5,14.5H16V16h-1.5V14.5z M16,13h1.5v1.5H16V13z M13,16h1.5v1.5H13V16z M14.5,17.5H16V19h-1.5 V17.5z M16,16h1.5v1.5H16V16z M17.5,14.5H19V16h-1.5V14.5z M17.5,17.5H19V19h-1.5V17.5z M22,7h-2V4h-3V2h5V7z M22,22v-5h-2v3h-3v2 H22z M2,22h5v-2H4v-3H2V22z M2,2v5h2V4h3V2H2z\"/>";
	private const string CardIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z\"/>";
	private const string ApprovedIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm-2 15-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>";
	private const string ErrorIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-2h2v2zm0-4h-2V7h2v6z\"/>";

	[CascadingParameter] IMudDialogInstance MudDialog { get; set; } = default!;
	[Parameter] public decimal Monto { get; set; }
	[Parameter] public string Label { get; set; } = string.Empty;
	[Parameter] public string? PaymentMethodType { get; set; }
	[Parameter] public string? SubnetAcquirerId { get; set; }
	
	[Inject] IPosNetService PosNetService { get; set; } = default!;
	
	/// <summary>
	/// Drives what both render fragments show; it starts at WaitingCard so the first render already
	/// prompts for the card or QR code.
	/// </summary>
	private PosNetStatus _status = PosNetStatus.WaitingCard;
	private string _errorMessage = string.Empty;
	/// <summary>
	/// Set only on approval, and returned as the dialog's data by Cerrar.
	/// </summary>
	private PosNetTransactionResponse? _result;
	/// <summary>
	/// Loop guard for PollTerminalStatus; it is cleared on a final status or by Cancel.
	/// </summary>
	private bool _isPolling = false;
	
	/// <summary>
	/// Awaits the whole payment, polling included, so the StateHasChanged calls inside are what
	/// update the view in the meantime.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		// Kickoff Terminal Payment immediately
		await IniciarPagoEnTerminal();
	}
	
	/// <summary>
	/// Resets the state and renders before the request, so the prompt is visible while the terminal
	/// is contacted.
	/// </summary>
	private async Task IniciarPagoEnTerminal()
	{
		_isPolling = true;
		_status = PosNetStatus.WaitingCard;
		StateHasChanged();

		var response = await PosNetService.InitiateTerminalPayment(Monto, Label, PaymentMethodType, SubnetAcquirerId);
		
		if (response.Status)
		{
			// Data is dereferenced with !, so a successful start must carry it; its OrderId keys
			// every later status check.
			var orderId = response.Data!.OrderId;
			await PollTerminalStatus(orderId);
		}
		else
		{
			_status = PosNetStatus.Error;
			// Falls back to a fixed message when the service gives no error detail.
			_errorMessage = response.Error?.ErrorMessage ?? "Error al iniciar terminal";
			_isPolling = false;
			StateHasChanged();
		}
	}
	
	/// <summary>
	/// Maps approved to Completed and rejected or error to Error; any other status, or a failed
	/// check, leaves the state as it is and the loop continues. Example: in_progress, in_progress,
	/// approved gives two one-second waits and then Completed.
	/// </summary>
	private async Task PollTerminalStatus(string orderId)
	{
		while (_isPolling)
		{
			var response = await PosNetService.CheckTerminalStatus(orderId);
			
			if (response.Status)
			{
				var data = response.Data!;
				
				if (data.Status == "approved")
				{
					_status = PosNetStatus.Completed;
					// A missing authorization code falls back to the order id and missing card
					// digits to a placeholder, so the receipt lines always have text.
					_result = new PosNetTransactionResponse 
					{ 
						Success = true, 
						AuthorizationCode = data.AuthorizationCode ?? orderId,
						CardDigits = data.CardLastFourDigits ?? "????", 
						Message = "Aprobado en Terminal"
					};
					_isPolling = false;
				}
				else if (data.Status == "rejected" || data.Status == "error")
				{
					_status = PosNetStatus.Error;
					_errorMessage = data.ErrorMessage ?? "Rechazado en terminal";
					_isPolling = false;
				}
				// "in_progress" -> Keep polling
			}
			
			// Renders after every check, even when nothing changed.
			StateHasChanged();
			
			if (_isPolling) 
				await Task.Delay(1000); // Poll every second
		}
	}

	/// <summary>
	/// Clearing _isPolling ends the loop the next time it reads the flag; a request already in
	/// flight still completes first.
	/// </summary>
	private async Task Cancel()
	{
		_isPolling = false;
		MudDialog.Cancel();
	}
	
	/// <summary>
	/// Returns the approved response as Ok data; Error or any other status closes as a cancel, so
	/// the caller gets no result.
	/// </summary>
	private void Cerrar()
	{
		if (_status == PosNetStatus.Completed)
			MudDialog.Close(DialogResult.Ok(_result));
		else
			MudDialog.Cancel();
	}

	/// <summary>
	/// Enter closes only once the outcome is final; while waiting it does nothing, so a stray
	/// keypress cannot abort the payment.
	/// </summary>
	private void HandleKeyDown(KeyboardEventArgs e)
	{
		if (e.Key is "Enter" or "NumpadEnter")
		{
			if (_status == PosNetStatus.Completed || _status == PosNetStatus.Error)
			{
				Cerrar();
			}
		}
	}

	/// <summary>
	/// Content and actions are passed as fragments that are rebuilt on each render, so they reflect
	/// the current _status.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		builder.AddAttribute(1, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
		builder.AddAttribute(2, "DialogContent", (RenderFragment)BuildDialogContent);
		builder.AddAttribute(3, "DialogActions", (RenderFragment)BuildDialogActions);
		builder.CloseComponent();
	}

	/// <summary>
	/// Each status branch uses its own sequence numbers, so Blazor's diff can tell the branches
	/// apart when _status changes. The total and the optional label render under every status.
	/// </summary>
	private void BuildDialogContent(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex flex-column align-center py-4 postnet-dialog-content");
		builder.AddAttribute(2, CssScope);

		if (_status == PosNetStatus.WaitingCard)
		{
			if (PaymentMethodType == "Modo QR")
			{
				AddIcon(builder, 3, QrCodeIcon, Color.Primary, "mb-4 animate-pulse");
				AddText(builder, 4, Typo.h6, t => t.AddContent(0, "Escanee el código QR en la terminal"), align: Align.Center);
			}
			else
			{
				AddIcon(builder, 5, CardIcon, Color.Primary, "mb-4 animate-pulse");
				AddText(builder, 6, Typo.h6, t => t.AddContent(0, "Pase o inserte la tarjeta"), align: Align.Center);
			}
		}
		else if (_status == PosNetStatus.Processing)
		{
			builder.OpenComponent<MudProgressCircular>(7);
			builder.AddAttribute(8, "Color", Color.Primary);
			builder.AddAttribute(9, "Indeterminate", true);
			builder.AddAttribute(10, "Size", Size.Large);
			builder.AddAttribute(11, "Class", "mb-4");
			builder.CloseComponent();
			AddText(builder, 12, Typo.h6, t => t.AddContent(0, "Procesando pago..."), align: Align.Center);
		}
		else if (_status == PosNetStatus.Completed)
		{
			AddIcon(builder, 13, ApprovedIcon, Color.Success, "mb-4");
			AddText(builder, 14, Typo.h6, t => t.AddContent(0, "Pago Aprobado"), align: Align.Center, color: Color.Success);
			if (_result != null)
			{
				AddText(builder, 15, Typo.body1, t =>
				{
					t.AddMarkupContent(0, $"<b {CssScope}>Cód. Autorización:</b> ");
					t.AddContent(1, _result!.AuthorizationCode);
				}, cssClass: "mt-2");
				AddText(builder, 16, Typo.body2, t =>
				{
					t.AddMarkupContent(0, $"<b {CssScope}>Tarjeta:</b> ");
					t.AddContent(1, _result!.CardDigits);
				});
			}
		}
		else if (_status == PosNetStatus.Error)
		{
			AddIcon(builder, 17, ErrorIcon, Color.Error, "mb-4");
			AddText(builder, 18, Typo.h6, t => t.AddContent(0, "Error en la transacción"), align: Align.Center, color: Color.Error);
			AddText(builder, 19, Typo.body2, t => t.AddContent(0, _errorMessage), align: Align.Center, cssClass: "mt-2");
		}

		AddText(builder, 20, Typo.h5, t =>
		{
			t.AddContent(0, "Total: ");
			// C2 uses the current culture's currency format with two decimals, e.g. 1500 becomes
			// $1,500.00 under en-US.
			t.AddContent(1, Monto.ToString("C2"));
		}, cssClass: "mt-6");

		if (!string.IsNullOrEmpty(Label))
		{
			AddText(builder, 21, Typo.caption, t => t.AddContent(0, Label), color: Color.Secondary);
		}

		builder.CloseElement();
	}

	private void BuildDialogActions(RenderTreeBuilder builder)
	{
		// Cancelar shows while waiting and after an error, and Cerrar after approval or error, so
		// an error shows both buttons.
		if (_status != PosNetStatus.Completed && _status != PosNetStatus.Processing)
		{
			builder.OpenComponent<MudButton>(0);
			builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			builder.AddAttribute(2, "Color", Color.Default);
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(t => t.AddContent(0, "Cancelar")));
			builder.CloseComponent();
		}

		if (_status == PosNetStatus.Completed || _status == PosNetStatus.Error)
		{
			builder.OpenComponent<MudButton>(4);
			builder.AddAttribute(5, "Color", Color.Primary);
			builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cerrar));
			builder.AddAttribute(7, "ChildContent", (RenderFragment)(t => t.AddContent(0, "Cerrar")));
			builder.CloseComponent();
		}
	}

	/// <summary>
	/// The region gives the icon its own sequence space, so the fixed inner numbers don't clash
	/// across calls; the caller's sequence must still differ per call site.
	/// </summary>
	private static void AddIcon(RenderTreeBuilder builder, int sequence, string icon, Color color, string cssClass)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudIcon>(0);
		builder.AddAttribute(1, "Icon", icon);
		builder.AddAttribute(2, "Size", Size.Large);
		builder.AddAttribute(3, "Color", color);
		builder.AddAttribute(4, "Class", cssClass);
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Optional attributes are added only when supplied, so MudText otherwise keeps its own
	/// defaults for alignment, color and class.
	/// </summary>
	private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, RenderFragment content, Align? align = null, Color? color = null, string? cssClass = null)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudText>(0);
		builder.AddAttribute(1, "Typo", typo);
		if (align.HasValue)
			builder.AddAttribute(2, "Align", align.Value);
		if (color.HasValue)
			builder.AddAttribute(3, "Color", color.Value);
		if (cssClass != null)
			builder.AddAttribute(4, "Class", cssClass);
		builder.AddAttribute(5, "ChildContent", content);
		builder.CloseComponent();
		builder.CloseRegion();
	}
}
