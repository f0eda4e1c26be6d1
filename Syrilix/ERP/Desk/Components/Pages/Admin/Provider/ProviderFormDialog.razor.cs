/*
 * Code-behind for a dialog that creates or edits a provider through a MudForm bound to the
 * _provider request object. When ProviderId is set, initialization loads the provider record and
 * its current-account data at the same time; otherwise the form starts blank with Active set to
 * true. Save validates the form, calls update or create depending on ProviderId, and closes the
 * dialog with Ok(true) on success. ConsultAfipPadron fills the form from the AFIP taxpayer lookup,
 * matching state and city names loosely through NormalizeText. Each long call sets a busy flag
 * that is cleared in a finally block, followed by StateHasChanged.
 */
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Finance;
using Syrilix.ERP.Models.Admin.Finance;
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.Shared.AFIP.DTOs;
using Syrilix.Shared.Messages;
using static Syrilix.Shared.Messages.Err;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Provider
{
	public partial class ProviderFormDialog
	{
		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; } = null!;

		[Parameter]
		public Guid? ProviderId { get; set; }


		private bool _isValid = true;
		private string[] _errors = [];
		private MudForm _form = null!;
		private bool _isSaving;
		private bool _isConsultingAfip;
		/// <summary>
		/// New providers default to Active; when editing, LoadProvider replaces this object with
		/// one copied from the server response.
		/// </summary>
		private SaveProviderRequest _provider = new() { Active = true };
		private List<SearchProviderCurrentAccountResponse> _movements = [];
		private decimal _totalBalance;
		private decimal _totalPaid;
		private bool _isLoadingProvider;
		private bool _isLoadingFinance;

		[Inject]
		private IProviderService ProviderService { get; set; } = null!;

		[Inject]
		private IAdminStateClient StateClient { get; set; } = null!;

		[Inject]
		private IAdminCityClient CityClient { get; set; } = null!;

		[Inject]
		private IAfipService AfipService { get; set; } = null!;

		[Inject]
		private ISnackbar Snackbar { get; set; } = null!;

		[Inject]
		private Syrilix.ERP.Client.Services.Security.IImpersonationService ImpersonationService { get; set; } = null!;

		[Inject]
		private IAuthStateService AuthStateService { get; set; } = null!;

		[Inject]
		private IProviderCurrentAccountService ProviderCurrentAccountService { get; set; } = null!;

		protected override async Task OnInitializedAsync() 
		{ 
			if (ProviderId.HasValue) 
			{ 
				_isLoadingProvider = true;

				try
				{
					// Both loads run concurrently. LoadFinanceData manages its own
					// _isLoadingFinance flag, so the two flags clear independently, and this
					// finally clears _isLoadingProvider even if a load throws.
					await Task.WhenAll(
						LoadProvider(),
						LoadFinanceData()
					);
				}
				finally
				{
					_isLoadingProvider = false;
					StateHasChanged();
				}
			} 
		}

		private async Task LoadProvider()
		{
			try
			{
				// The null-forgiving operator relies on OnInitializedAsync calling this only when
				// ProviderId has a value.
				var response = await ProviderService.GetProviderAsync(ProviderId!.Value);
				if (response is { Status: true, Data: not null })
				{
					var provider = response.Data;
					_provider = new SaveProviderRequest
					{
						ProviderId = provider.ProviderId,
						Name = provider.Name,
						Address = provider.Address,
						CityId = provider.CityId,
						StateId = provider.StateId,
						IvaId = provider.IvaId,
						Phone = provider.Phone,
						Cuit = provider.Cuit,
						Zip = provider.Zip,
						Active = provider.Active
					};
					return;
				}

				// Message precedence is the error's message, then a non-blank Message, then a
				// fixed fallback; the dialog then cancels because there is nothing to edit.
				Snackbar.Add(response.Error?.ErrorMessage ?? (!string.IsNullOrWhiteSpace(response.Message) ? response.Message : "No se pudo cargar el proveedor."), Severity.Error);
				MudDialog.Cancel();
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
				MudDialog.Cancel();
			}
		}

		private Task OnStateChanged(Guid newStateId)
		{
			// Only a real change clears the city, so selecting the same state again keeps the
			// chosen city.
			if (_provider.StateId != newStateId)
			{
				_provider.StateId = newStateId;
				_provider.CityId = Guid.Empty; // Limpiar ciudad al cambiar de provincia
			}
			return Task.CompletedTask;
		}

		private async Task Save()
		{
			// Ignores repeated clicks while a save is still running.
			if (_isSaving) return;
			await _form.ValidateAsync();
			if (!_form.IsValid)
			{
				return;
			}

			_isSaving = true;
			StateHasChanged();

			try
			{
				ServiceResponse<SaveProviderResponse> response;

				if (ProviderId.HasValue)
				{
					response = await ProviderService.UpdateProviderAsync(ProviderId.Value, _provider);
				}
				else
				{
					response = await ProviderService.CreateProviderAsync(_provider);
				}

				if (response.Status)
				{
					var successMessage = ProviderId.HasValue 
						? "Proveedor actualizado correctamente" 
						: "Proveedor creado correctamente";
					
					Snackbar.Add(successMessage, Severity.Success);
					
					// Ok(true) separates a successful save from the plain Cancel used on load
					// failure and by the Cancel button.
					MudDialog.Close(DialogResult.Ok(true));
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
				_isSaving = false;
				StateHasChanged();
			}
		}

		private async Task Cancel()
		{
			MudDialog.Cancel();
			await Task.CompletedTask;
		}

		private async Task LoadFinanceData()
		{
			if (!ProviderId.HasValue) return;

			_isLoadingFinance = true;
			StateHasChanged();

			try 
			{
				// 1. Get Balance
				var balanceResponse = await ProviderCurrentAccountService.GetProviderBalanceAsync(ProviderId.Value);
				if (balanceResponse.Status && balanceResponse.Data != null)
				{
					// If the balance call fails, _totalBalance keeps its previous value, which
					// starts at 0.
					_totalBalance = balanceResponse.Data.TotalBalance;
				}

				// 2. Get Movements
				var movementsResponse = await ProviderCurrentAccountService.SearchProviderAccountMovementsAsync(new SearchProviderCurrentAccountRequest 
				{ 
					ProviderId = ProviderId.Value,
					PageIndex = 0,
					PageSize = 1000 
				});
				
				// Only the first page of up to 1000 movements is requested, so the list and
				// _totalPaid cover those movements alone.
				if (movementsResponse.Status && movementsResponse.Data != null)
				{
					_movements = movementsResponse.Data.Items.ToList();
					// Absolute values are used, so payments stored as negative still add up
					// positively; for example, payment amounts of -500 and 200 give 700.
					_totalPaid = _movements
						.Where(x => x.Type == "PaymentProvider")
						.Sum(x => Math.Abs(x.Amount));
				}
			}
			catch(Exception ex) 
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar cuenta corriente", ex.Message);
			}
			finally
			{
				_isLoadingFinance = false;
				StateHasChanged();
			}
		}

		/// <summary>
		/// Types other than the two known ones fall back to the default color.
		/// </summary>
		private Color GetColorForType(string type) => type switch
		{
			"Purchase" => Color.Error,
			"PaymentProvider" => Color.Success,
			_ => Color.Default
		};

		/// <summary>
		/// Unknown types are shown with their raw value.
		/// </summary>
		private string GetLocalizedType(string type) => type switch
		{
			"Purchase" => "Compra",
			"PaymentProvider" => "Pago",
			_ => type
		};

		private async Task ConsultAfipPadron()
		{
			// A blank CUIT stops the lookup before any busy flag is set.
			if (string.IsNullOrWhiteSpace(_provider.Cuit))
			{
				Snackbar.Add("Ingrese un CUIT para consultar", Severity.Warning);
				return;
			}

			_isConsultingAfip = true;
			StateHasChanged();

			try
			{
				// 1. Consult AFIP
				var response = await AfipService.ConsultTaxpayerAsync(new ConsultTaxpayerRequest { Cuit = _provider.Cuit });

				if (!response.Status)
				{
					Snackbar.Add(Err.Ui.ActionError, Severity.Error, "consultar padrón de AFIP", response.Error?.ErrorMessage ?? "No se pudieron obtener datos del padrón");
					// Returning here still runs the finally, which clears _isConsultingAfip.
					return;
				}

				var data = response.Data;
				if (data != null)
				{
					// Basic fields
					_provider.Name = data.Denomination;
					// AFIP values overwrite whatever the user had typed in these fields.
					_provider.Address = data.Address;
					_provider.Zip = data.ZipCode;

					// 3. Resolve State
					if (!string.IsNullOrEmpty(data.State))
					{
						var statesResponse = await StateClient.GetStateLookupAsync(new LookupRequest(), take: 0);
						if (statesResponse is { Status: true, Data: not null })
						{
							// Normalize and search for state
							var normalizedState = NormalizeText(data.State);
							// Matching is a two-way substring test on normalized names, and the
							// first hit in lookup order wins; for example, "Córdoba" and "CORDOBA"
							// both normalize to "cordoba" and match.
							var matchedState = statesResponse.Data.FirstOrDefault(x => 
								NormalizeText(x.Name).Contains(normalizedState) || 
								normalizedState.Contains(NormalizeText(x.Name)));
							
							if (matchedState != null)
							{
								// If no state matches, StateId and CityId keep their earlier
								// values.
								_provider.StateId = matchedState.AsGuid();

								// 4. Resolve City
								if (!string.IsNullOrEmpty(data.City))
								{
									// The city lookup is filtered by the state just resolved, so a
									// city is only looked for after a state match.
									var citiesResponse = await CityClient.GetCityLookupAsync(new LookupRequest(), _provider.StateId, 0);
									if (citiesResponse is { Status: true, Data: not null })
									{
										var normalizedCity = NormalizeText(data.City);
										var matchedCity = citiesResponse.Data.FirstOrDefault(x => 
											NormalizeText(x.Name).Contains(normalizedCity) || 
											normalizedCity.Contains(NormalizeText(x.Name)));
											
										if (matchedCity != null)
										{
											_provider.CityId = matchedCity.AsGuid();
										}
									}
								}
							}
						}
					}

					// 5. Resolve IVA
					if (data.IvaConditionCode > 0)
					{
						// A code of zero or below leaves the current IVA selection unchanged.
						_provider.IvaId = data.IvaConditionCode;
					}

					Snackbar.Add("Datos del padrón de AFIP cargados correctamente", Severity.Success);
				}

				StateHasChanged();
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "consultar padrón", ex.Message);
			}
			finally
			{
				_isConsultingAfip = false;
				StateHasChanged();
			}
		}

		private string NormalizeText(string text)
		{
			if (string.IsNullOrEmpty(text)) return string.Empty;
			// Lowercasing first means only lowercase accented letters need replacing; null or
			// empty input returns an empty string.
			return text.ToLowerInvariant()
				.Replace("á", "a")
				.Replace("é", "e")
				.Replace("í", "i")
				.Replace("ó", "o")
				.Replace("ú", "u")
				.Replace("ñ", "n")
				.Trim();
		}
	}
}
