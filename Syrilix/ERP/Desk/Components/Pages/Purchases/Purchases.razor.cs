/*
 * Purchase list page built on a server-paged MudDataGrid. ServerReload turns the grid state into a
 * SearchPurchaseRequest and maps the service response to grid rows. A failed search shows an error
 * and an empty grid. Create and edit both open PurchaseFormDialog, differing only in the
 * PurchaseId passed, and reload the grid unless the dialog was cancelled. Permissions are loaded
 * once on initialisation; a failure there is reported but does not stop the page.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared.Dialogs;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Purchases;

/// <summary>
/// Listado de compras: alta y edición con <see cref="PurchaseFormDialog"/> e impresión de la constancia con <see cref="PurchasePrintDialog"/>.
/// </summary>
public partial class Purchases
{
	[Inject]
	private IPurchaseService PurchaseService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Inject]
	private IDialogService DialogService { get; set; } = null!;

	[Inject]
	private IPermissionService PermissionService { get; set; } = null!;

	/// <summary>
	/// Kept so the dialog handlers can call ReloadServerData after a purchase is saved.
	/// </summary>
	private MudDataGrid<PurchaseSummaryDto> _dataGrid = null!;

	protected override async Task OnInitializedAsync()
	{
		try
		{
			await PermissionService.LoadPermissionsAsync();
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
		}
	}

	private async Task<GridData<PurchaseSummaryDto>> ServerReload(GridState<PurchaseSummaryDto> state, CancellationToken ct)
	{
		var request = new SearchPurchaseRequest();

		// Passes "Id desc" as the defaultSort to MapState, the extension that fills the request
		// from the grid's state.
		request.MapState(state, defaultSort: "Id desc");

		// The grid's cancellation token is forwarded, so a load the grid no longer needs can be
		// cancelled.
		var response = await PurchaseService.SearchPurchasesAsync(request, ct);

		if (response.Status)
		{
			return response.ToGridData();
		}

		// On failure the grid gets an empty GridData instead of an exception, and the reason is
		// shown in a snackbar.
		Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
		return new GridData<PurchaseSummaryDto>();
	}

	private async Task OpenCreateDialog()
	{
		// A null PurchaseId tells PurchaseFormDialog to start a new purchase.
		var parameters = new DialogParameters<PurchaseFormDialog>
			{
				{ x => x.PurchaseId, null }
			};

		var options = new DialogOptions { MaxWidth = MaxWidth.ExtraLarge, FullWidth = true };
		var dialog = await DialogService.ShowAsync<PurchaseFormDialog>("Nueva Compra", parameters, options);
		var result = await dialog.Result;

		// A null or cancelled result leaves the grid as it is; any other close triggers a server
		// reload.
		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenEditDialog(Guid purchaseId)
	{
		var parameters = new DialogParameters<PurchaseFormDialog>
			{
				{ x => x.PurchaseId, purchaseId }
			};

		var options = new DialogOptions { MaxWidth = MaxWidth.ExtraLarge, FullWidth = true };
		var dialog = await DialogService.ShowAsync<PurchaseFormDialog>("Editar Compra", parameters, options);
		var result = await dialog.Result;

		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenPrintDialog(Guid purchaseId)
	{
		var parameters = new DialogParameters<PurchasePrintDialog>
			{
				{ x => x.PurchaseId, purchaseId }
			};

		var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true, CloseButton = true };
		// The result is not awaited, since printing does not change the list; the empty title
		// relies on CloseButton for dismissal.
		await DialogService.ShowAsync<PurchasePrintDialog>(string.Empty, parameters, options);
	}
}
