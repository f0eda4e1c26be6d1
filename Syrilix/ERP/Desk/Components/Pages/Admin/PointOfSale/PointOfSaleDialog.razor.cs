/*
 * Drives a dialog that creates or edits a point of sale and, on request, links it to a Mercado
 * Pago Point terminal. On init it loads active companies, then fills the shared _request either
 * from the edited Item or from fixed peripheral defaults. SaveAsync validates the form, sends
 * _request, reloads the local POS configuration when the saved record concerns this machine, and
 * closes the dialog. The terminal flow is: validate with an empty device id to list terminals,
 * pick one with SelectPointTerminal, then SetPointModeAsync. Both the pick and the mode change
 * keep _pointValidation in step without another validation call.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Services.Pos;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Payment;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models.Admin;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.PointOfSale
{
	public partial class PointOfSaleDialog
	{
		/// <summary>
		/// Cascaded from the dialog host; used to close with Ok(true) after a successful save, or
		/// to cancel.
		/// </summary>
		[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
		[Parameter] public Syrilix.Shared.Models.Admin.PointOfSaleItem? Item { get; set; }
		[Parameter] public Guid? DefaultCompanyId { get; set; }
		[Inject] private IPointOfSaleServiceClient PosClient { get; set; } = null!;
		[Inject] private PosConfigurationService PosConfigService { get; set; } = null!;
		[Inject] private ICompanyService CompanyService { get; set; } = null!;
		[Inject] private IMercadoPagoBlazorService MercadoPagoService { get; set; } = null!;
		[Inject] private ISnackbar Snackbar { get; set; } = null!;

		/// <summary>
		/// The form binds to this object and SaveAsync sends it as is. When editing it is replaced
		/// in full; for a new point the default instance is filled in place.
		/// </summary>
		private SavePointOfSaleRequest _request = new();
		private MudForm _form = null!;
		private bool _success;
		private bool _processing;
		private List<GetCompanyResponse> _companies = [];
		/// <summary>
		/// Filled only by ValidatePointTerminalAsync when no device id is typed, and nothing here
		/// clears it again.
		/// </summary>
		private List<PointTerminalDto> _availableTerminals = [];
		private bool _isValidatingPoint;
		private bool _isSettingPointMode;
		/// <summary>
		/// Null until a validation succeeds or a terminal is picked; SetPointModeAsync changes its
		/// mode fields in place.
		/// </summary>
		private ValidatePointTerminalResponse? _pointValidation;

		protected override async Task OnInitializedAsync()
		{
			try
			{
				// Only the first page of up to 100 companies is read, so companies past it don't
				// appear. Any failure leaves the list empty but the dialog still opens.
				var compRes = await CompanyService.SearchCompaniesAsync(new SearchCompanyRequest { PageSize = 100 });
				if (compRes.Status && compRes.Data is not null)
				{
					_companies = [.. compRes.Data.Items
						.Where(c => c.Active)
						.Select(c => new GetCompanyResponse { CompanyId = c.CompanyId, Name = c.Name, CUIT = c.CUIT })];
				}
			}
			catch
			{
				// Swallow errors and proceed with standard defaults
			}

			// Each field is copied from Item, and null peripheral settings get the same defaults a
			// new point gets. For example, a null TicketBaudRate becomes 115200 and a null
			// ScaleMode becomes "Both".
			if (Item is not null)
			{
			_request = new SavePointOfSaleRequest
			{
					Id = Item.Id,
					Number = Item.Number,
					Name = Item.Name,
					HardwareId = Item.HardwareId,
					PosNetIp = Item.PosNetIp,
					PosNetPort = Item.PosNetPort,
					MercadoPagoQrId = Item.MercadoPagoQrId,
					WarehouseId = Item.WarehouseId,
					MpQrCodeUrl = Item.MpQrCodeUrl,
					Inactive = Item.Inactive,
					EnableCashFlow = Item.EnableCashFlow,
					TerminalId = Item.TerminalId,
					MercadoPagoPointDeviceId = Item.MercadoPagoPointDeviceId,
					// Impresora de tickets
					TicketPort = Item.TicketPort,
					TicketBaudRate = Item.TicketBaudRate ?? 115200,
					UseTicketPrinter = Item.UseTicketPrinter,
					// Balanza comercial
					ScaleEnabled = Item.ScaleEnabled,
					ScalePort = Item.ScalePort,
					ScaleBaudRate = Item.ScaleBaudRate ?? 9600,
					ScaleProtocol = Item.ScaleProtocol ?? "ContinuousASCII",
					ScaleBarcodePrefix = Item.ScaleBarcodePrefix ?? "20",
					ScalePluLength = Item.ScalePluLength ?? 5,
					ScaleMode = Item.ScaleMode ?? "Both",
					CompanyId = Item.CompanyId
				};
			}
			else
			{
				// CompanyId comes from DefaultCompanyId, which may be null and leave the company
				// unselected.
				_request.Inactive = false;
				_request.EnableCashFlow = true;
				// Peripheral defaults for new points of sale
				_request.TicketBaudRate = 115200;
				_request.UseTicketPrinter = false;
				_request.ScaleEnabled = false;
				_request.ScaleBaudRate = 9600;
				_request.ScaleProtocol = "ContinuousASCII";
				_request.ScaleBarcodePrefix = "20";
				_request.ScalePluLength = 5;
				_request.ScaleMode = "Both";
				_request.CompanyId = DefaultCompanyId;
			}
		}

		private void LinkCurrentHardware()
		{
			// Only changes the form value; nothing is stored until SaveAsync runs.
			_request.HardwareId = PosConfigService.HardwareId;
			Snackbar.Add("ID de hardware de esta PC asignado", Severity.Info);
		}

		private async Task SaveAsync()
		{
			// Running the validators first makes IsValid reflect every field rather than only
			// fields already touched.
			await _form.ValidateAsync();
			if (!_form.IsValid) return;

			_processing = true;

			var response = await PosClient.SavePointOfSaleAsync(_request);

			if (response.Status)
			{
				// Si estamos editando la caja vinculada a esta PC física o nos la asignan a la PC actual, refrescar el servicio de hardware
				if (PosConfigService.CurrentPos?.Id == _request.Id || _request.HardwareId == PosConfigService.HardwareId)
				{
					await PosConfigService.InitializeAsync();
				}

				Snackbar.Add("Puesto de venta guardado correctamente", Severity.Success);
				// On failure the dialog stays open with the error shown, so the user can correct
				// and retry.
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}

			// Reached after both outcomes, so the busy state clears whether the save succeeded or
			// not.
			_processing = false;
		}

		/// <summary>
		/// Verifica la terminal Point contra Mercado Pago y consulta su modo operativo actual.
		/// </summary>
		private async Task ValidatePointTerminalAsync()
		{
			_isValidatingPoint = true;
			// Clears any earlier result so a stale status isn't shown while the new call runs.
			_pointValidation = null;

			try
			{
				// Si hay 0 terminales, muestra estado vacío en lugar de error.
				// Si hay 1 o más, muestra el listado para selección explícita.
				if (string.IsNullOrWhiteSpace(_request.MercadoPagoPointDeviceId))
				{
					// With no device id, the terminals for the selected company are listed instead
					// of validated. There are three outcomes: a non-empty list to choose from, an
					// empty list (a warning), or a failed call.
					var listRes = await MercadoPagoService.GetPointTerminalsAsync(_request.CompanyId);
					if (listRes.Status && listRes.Data is not null && listRes.Data.Count > 0)
					{
						_availableTerminals = listRes.Data;
						Snackbar.Add($"Se encontraron {_availableTerminals.Count} terminal(es) vinculadas. Seleccione una del listado.", Severity.Info);
						return;
					}

					if (listRes.Status && listRes.Data is not null && listRes.Data.Count == 0)
					{
						Snackbar.Add("No se encontraron terminales Point vinculadas a la cuenta en Mercado Pago.", Severity.Warning);
						return;
					}

					Snackbar.Add(listRes.Error?.ErrorMessage ?? "No se pudieron consultar las terminales de Mercado Pago.", Severity.Warning);
					return;
				}

				// With a device id present, that single device is checked and its current mode is
				// reported.
				var response = await MercadoPagoService.ValidatePointTerminalAsync(new ValidatePointTerminalRequest
				{
					DeviceId = _request.MercadoPagoPointDeviceId,
					CompanyId = _request.CompanyId
				});

				if (response.Status && response.Data is not null)
				{
					_pointValidation = response.Data;

					if (_pointValidation.Exists)
					{
						// The id the service returns replaces the one typed, so the saved value
						// matches Mercado Pago's.
						_request.MercadoPagoPointDeviceId = _pointValidation.DeviceId;

						if (_pointValidation.IsPdvMode)
						{
							Snackbar.Add("Terminal Point verificada y lista para operar en modo PDV.", Severity.Success);
						}
						else
						{
							Snackbar.Add("Terminal encontrada en modo Standalone. Presione 'Activar Modo PDV' para vincular.", Severity.Warning);
						}
					}
					else
					{
						Snackbar.Add(_pointValidation.ErrorMessage ?? "Terminal no encontrada en Mercado Pago.", Severity.Error);
					}
				}
				else
				{
					Snackbar.Add(response.Error?.ErrorMessage ?? "Error al validar la terminal Point.", Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Net.ConnectionError, Severity.Error, ex.Message);
			}
			finally
			{
				// Runs even after an exception, so the validate button is never left in its busy
				// state.
				_isValidatingPoint = false;
			}
		}

		/// <summary>
		/// Activa el modo PDV o Standalone en la terminal Point.
		/// </summary>
		private async Task SetPointModeAsync(string targetMode)
		{
			// Without a device id there is nothing to change, and the method returns before
			// setting the busy flag.
			if (string.IsNullOrWhiteSpace(_request.MercadoPagoPointDeviceId)) return;

			_isSettingPointMode = true;

			try
			{
				var response = await MercadoPagoService.SetPointOperatingModeAsync(new ChangePointOperatingModeRequest
				{
					DeviceId = _request.MercadoPagoPointDeviceId,
					OperatingMode = targetMode,
					CompanyId = _request.CompanyId
				});

				if (response.Status)
				{
					// The comparison ignores case, so "pdv" counts as PDV; any other target is
					// reported as standalone.
					bool isNowPdv = string.Equals(targetMode, "PDV", StringComparison.OrdinalIgnoreCase);
					
					if (isNowPdv)
					{
						Snackbar.Add("Modo PDV activado correctamente en la terminal. Recuerde reiniciar el Point si el cambio no impacta de inmediato.", Severity.Success);
					}
					else
					{
						Snackbar.Add("Modo Autónomo (STANDALONE) activado. Recuerde reiniciar el Point si el cambio no impacta de inmediato.", Severity.Warning);
					}

					// The cached result is updated locally instead of validating again. If nothing
					// was validated or picked yet, only the snackbar reports the change.
					if (_pointValidation is not null)
					{
						_pointValidation.OperatingMode = targetMode;
						_pointValidation.StatusDescription = isNowPdv
							? "Terminal verificada y activa en modo PDV (Lista para operar)."
							: "Terminal en modo autónomo (STANDALONE). Ingrese montos manualmente en el teclado del equipo o active el modo PDV.";
					}
				}
				else
				{
					Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo cambiar el modo de la terminal.", Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cambiar modo de la terminal", ex.Message);
			}
			finally
			{
				_isSettingPointMode = false;
			}
		}

		/// <summary>
		/// Acción al seleccionar una de las terminales retornadas por Mercado Pago.
		/// </summary>
		private void SelectPointTerminal(PointTerminalDto terminal)
		{
			// Picking from the list builds a validation result from the list entry alone, without
			// calling the service. Exists is set true, and the status text depends on a
			// case-insensitive match of the mode against "PDV".
			_request.MercadoPagoPointDeviceId = terminal.Id;
			
			_pointValidation = new ValidatePointTerminalResponse
			{
				Exists = true,
				DeviceId = terminal.Id,
				Model = terminal.Model,
				OperatingMode = terminal.OperatingMode,
				StatusDescription = string.Equals(terminal.OperatingMode, "PDV", StringComparison.OrdinalIgnoreCase)
					? "Terminal seleccionada y activa en modo PDV."
					: "Terminal seleccionada en modo Standalone. Requiere activación de modo PDV."
			};

			Snackbar.Add($"Terminal {terminal.Id} seleccionada", Severity.Info);
		}

		/// <summary>
		/// Closes with a cancel result, so the caller sees no save and _request is discarded.
		/// </summary>
		private void Cancel() => MudDialog.Cancel();
	}
}
