using Syrilix.ERP.Client.Services.Finance;
using Syrilix.ERP.Models.Finance;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Syrilix.Shared;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

/// <summary>
/// Diálogo MudBlazor completamente logic-separated (.razor.cs) para ejecutar el
/// arqueo parcial (cierre parcial de turno) o cierre final de caja, desglosado por medio de pago.
/// </summary>
public partial class CashCloseDialog : ComponentBase
{
	/// <summary>
	/// Referencia a la instancia del diálogo inyectada en cascada por el servicio <see cref="IDialogService"/>.
	/// </summary>
	[CascadingParameter]
	IMudDialogInstance MudDialog { get; set; } = default!;

	/// <summary>
	/// Cliente compartido de servicios de caja para enviar peticiones al backend.
	/// </summary>
	[Inject]
	ICashServiceClient CashServiceClient { get; set; } = default!;

	/// <summary>
	/// Servicio de notificaciones (Snackbar) inyectado para mostrar retroalimentación al usuario.
	/// </summary>
	[Inject]
	ISnackbar Snackbar { get; set; } = default!;

	/// <summary>
	/// Identificador único de la sesión de caja abierta que se desea cerrar o arquear.
	/// </summary>
	[Parameter]
	public Guid SessionId { get; set; }

	/// <summary>
	/// Monto teórico acumulado calculado por el sistema en efectivo durante la sesión.
	/// </summary>
	[Parameter]
	public decimal CalculatedCash { get; set; }

	/// <summary>
	/// Monto teórico acumulado calculado por el sistema en Mercado Pago QR durante la sesión.
	/// </summary>
	[Parameter]
	public decimal CalculatedMp { get; set; }

	/// <summary>
	/// Monto teórico acumulado calculado por el sistema en tarjetas POS físicas (Postnet) durante la sesión.
	/// </summary>
	[Parameter]
	public decimal CalculatedCard { get; set; }

	/// <summary>
	/// Monto teórico acumulado calculado por el sistema en transferencias bancarias durante la sesión.
	/// </summary>
	[Parameter]
	public decimal CalculatedBank { get; set; }

	/// <summary>
	/// Monto teórico acumulado calculado por el sistema en cheques físicos (valores al día) durante la sesión.
	/// </summary>
	[Parameter]
	public decimal CalculatedCheque { get; set; }

	/// <summary>
	/// Monto teórico acumulado calculado por el sistema en otros QR (Modo/Billeteras) durante la sesión.
	/// </summary>
	[Parameter]
	public decimal CalculatedOtherQr { get; set; }
	/// <summary>
	/// Monto acumulado en cuentas corrientes (Ctas. Cte.) / Fiado abiertas y finalizadas durante el turno.
	/// </summary>
	[Parameter]
	public decimal CalculatedOnAccount { get; set; }

	/// <summary>
	/// Modelo de datos completo que representa la petición del cierre o arqueo que se enviará al backend.
	/// </summary>
	readonly CloseCashSessionRequest _request = new();

	/// <summary>
	/// Respuesta consolidada devuelta por el servidor tras procesar exitosamente el arqueo/cierre,
	/// conteniendo los balances declarados, teóricos y las diferencias calculadas.
	/// </summary>
	private CloseCashSessionResponse? _responseResult;

	/// <summary>
	/// Referencia al componente contenedor del formulario (<see cref="MudForm"/>) utilizado para disparar validaciones.
	/// </summary>
	private MudForm _form = default!;

	/// <summary>
	/// Indica si la validación local de MudForm es exitosa (todos los campos cumplen las reglas).
	/// </summary>
	private bool _success;

	/// <summary>
	/// Indica si el diálogo se encuentra procesando una operación de guardado en el servidor.
	/// </summary>
	private bool _isSaving;

	// <summary>
	// Evento del ciclo de vida de Blazor ejecutado al inicializar el diálogo.
	// Pre-carga los campos declarados con los conteos teóricos calculados por el sistema en la sesión.
	// </summary>
	protected override void OnInitialized()
	{
		// The session id is copied once at initialization. A later change to the SessionId
		// parameter does not reach the request.
		_request.SessionId = SessionId;
		// This is only a placeholder. Submit overwrites it with the sum of all declared methods
		// before sending.
		_request.DeclaredBalance = 0m;

		// Pre-cargamos el formulario con los conteos teóricos obtenidos de la sesión abierta
		_request.DeclaredCash = 0m;
		_request.DeclaredMp = CalculatedMp;
		_request.DeclaredOtherQr = CalculatedOtherQr;
		_request.DeclaredCard = CalculatedCard;
		_request.DeclaredBank = CalculatedBank;
		_request.DeclaredCheque = CalculatedCheque;
		_request.DeclaredOnAccount = CalculatedOnAccount; // Declaración inicial en Ctas. Cte. abiertas
		// The request is a partial count unless the form switches it to a final close.
		_request.IsPartial = true; // Por defecto realizamos un arqueo parcial de turno
	}

	// <summary>
	// Cancela el diálogo y lo cierra de forma segura sin aplicar cambios.
	// </summary>
	private void Cancel() =>
		MudDialog.Cancel();

	// <summary>
	// Valida de forma síncrona todos los campos del formulario.
	// Si las reglas se cumplen, consume el servicio de cliente compartido para procesar el arqueo o cierre
	// y retroalimenta al usuario mediante el servicio estándar Snackbar.
	// </summary>
	private async Task Submit()
	{
		await _form.ValidateAsync();

		if (!_form.IsValid)
			return;

		_isSaving = true;
		try
		{
			// Calcular y asignar la declaración total sumando todos los medios (incluyendo la cuenta corriente)
			_request.DeclaredBalance = _request.DeclaredCash + _request.DeclaredMp + _request.DeclaredOtherQr + 
				_request.DeclaredCard + _request.DeclaredBank + _request.DeclaredCheque + _request.DeclaredOnAccount;

			// The request carries the total computed just above. For example, cash 100, Mercado
			// Pago 50, on account 30 and the rest at 0 give a DeclaredBalance of 180.
			ServiceResponse<CloseCashSessionResponse> result = await CashServiceClient.CloseSessionAsync(_request);

			// Both a true Status and non-null Data are required. Status true with null Data takes
			// the error branch and shows the fallback message.
			if (result.Status && result.Data is not null)
			{
				Snackbar.Add(result.Message ?? "La caja se ha procesado correctamente.", Severity.Success);
				// The result is kept only on success. Until then the breakdown is empty and
				// CloseDialog returns a null payload.
				_responseResult = result.Data;
			}
			else
			{
				Snackbar.Add(result.Error?.ErrorMessage ?? "Error al cerrar la caja.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			// A thrown exception leaves the dialog open and keeps any earlier result, so the user
			// can submit again.
			Snackbar.Add($"Error de sistema al cerrar caja: {ex.Message}", Severity.Error);
		}
		finally
		{
			// This reset runs on success, on error and on exception, so the saving state never
			// stays stuck.
			_isSaving = false;
		}
	}

	// <summary>
	// Confirma y cierra el diálogo de arqueo retornando el resultado exitoso.
	// </summary>
	private void CloseDialog() =>
		MudDialog.Close(DialogResult.Ok(_responseResult));

	// <summary>
	// Construye dinámicamente la lista de filas para el desglose del resumen de cierre.
	// </summary>
	/// <summary>
	/// Construye y devuelve la colección dinámica de filas comparativas a renderizar en el grid de desglose.
	/// </summary>
	/// <returns>Una colección de filas de desglose por medio de pago.</returns>
	private List<CloseBreakdownRow> GetBreakdownItems()
	{
		// Before a successful submit there is nothing to compare, so no rows are shown.
		if (_responseResult is null)
			return [];

		// The total row takes the server's DeclaredBalance and CalculatedBalance as returned. It
		// is not the sum of the rows above, and IsTotal marks it as the last row.
		return
		[
			new() { Name = "Efectivo", Declared = _responseResult.DeclaredCash, Calculated = _responseResult.CalculatedCash },
			new() { Name = "Mercado Pago QR", Declared = _responseResult.DeclaredMp, Calculated = _responseResult.CalculatedMp },
			new() { Name = "Otros QR (Modo/Billeteras)", Declared = _responseResult.DeclaredOtherQr, Calculated = _responseResult.CalculatedOtherQr },
			new() { Name = "Tarjetas (Postnet)", Declared = _responseResult.DeclaredCard, Calculated = _responseResult.CalculatedCard },
			new() { Name = "Transf. Bancarias", Declared = _responseResult.DeclaredBank, Calculated = _responseResult.CalculatedBank },
			new() { Name = "Cheques", Declared = _responseResult.DeclaredCheque, Calculated = _responseResult.CalculatedCheque },
			new() { Name = "Cuenta Corriente", Declared = _responseResult.DeclaredOnAccount, Calculated = _responseResult.CalculatedOnAccount },
			new() { Name = "Total General", Declared = _responseResult.DeclaredBalance, Calculated = _responseResult.CalculatedBalance, IsTotal = true }
		];
	}
}
