/*
 * Backs a Blazor page that lists scheduled report rules for the "ERP" scope, summarizes them as
 * four KPI cards, and lets the user filter, create, edit, run, pause or resume, and delete them.
 * LoadReportsAsync is the single refresh path: it replaces _reports and rebuilds _kpiItems. Every
 * action that succeeds calls it again, and so does a manual run whether or not it succeeds.
 * Filtering is not stored; FilteredReports re-applies the current filter fields to _reports each
 * time it is enumerated.
 */
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Reports;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services.Reports;
using Syrilix.ERP.Desk.Components.Shared.Reports;
using Syrilix.ERP.Models.Report;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Reports;

[Route("/reports/scheduled-config")]
public partial class ScheduledReportConfig : ComponentBase
{
	[Inject] private IAdminScheduledReportClient AdminScheduledReportClient { get; set; } = null!;
	[Inject] private IScheduledReportService ScheduledReportService { get; set; } = null!;
	[Inject] private IPermissionService PermissionService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;
	[Inject] private IDialogService DialogService { get; set; } = null!;

	private List<ScheduledReportDto> _reports = new();
	private IReadOnlyList<ReportKpiCardItem> _kpiItems = Array.Empty<ReportKpiCardItem>();
	/// <summary>
	/// Starts true, so the page counts as loading before the first fetch finishes.
	/// </summary>
	private bool _loading = true;
	/// <summary>
	/// Holds the id of the one report whose manual run is in progress, or null when none is
	/// running.
	/// </summary>
	private Guid? _runningReportId;

	private string? _searchText;
	private string? _selectedReportType;
	private string? _selectedExportFormat;
	private string? _selectedStatus;

	protected override async Task OnInitializedAsync()
	{
		// Permissions are awaited before the list is fetched, so both are ready by the time the
		// first load ends.
		await PermissionService.LoadPermissionsAsync();
		await LoadReportsAsync();
	}

	private async Task LoadReportsAsync()
	{
		// The finally block resets the flag even when the client call throws; the exception still
		// propagates.
		_loading = true;
		try
		{
			var response = await AdminScheduledReportClient.GetScheduledReportsAsync("ERP");
			if (response.Status)
			{
				_reports = response.Data ?? new List<ScheduledReportDto>();
				BuildKpiCards();
			}
			else
			{
				// On failure, _reports and the KPI cards keep their previous values.
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al cargar programaciones.", Severity.Error);
			}
		}
		finally
		{
			_loading = false;
		}
	}

	private void BuildKpiCards()
	{
		// The cutoff is taken from UTC time, so NextRunDate is compared as a UTC value.
		var next24HoursUtc = DateTime.UtcNow.AddHours(24);
		var totalCount = _reports.Count;
		var activeCount = _reports.Count(r => !r.Inactive);
		// Only the upper bound is checked, so overdue active rules also count. An active rule
		// whose NextRunDate was 3 hours ago is included.
		var next24HoursCount = _reports.Count(r =>
			!r.Inactive
			&& r.NextRunDate.HasValue
			&& r.NextRunDate.Value <= next24HoursUtc);
		var lastRunErrorsCount = _reports.Count(r =>
			string.Equals(r.LastRunStatus, "Error", StringComparison.OrdinalIgnoreCase));

		_kpiItems =
		[
			new ReportKpiCardItem
			{
				Label = "Total Programados",
				Value = totalCount.ToString("N0"),
				Subtitle = "Reglas registradas",
				Icon = Icons.Material.Filled.ScheduleSend,
				Tone = EnterpriseKpiTone.Primary,
			},
			new ReportKpiCardItem
			{
				Label = "Activos",
				Value = activeCount.ToString("N0"),
				Subtitle = $"{totalCount - activeCount} en pausa",
				Icon = Icons.Material.Filled.PlayCircle,
				Tone = activeCount > 0 ? EnterpriseKpiTone.Success : EnterpriseKpiTone.Warning,
			},
			new ReportKpiCardItem
			{
				Label = "Próximas 24 hs",
				Value = next24HoursCount.ToString("N0"),
				Subtitle = "Envíos pendientes cercanos",
				Icon = Icons.Material.Filled.Upcoming,
				Tone = EnterpriseKpiTone.Primary,
			},
			new ReportKpiCardItem
			{
				Label = "Últimos Envíos con Error",
				Value = lastRunErrorsCount.ToString("N0"),
				Subtitle = lastRunErrorsCount == 0
					? "Operación saludable"
					: "Revisar detalle en tabla",
				Icon = Icons.Material.Filled.ErrorOutline,
				Tone = lastRunErrorsCount > 0 ? EnterpriseKpiTone.Danger : EnterpriseKpiTone.Success,
			},
		];
	}

	private IEnumerable<ScheduledReportDto> FilteredReports
	{
		get
		{
			// The result is lazy, so each enumeration reflects the filter fields as they are at
			// that moment.
			return _reports.Where(MatchesFilter);
		}
	}

	private bool MatchesFilter(ScheduledReportDto report)
	{
		// All filters are combined with AND. The trimmed search text only has to appear in the
		// name, the type label, or the recipients, and case is ignored.
		if (!string.IsNullOrWhiteSpace(_searchText))
		{
			var search = _searchText.Trim();
			var matchesName = report.ReportName.Contains(search, StringComparison.OrdinalIgnoreCase);
			var matchesType = ScheduledReportCatalog.GetReportTypeLabel(report.ReportType)
				.Contains(search, StringComparison.OrdinalIgnoreCase);
			var matchesRecipients = !string.IsNullOrWhiteSpace(report.Recipients)
				&& report.Recipients.Contains(search, StringComparison.OrdinalIgnoreCase);

			if (!matchesName && !matchesType && !matchesRecipients)
			{
				return false;
			}
		}

		if (!string.IsNullOrWhiteSpace(_selectedReportType)
			&& !string.Equals(report.ReportType, _selectedReportType, StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}

		if (!string.IsNullOrWhiteSpace(_selectedExportFormat)
			&& !string.Equals(report.ExportFormat, _selectedExportFormat, StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}

		// The status filter recognizes only "active" and "paused". Null or any other value keeps
		// the report.
		return _selectedStatus switch
		{
			"active" => !report.Inactive,
			"paused" => report.Inactive,
			_ => true,
		};
	}

	private async Task OpenCreateDialogAsync()
	{
		var parameters = new DialogParameters<ScheduledReportFormDialog>
		{
			{ x => x.ExistingReport, null },
		};
		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Medium,
			FullWidth = true,
		};

		var dialog = await DialogService.ShowAsync<ScheduledReportFormDialog>("Nueva Programación de Reporte", parameters, options);
		var result = await dialog.Result;
		// The list reloads only when the dialog returns a result that was not canceled.
		if (result is not null && !result.Canceled)
		{
			await LoadReportsAsync();
		}
	}

	private async Task EditReportAsync(ScheduledReportDto report)
	{
		var parameters = new DialogParameters<ScheduledReportFormDialog>
		{
			{ x => x.ExistingReport, report },
		};
		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Medium,
			FullWidth = true,
		};

		var dialog = await DialogService.ShowAsync<ScheduledReportFormDialog>($"Editar: {report.ReportName}", parameters, options);
		var result = await dialog.Result;
		if (result is not null && !result.Canceled)
		{
			await LoadReportsAsync();
		}
	}

	private async Task RunReportNowAsync(ScheduledReportDto report)
	{
		_runningReportId = report.Id;
		try
		{
			var response = await ScheduledReportService.RunScheduledReportNowAsync(report.Id);
			if (response.Status)
			{
				Snackbar.Add(response.Message ?? $"Reporte '{report.ReportName}' enviado correctamente.", Severity.Success);
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al ejecutar envío manual.", Severity.Error);
			}
			// Reloads even after a failure, so the row shows the latest last-run data.
			await LoadReportsAsync();
		}
		finally
		{
			_runningReportId = null;
		}
	}

	private async Task ToggleReportStatusAsync(ScheduledReportDto report)
	{
		var response = await AdminScheduledReportClient.ToggleScheduledReportAsync(report.Id);
		if (response.Status)
		{
			// ?? binds tighter than ?:, so the returned Inactive flag decides the label. If no
			// data comes back, the code assumes the state flipped: a report with Inactive false
			// gives true, which yields "pausada".
			var currentState = response.Data?.Inactive ?? !report.Inactive ? "pausada" : "activada";
			Snackbar.Add($"Programación {currentState} exitosamente.", Severity.Info);
			await LoadReportsAsync();
		}
		else
		{
			Snackbar.Add($"Error al cambiar estado: {response.Error?.ErrorMessage}", Severity.Error);
		}
	}

	private async Task DeleteReportAsync(ScheduledReportDto report)
	{
		var confirmed = await DialogService.ShowMessageBoxAsync(
			Err.Dialog.ConfirmDeleteTitle,
			$"¿Está seguro de que desea eliminar la programación '{report.ReportName}'?",
			yesText: Err.Dialog.BtnDelete,
			cancelText: Err.Dialog.BtnCancel);

		// ShowMessageBoxAsync returns bool?, so dismissing the box (null) is treated the same as
		// cancelling.
		if (confirmed == true)
		{
			var response = await AdminScheduledReportClient.DeleteScheduledReportAsync(report.Id);
			if (response.Status)
			{
				Snackbar.Add("Programación eliminada.", Severity.Success);
				await LoadReportsAsync();
			}
			else
			{
				Snackbar.Add($"Error al eliminar: {response.Error?.ErrorMessage}", Severity.Error);
			}
		}
	}

	private static Color GetFormatColor(string exportFormat)
	{
		// A null format also reaches the default arm, so anything other than "excel" or "both"
		// gets Color.Error.
		return exportFormat?.Trim().ToLowerInvariant() switch
		{
			"excel" => Color.Success,
			"both" => Color.Primary,
			_ => Color.Error,
		};
	}

	private static Color GetLastRunColor(string? status)
	{
		// The match is case-sensitive after trimming. BuildKpiCards counts "Error" ignoring case.
		return status?.Trim() switch
		{
			"Success" => Color.Success,
			"Warning" => Color.Warning,
			"Error" => Color.Error,
			_ => Color.Default,
		};
	}

	private static string GetLastRunLabel(string? status)
	{
		return status?.Trim() switch
		{
			"Success" => "OK",
			"Warning" => "Aviso",
			"Error" => "Error",
			_ => status ?? "-",
		};
	}

	private static string GetLastRunTooltip(ScheduledReportDto report)
	{
		if (!string.IsNullOrWhiteSpace(report.LastRunError))
		{
			return report.LastRunError!;
		}

		// This text is returned whenever LastRunError is blank, whatever LastRunStatus holds.
		return "Último envío completado sin errores.";
	}
}
