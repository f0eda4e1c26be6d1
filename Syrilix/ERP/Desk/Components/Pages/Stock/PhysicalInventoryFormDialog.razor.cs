/*
 * Drives a dialog for creating or updating a physical stock count of one warehouse.
 * LoadWarehouseStock fills the editable row list from the warehouse's recorded stock, the grid
 * edits those rows through OnPhysicalStockChanged and RemoveItem, and Save validates the form,
 * maps the rows into _request and sends it. _request, _inventoryDate and _items are the state
 * these methods share. The dialog closes only on a successful save or on Cancel.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Admin.PhysicalInventory;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Components.Pages.Stock;

public partial class PhysicalInventoryFormDialog : ComponentBase
{
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
	[Inject] private IPhysicalInventoryService InventoryService { get; set; } = null!;
	[Inject] private IWarehouseService WarehouseService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;

	bool _isValid = true;
	string[] _errors = [];

	private MudForm _form = null!;
	private bool _isSaving = false;

	/// <summary>
	/// With no InventoryId set, Save creates a new inventory rather than updating one.
	/// </summary>
	private SaveInventoryRequest _request = new()
	{
		InventoryDate = DateTime.UtcNow,
		Status = "Draft"
	};
	/// <summary>
	/// Kept apart from _request because the date picker binds a nullable value; Save copies it in
	/// after checking it is not null.
	/// </summary>
	private DateTime? _inventoryDate = DateTime.UtcNow;

	private readonly List<InventoryItemRow> _items = [];

	private bool _isLoadingStock = false;

	private async Task LoadWarehouseStock()
	{
		if (_request.WarehouseId == Guid.Empty)
		{
			Snackbar.Add("Debe seleccionar un depósito", Severity.Warning);
			return;
		}

		_isLoadingStock = true;
		StateHasChanged();

		try
		{
			var result = await InventoryService.GetWarehouseStockAsync(_request.WarehouseId);
			if (!result.Status)
			{
				Snackbar.Add(result.Error?.ErrorMessage ?? "Error al obtener el stock del depósito", Severity.Error);
				return;
			}

			// Rows are cleared only after a successful response, so a failed call leaves the
			// current rows in place.
			_items.Clear();

			// Data that is not a JSON array leaves the list empty and triggers the info message. A
			// row missing a property throws, which the catch below reports, keeping any rows added
			// before it.
			if (result.Data is System.Text.Json.JsonElement el && el.ValueKind == System.Text.Json.JsonValueKind.Array)
			{
				int counter = 1;
				foreach (var item in el.EnumerateArray())
				{
					var productId = item.GetProperty("productId").GetGuid();
					var productName = item.GetProperty("productName").GetString() ?? string.Empty;
					var stock = item.GetProperty("stock").GetDecimal();

					// The physical count starts equal to the system stock, so a stock of 12 gives
					// 12 and a difference of 0 until edited.
					_items.Add(new InventoryItemRow
					{
						Seq = counter++,
						ProductId = productId,
						ProductName = productName,
						SystemStock = stock,
						PhysicalStock = stock,
						Difference = 0
					});
				}
			}

			if (!_items.Any())
			{
				Snackbar.Add("El depósito seleccionado no tiene stock registrado.", Severity.Info);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar stock del depósito", ex.Message);
		}
		finally
		{
			// This runs on the early return as well, so the loading flag never stays set.
			_isLoadingStock = false;
			StateHasChanged();
		}
	}

	private void OnPhysicalStockChanged(InventoryItemRow item, decimal value)
	{
		item.PhysicalStock = value;
		// Physical minus system, so a system stock of 10 counted as 7 gives -3.
		item.Difference = item.PhysicalStock - item.SystemStock;
		StateHasChanged();
	}

	private void RemoveItem(InventoryItemRow item)
	{
		_items.Remove(item);
		// Re-index
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].Seq = i + 1;
		}
		StateHasChanged();
	}

	private async Task Save()
	{
		// Prevents a second submit while a save is in flight.
		if (_isSaving) return;
		await _form.ValidateAsync();
		if (!_form.IsValid)
			return;

		if (_request.WarehouseId == Guid.Empty)
		{
			Snackbar.Add("Debe seleccionar un depósito", Severity.Error);
			return;
		}

		if (!_items.Any())
		{
			Snackbar.Add("Debe haber al menos un producto en el inventario", Severity.Error);
			return;
		}

		if (_inventoryDate == null)
		{
			Snackbar.Add("La fecha de inventario es requerida", Severity.Error);
			return;
		}

		_isSaving = true;
		_request.InventoryDate = _inventoryDate.Value;
		// The difference is recomputed here instead of trusting the row, blank lot and notes
		// become null, and Seq follows the list order.
		_request.Items = _items.Select((x, index) => new InventoryItem
		{
			ProductId = x.ProductId,
			SystemStock = x.SystemStock,
			PhysicalStock = x.PhysicalStock,
			Difference = x.PhysicalStock - x.SystemStock,
			Lot = string.IsNullOrWhiteSpace(x.Lot) ? null : x.Lot,
			ExpirationDate = x.ExpirationDate,
			Notes = string.IsNullOrWhiteSpace(x.Notes) ? null : x.Notes,
			Seq = index + 1
		}).ToList();

		StateHasChanged();

		try
		{
			ServiceResponse<SaveInventoryResponse> result;
			// A non-empty id means an existing inventory, so it is updated; otherwise a new one is
			// created.
			if (_request.InventoryId != null && _request.InventoryId != Guid.Empty)
			{
				result = await InventoryService.UpdateAsync(_request.InventoryId.Value, _request);
			}
			else
			{
				result = await InventoryService.CreateAsync(_request);
			}

			if (result.Status)
			{
				Snackbar.Add("Inventario guardado correctamente", Severity.Success);
				// Returns Ok(true) to the opener; on failure the dialog stays open for correction.
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(result.Error?.ErrorMessage ?? "Error al guardar el inventario", Severity.Error);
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

	/// <summary>
	/// Grid row that holds editable text fields as empty strings; Save turns blank ones into null.
	/// </summary>
	private class InventoryItemRow
	{
		public Guid ProductId { get; set; }
		public string ProductName { get; set; } = string.Empty;
		public decimal SystemStock { get; set; }
		public decimal PhysicalStock { get; set; }
		public decimal Difference { get; set; }
		public string Lot { get; set; } = string.Empty;
		public DateTime? ExpirationDate { get; set; }
		public string Notes { get; set; } = string.Empty;
		public int Seq { get; set; }
	}

	private async Task Cancel()
	{
		MudDialog.Cancel();
		await Task.CompletedTask;
	}
}
