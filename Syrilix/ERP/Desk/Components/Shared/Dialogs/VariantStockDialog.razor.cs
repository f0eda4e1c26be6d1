/*
 * Code-behind for a MudBlazor dialog that displays a variant's size, optional barcode and
 * warehouse stock entries, all passed in as parameters.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Models.Admin.Product;

namespace Syrilix.ERP.Desk.Components.Shared.Dialogs;

public partial class VariantStockDialog
{
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter] public string Size { get; set; } = string.Empty;
	[Parameter] public string? Barcode { get; set; }
	[Parameter] public List<WarehouseStockDto> StockSettings { get; set; } = [];

	/// <summary>
	/// Closing always returns Ok(true), so callers only ever see a confirmed result.
	/// </summary>
	private void Close() => MudDialog.Close(DialogResult.Ok(true));
}
