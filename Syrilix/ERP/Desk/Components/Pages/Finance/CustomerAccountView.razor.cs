/*
 * Shows one customer's account balance and movement history. On initialization the route client id
 * is parsed; an unparsable or empty id sets the error state and no service call is made. Otherwise
 * LoadDataAsync fetches the balance and then the movements, turning any unsuccessful result into
 * an exception so that one catch sets the error message and shows a snackbar. When the payment
 * dialog closes without being cancelled, both are reloaded.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Desk.Components.Pages.Finance;

public partial class CustomerAccountView : ComponentBase
{
	[Parameter]
	public string ClientId { get; set; } = string.Empty;

	[Inject]
	private Syrilix.ERP.Client.Services.Finance.ICustomerAccountService CustomerAccountService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Inject]
	private IDialogService DialogService { get; set; } = null!;

	[Inject]
	private NavigationManager Navigation { get; set; } = null!;

	private Guid _clientIdGuid;
	private bool _isLoading = false;
	private bool _hasError = false;
	private string _errorMessage = string.Empty;

	private Syrilix.ERP.Models.Admin.Finance.GetCustomerAccountBalanceResponse _balanceInfo = new();
	private List<Syrilix.ERP.Models.Admin.Finance.SearchCustomerAccountResponse> _history = [];

	protected override async Task OnInitializedAsync()
	{
		// Guid.Empty is rejected as well, so an all-zero id never reaches the service.
		if (!Guid.TryParse(ClientId, out _clientIdGuid) || _clientIdGuid == Guid.Empty)
		{
			_hasError = true;
			_errorMessage = "ID de cliente no válido.";
			return;
		}

		await LoadDataAsync();
	}

	private async Task LoadDataAsync()
	{
		_isLoading = true;
		_hasError = false;
		// Rendering before the first await lets the loading state show while the requests are
		// pending.
		StateHasChanged();

		try
		{
			var balanceResult = await CustomerAccountService.GetCustomerBalanceAsync(_clientIdGuid);
			if (balanceResult.Status && balanceResult.Data is not null)
			{
				_balanceInfo = balanceResult.Data;
			}
			else
			{
				// Throwing here skips the history request, and the catch below turns this message
				// into the page error.
				throw new InvalidOperationException(balanceResult.Error?.ErrorMessage ?? "No se pudo obtener el saldo del cliente.");
			}

			var historyRequest = new Syrilix.ERP.Models.Admin.Finance.SearchCustomerAccountRequest
			{
				ClientId = _clientIdGuid,
				PageIndex = 0,
				PageSize = 1000
			};

			var historyResult = await CustomerAccountService.SearchCustomerAccountMovementsAsync(historyRequest);
			if (historyResult.Status && historyResult.Data is not null)
			{
				_history = [.. historyResult.Data.Items];
			}
			else
			{
				throw new InvalidOperationException(historyResult.Error?.ErrorMessage ?? "No se pudo obtener el historial de movimientos.");
			}
		}
		catch (Exception ex)
		{
			_hasError = true;
			_errorMessage = ex.Message;
			Snackbar.Add(_errorMessage, Severity.Error);
		}
		finally
		{
			// Runs on success and failure alike, so the loading flag is always cleared.
			_isLoading = false;
			StateHasChanged();
		}
	}

	private string GetBalanceStatusLabel()
	{
		// A positive balance means the customer owes money: 150 gives the debt label, -20 the
		// credit label and 0 the no-debt label.
		if (_balanceInfo.TotalBalance > 0)
		{
			return "El cliente registra deuda pendiente";
		}

		if (_balanceInfo.TotalBalance < 0)
		{
			return "El cliente tiene saldo a favor";
		}

		return "Cuenta corriente sin deuda";
	}

	private static Color GetColorForType(string type) => type switch
	{
		"Sale" => Color.Error,
		"Payment" => Color.Success,
		"CreditNote" => Color.Info,
		_ => Color.Default
	};

	/// <summary>
	/// Unrecognized types are shown as their raw type string.
	/// </summary>
	private static string GetLocalizedType(string type) => type switch
	{
		"Sale" => "Venta",
		"Payment" => "Cobro",
		"CreditNote" => "Nota de Crédito",
		_ => type
	};

	private async Task OpenPaymentDialogAsync()
	{
		var parameters = new DialogParameters
		{
			["ClientId"] = _clientIdGuid
		};

		var options = new DialogOptions { MaxWidth = MaxWidth.ExtraLarge, FullWidth = true, CloseButton = true };
		var dialog = await DialogService.ShowAsync<Components.Pages.Finance.CustomerPaymentDialog>("Registrar Cobro de Cliente", parameters, options);
		var result = await dialog.Result;

		// A null or cancelled result leaves the loaded data unchanged.
		if (result is not null && !result.Canceled)
		{
			await LoadDataAsync();
		}
	}

	private void GoBack()
	{
		Navigation.NavigateTo("/admin/clients");
	}
}
