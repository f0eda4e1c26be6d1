/*
 * Loads an aging report of receivables and payables and shows it as five summary KPI cards,
 * reloading whenever the selected company, date range, account scope or search term changes. Every
 * reload and both exports go through BuildRequest, so the grid, the cards and the PDF or Excel
 * files all use the same filters. LoadReportAsync keeps the last good report on failure and
 * reports errors through the snackbar. It subscribes to company changes at init, and Dispose must
 * unsubscribe. The UTC offset used for filtering and date display is captured once at init.
 */
using MudBlazor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Analytics;
using Syrilix.ERP.Desk.Components.Shared.Reports;
using Syrilix.ERP.Desk.Services;
using Syrilix.ERP.Models.Analytics;
using Syrilix.ERP.Models.Report;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Utils.Extensions;

namespace Syrilix.ERP.Desk.Components.Pages.Analytics
{
	public partial class AgingReport : IDisposable
	{
		private DateRange _dateRange;
		private AgingAccountScope _scope = AgingAccountScope.All;
		private string? _searchTerm;
		/// <summary>
		/// Taken once at init from the current UTC instant, so a daylight-saving change while the
		/// page is open is not reflected in requests or displayed dates.
		/// </summary>
		private int _timezoneOffsetMinutes;

		private bool _isLoading = false;
		private bool _isExportingPdf = false;
		private bool _isExportingExcel = false;

		private AgingReportResponse? _report;
		private List<ReportKpiCardItem> _kpis = new();

		protected override async Task OnInitializedAsync()
		{
			// Capture local timezone offset in minutes
			_timezoneOffsetMinutes = (int)System.TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes;

			// The page opens filtered to today's preset range and loads the report once before
			// first interaction.
			var (start, end) = DateRangePresetHelper.Resolve(DateRangePreset.Today, DateTime.Now);
			_dateRange = new DateRange(start, end);

			// Suscribirse a cambios de empresa
			CompanyContextState.OnChange += HandleCompanyChanged;

			await LoadReportAsync();
		}

		public void Dispose()
		{
			// Without this the company context would keep a reference to the disposed component
			// and still trigger reloads on it.
			CompanyContextState.OnChange -= HandleCompanyChanged;
		}

		private void HandleCompanyChanged()
		{
			// InvokeAsync marshals the reload onto the component's dispatcher, since the change
			// event may be raised outside a render; the returned task is not awaited.
			InvokeAsync(LoadReportAsync);
		}

		private Task OnDateRangeChangedAsync(DateRange range)
		{
			_dateRange = range;
			return LoadReportAsync();
		}

		private Task OnScopeChangedAsync(AgingAccountScope scope)
		{
			_scope = scope;
			return LoadReportAsync();
		}

		private Task OnSearchKeyUpAsync(Microsoft.AspNetCore.Components.Web.KeyboardEventArgs e)
		{
			// Typing only updates the term; the query runs when Enter is pressed.
			if (e.Key == "Enter")
				return LoadReportAsync();
			return Task.CompletedTask;
		}

		private AgingReportRequest BuildRequest()
		{
			// The null-conditional chain leaves StartDate or AsOfDate null when the picker has no
			// start or end.
			return new AgingReportRequest
			{
				CompanyId = CompanyContextState.SelectedCompanyId,
				StartDate = _dateRange?.Start?.ToLocalUtcStart(),
				AsOfDate = _dateRange?.End?.ToLocalUtcEndInclusive(),
				TimezoneOffsetMinutes = _timezoneOffsetMinutes,
				SearchTerm = _searchTerm,
				Scope = _scope
			};
		}

		private async Task LoadReportAsync()
		{
			_isLoading = true;
			// Rendering here shows the loading state before the service call is awaited.
			StateHasChanged();

			try
			{
				var response = await TrendsService.GetAgingReportAsync(BuildRequest());
				// On failure _report and _kpis are not cleared, so the page keeps showing the
				// previous successful result.
				if (response != null && response.Status && response.Data != null)
				{
					_report = response.Data;
					BuildKpis();
				}
				else
				{
					Snackbar.Add(
						response.Error?.ErrorMessage ?? "No se pudo cargar el reporte de antigüedad de saldos.",
						Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "consultar antigüedad de saldos", ex.Message);
			}
			finally
			{
				_isLoading = false;
				StateHasChanged();
			}
		}

		private void BuildKpis()
		{
			// Resets the cards to empty rather than keeping stale ones when there is no report.
			if (_report == null)
			{
				_kpis = new();
				return;
			}

			var summary = _report.Summary;
			// Card tones follow the figures: critical receivables above zero are Danger, otherwise
			// Success, and net working capital of zero or more is Success, negative Danger.
			_kpis = new()
			{
				new ReportKpiCardItem
				{
					Label = "Total a Cobrar (CxC)",
					Value = FormatCurrency(summary.TotalReceivables),
					Subtitle = $"{summary.DebtorsCount:N0} clientes con saldo",
					Icon = Icons.Material.Filled.ArrowDownward,
					Tone = EnterpriseKpiTone.Primary
				},
				new ReportKpiCardItem
				{
					Label = "CxC Crítica (>60 días)",
					Value = FormatCurrency(summary.CriticalOver60Receivables),
					Subtitle = "Morosidad superior a 60d",
					Icon = Icons.Material.Filled.Warning,
					Tone = summary.CriticalOver60Receivables > 0 ? EnterpriseKpiTone.Danger : EnterpriseKpiTone.Success
				},
				new ReportKpiCardItem
				{
					Label = "Total a Pagar (CxP)",
					Value = FormatCurrency(summary.TotalPayables),
					Subtitle = $"{summary.CreditorsCount:N0} proveedores con saldo",
					Icon = Icons.Material.Filled.ArrowUpward,
					Tone = EnterpriseKpiTone.Warning
				},
				new ReportKpiCardItem
				{
					Label = "CxP Crítica (>60 días)",
					Value = FormatCurrency(summary.CriticalOver60Payables),
					Subtitle = "Deuda vencida > 60d",
					Icon = Icons.Material.Filled.AccessTime,
					Tone = summary.CriticalOver60Payables > 0 ? EnterpriseKpiTone.Danger : EnterpriseKpiTone.Primary
				},
				new ReportKpiCardItem
				{
					Label = "Capital de Trabajo Neto",
					Value = FormatCurrency(summary.NetWorkingCapitalBalance),
					Subtitle = "Posición CxC - CxP",
					Icon = Icons.Material.Filled.Balance,
					Tone = summary.NetWorkingCapitalBalance >= 0 ? EnterpriseKpiTone.Success : EnterpriseKpiTone.Danger
				}
			};
		}

		private async Task ExportPdfAsync()
		{
			_isExportingPdf = true;
			try
			{
				byte[] pdfBytes = await ReportService.GenerateAgingReportPdfAsync(BuildRequest());
				if (pdfBytes != null && pdfBytes.Length > 0)
				{
					// The name has minute precision, so two exports within the same minute get the
					// same file name.
					string fileName = $"Antiguedad_Saldos_{DateTime.Now:yyyyMMdd_HHmm}.pdf";
					// The using disposes the stream reference once the JS download call has
					// completed.
					using var streamRef = new Microsoft.JSInterop.DotNetStreamReference(stream: new MemoryStream(pdfBytes));
					await JSRuntime.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
					Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
				}
				else
				{
					Snackbar.Add(Err.Ui.PdfGenerationFailed, Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ExportPdfError, Severity.Error, ex.Message);
			}
			finally
			{
				_isExportingPdf = false;
			}
		}

		private async Task ExportExcelAsync()
		{
			_isExportingExcel = true;
			try
			{
				byte[] excelBytes = await ReportService.GenerateAgingReportExcelAsync(BuildRequest());
				if (excelBytes != null && excelBytes.Length > 0)
				{
					string fileName = $"Antiguedad_Saldos_{DateTime.Now:yyyyMMdd_HHmm}.xlsx";
					using var streamRef = new Microsoft.JSInterop.DotNetStreamReference(stream: new MemoryStream(excelBytes));
					await JSRuntime.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
					Snackbar.Add(Err.Ui.ExcelGenerated, Severity.Success);
				}
				else
				{
					Snackbar.Add(Err.Ui.ExcelGenerateError, Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ExportExcelError, Severity.Error, ex.Message);
			}
			finally
			{
				_isExportingExcel = false;
			}
		}

		private string FormatUtcDate(DateTime? utcDate)
		{
			if (!utcDate.HasValue) return "-";
			// The stored value is treated as UTC and shifted by the captured offset; with an
			// offset of -300, 03:00 UTC becomes 22:00, so the displayed day moves back one.
			var localDate = DateTime.SpecifyKind(utcDate.Value, DateTimeKind.Utc).AddMinutes(_timezoneOffsetMinutes);
			return localDate.ToString("dd/MM/yyyy");
		}

		private static string FormatCurrency(decimal value)
		{
			// Negative amounts put the sign before the symbol: -1234.5 becomes "- $ 1,234.50"
			// under a culture that uses comma grouping.
			return value >= 0 ? $"$ {value:N2}" : $"- $ {Math.Abs(value):N2}";
		}
	}
}
