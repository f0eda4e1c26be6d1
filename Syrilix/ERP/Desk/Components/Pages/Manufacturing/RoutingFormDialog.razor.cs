/*
 * Code-behind for a dialog that creates or edits a routing and its ordered list of operations. On
 * start it loads up to 200 active work centers for selection. It then either loads an existing
 * routing into an editable SaveRoutingRequest or begins a new one with a single blank operation.
 * Operations are added and removed in memory, and removing one renumbers the rest. Save validates
 * the form, requires at least one operation, then updates or creates depending on whether the
 * model carries an id, closing with Ok(true) on success.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Models.Manufacturing.Routing;
using Syrilix.ERP.Models.Manufacturing.WorkCenter;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.Manufacturing;

public partial class RoutingFormDialog
{
	[CascadingParameter]
	private MudBlazor.IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter]
	public Guid? RoutingId { get; set; }

	[Inject]
	private IRoutingService RoutingService { get; set; } = null!;

	[Inject]
	private IWorkCenterService WorkCenterService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	private MudForm? _form;
	private bool _isValid = true;
	private bool _isSaving;
	private string[] _errors = Array.Empty<string>();

	/// <summary>Shadow property for the MudSwitch — inverts Inactive ↔ Active.</summary>
	private bool _isActive
	{
		get => !_model.Inactive;
		set => _model.Inactive = !value;
	}
	private List<WorkCenterItem> _availableWorkCenters = new();

	/// <summary>
	/// Defaults for a new routing; loading an existing one replaces this whole object.
	/// </summary>
	private SaveRoutingRequest _model = new SaveRoutingRequest
	{
		Version = 1,
		Inactive = false,
		Operations = new List<SaveRoutingOperationDto>()
	};

	protected override async Task OnInitializedAsync()
	{
		// Work centers load first; a failure here only shows a warning and the dialog stays
		// usable.
		await LoadWorkCentersAsync();

		// An id of Guid.Empty counts as absent, so the dialog starts a new routing.
		if (RoutingId.HasValue && RoutingId.Value != Guid.Empty)
		{
			await LoadRoutingAsync();
		}
		else
		{
			AddOperation(); // Initialize with at least one empty operation
		}
	}

	private async Task LoadWorkCentersAsync()
	{
		try
		{
			var workCentersResponse = await WorkCenterService.SearchWorkCentersAsync(new SearchWorkCenterRequest
			{
				PageSize = 200, // Capture active stations for the dropdown
				Inactive = false 
			});

			if (workCentersResponse != null && workCentersResponse.Status && workCentersResponse.Data != null)
			{
				_availableWorkCenters = workCentersResponse.Data.Items.ToList();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Warning, "cargar centros de trabajo", ex.Message);
		}
	}

	private async Task LoadRoutingAsync()
	{
		try
		{
			var response = await RoutingService.GetRoutingAsync(RoutingId!.Value);

			if (response != null && response.Status && response.Data != null)
			{
				var dto = response.Data;
				// New request and operation objects are built from the fetched routing, keeping
				// their ids so Save can tell an edit from a create.
				_model = new SaveRoutingRequest
				{
					Id = dto.Id,
					Code = dto.Code,
					Name = dto.Name,
					Description = dto.Description,
					OutputProductId = dto.OutputProductId,
					Version = dto.Version,
					Inactive = dto.Inactive,
					Operations = dto.Operations.Select(o => new SaveRoutingOperationDto
					{
						Id = o.Id,
						Sequence = o.Sequence,
						Name = o.Name,
						Description = o.Description,
						WorkCenterId = o.WorkCenterId,
						SetupTimeMinutes = o.SetupTimeMinutes,
						RunTimeMinutesPerUnit = o.RunTimeMinutesPerUnit,
						LaborCostPerUnit = o.LaborCostPerUnit,
						MachineCostPerUnit = o.MachineCostPerUnit,
						Inactive = o.Inactive
					}).ToList()
				};
			}
			else
			{
				Snackbar.Add(response?.Error?.ErrorMessage ?? "No fue posible cargar la hoja de ruta.", Severity.Error);
				// The dialog closes when the routing cannot be loaded, since there is nothing to
				// edit.
				MudDialog.Cancel();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			MudDialog.Cancel();
		}
	}

	private void AddOperation()
	{
		// Next sequence is the highest existing one plus one, so sequences 1, 2, 5 give 6, and an
		// empty list gives 1.
		int nextSequence = _model.Operations.Count > 0 ? _model.Operations.Max(o => o.Sequence) + 1 : 1;
		_model.Operations.Add(new SaveRoutingOperationDto
		{
			Sequence = nextSequence,
			Name = string.Empty,
			SetupTimeMinutes = 0,
			RunTimeMinutesPerUnit = 0,
			LaborCostPerUnit = 0,
			MachineCostPerUnit = 0
		});
	}

	/// <summary>
	/// Renumbering follows list order, not the old sequence values: removing the second of 1, 2, 3
	/// leaves 1, 2.
	/// </summary>
	private void RemoveOperation(SaveRoutingOperationDto op)
	{
		_model.Operations.Remove(op);
		
		// Re-sequence remaining operations
		int seq = 1;
		foreach (var item in _model.Operations)
		{
			item.Sequence = seq++;
		}
	}

	private async Task Save()
	{
		// Ignores repeated clicks while a save is still running.
		if (_isSaving) return;
		await _form!.Validate();
		if (!_isValid)
		{
			return;
		}

		// A routing with no operations is rejected before any service call.
		if (_model.Operations.Count == 0)
		{
			Snackbar.Add("Debe ingresar al menos una operación para la hoja de ruta.", Severity.Warning);
			return;
		}

		_isSaving = true;

		try
		{
			// An id that is present and not Guid.Empty means update; otherwise create.
			var response = _model.Id.HasValue && _model.Id.Value != Guid.Empty
				? await RoutingService.UpdateAsync(_model.Id.Value, _model)
				: await RoutingService.CreateAsync(_model);

			if (response.Status)
			{
				Snackbar.Add("Hoja de ruta guardada exitosamente.", Severity.Success);
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				// On a failed save the dialog stays open so the user can correct and retry.
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al guardar la hoja de ruta.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "persistir", ex.Message);
		}
		finally
		{
			// Always cleared, so a later attempt can run after an error or exception.
			_isSaving = false;
		}
	}

	private Task Cancel()
	{
		MudDialog.Cancel();
		return Task.CompletedTask;
	}
}
