/*
 * Renders a wrapping flex row of up to three MudBlazor buttons for generating a report and
 * exporting it as PDF or Excel, followed by any caller-supplied extra actions. The component keeps
 * no state of its own. The parent owns the loading and exporting flags and passes them back in,
 * and each click only forwards to the matching EventCallback. While any flag is set, every
 * standard button is disabled, and the button whose operation is running shows a small spinner
 * before its text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared.Reports
{
	/// <summary>
	/// Standard header action group for report pages. Keeps Generate / PDF / Excel
	/// controls visually consistent across reports.
	/// </summary>
	public class ReportHeaderActions : ComponentBase
	{
		[Parameter] public bool IsLoading { get; set; }
		[Parameter] public bool IsExportingPdf { get; set; }
		[Parameter] public bool IsExportingExcel { get; set; }
		/// <summary>
		/// Disables only the PDF and Excel buttons; Generate stays enabled unless IsBusy is true.
		/// </summary>
		[Parameter] public bool ExportDisabled { get; set; }

		[Parameter] public string GenerateText { get; set; } = "Generar Reporte";
		[Parameter] public bool ShowGenerate { get; set; } = true;
		[Parameter] public bool ShowPdf { get; set; } = true;
		[Parameter] public bool ShowExcel { get; set; } = true;

		/// <summary>
		/// Any extra buttons that should appear AFTER the standard Generate/PDF/Excel set.
		/// </summary>
		[Parameter] public RenderFragment? ExtraActions { get; set; }

		[Parameter] public EventCallback OnGenerate { get; set; }
		[Parameter] public EventCallback OnExportPdf { get; set; }
		[Parameter] public EventCallback OnExportExcel { get; set; }

		/// <summary>
		/// True while any operation runs. For example, a PDF export in progress (IsExportingPdf =
		/// true) also disables Generate and Excel, so a second request cannot start alongside it.
		/// </summary>
		private bool IsBusy => IsLoading || IsExportingPdf || IsExportingExcel;

		/// <summary>
		/// Each handler just awaits the parent's callback; an unset EventCallback completes without
		/// doing anything.
		/// </summary>
		private Task OnGenerateClick() => OnGenerate.InvokeAsync();
		private Task OnExportPdfClick() => OnExportPdf.InvokeAsync();
		private Task OnExportExcelClick() => OnExportExcel.InvokeAsync();

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Each button block uses its own fixed range of sequence numbers, so toggling
			// ShowGenerate, ShowPdf or ShowExcel still lets the renderer's diff match the
			// remaining buttons to their earlier frames.
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "report-header-actions d-flex flex-wrap align-center gap-2");

			if (ShowGenerate)
			{
				builder.OpenComponent<MudButton>(3);
				builder.AddComponentParameter(4, "Variant", Variant.Filled);
				builder.AddComponentParameter(5, "Color", Color.Primary);
				builder.AddComponentParameter(6, "StartIcon", Icons.Material.Filled.Refresh);
				// Creating the callback with this component as receiver makes it re-render after
				// the parent's handler completes, picking up new flag values.
				builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnGenerateClick));
				builder.AddComponentParameter(8, "Disabled", IsBusy);
				builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
				{
					// The spinner is added before the label so it sits to its left, and mr-2
					// spaces them apart.
					if (IsLoading)
					{
						content.OpenComponent<MudProgressCircular>(10);
						content.AddComponentParameter(11, "Size", Size.Small);
						content.AddComponentParameter(12, "Indeterminate", true);
						content.AddComponentParameter(13, "Class", "mr-2");
						content.CloseComponent();
					}
					// GenerateText comes from the caller and is added as text, so any markup
					// characters in it are shown literally rather than parsed.
					content.AddContent(14, GenerateText);
				}));
				builder.CloseComponent();
			}

			if (ShowPdf)
			{
				builder.OpenComponent<MudButton>(15);
				builder.AddComponentParameter(16, "Variant", Variant.Outlined);
				builder.AddComponentParameter(17, "Color", Color.Error);
				builder.AddComponentParameter(18, "StartIcon", Icons.Material.Filled.PictureAsPdf);
				builder.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnExportPdfClick));
				builder.AddComponentParameter(20, "Disabled", IsBusy || ExportDisabled);
				builder.AddAttribute(21, "ChildContent", (RenderFragment)(content =>
				{
					if (IsExportingPdf)
					{
						content.OpenComponent<MudProgressCircular>(22);
						content.AddComponentParameter(23, "Size", Size.Small);
						content.AddComponentParameter(24, "Indeterminate", true);
						content.AddComponentParameter(25, "Class", "mr-2");
						content.CloseComponent();
					}
					content.AddMarkupContent(26, "Exportar PDF");
				}));
				builder.CloseComponent();
			}

			if (ShowExcel)
			{
				builder.OpenComponent<MudButton>(27);
				builder.AddComponentParameter(28, "Variant", Variant.Outlined);
				builder.AddComponentParameter(29, "Color", Color.Success);
				builder.AddComponentParameter(30, "StartIcon", Icons.Material.Filled.TableView);
				builder.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnExportExcelClick));
				builder.AddComponentParameter(32, "Disabled", IsBusy || ExportDisabled);
				builder.AddAttribute(33, "ChildContent", (RenderFragment)(content =>
				{
					if (IsExportingExcel)
					{
						content.OpenComponent<MudProgressCircular>(34);
						content.AddComponentParameter(35, "Size", Size.Small);
						content.AddComponentParameter(36, "Indeterminate", true);
						content.AddComponentParameter(37, "Class", "mr-2");
						content.CloseComponent();
					}
					content.AddMarkupContent(38, "Exportar Excel");
				}));
				builder.CloseComponent();
			}

			// Extra actions go last inside the same div, so they wrap and space with the standard
			// buttons.
			if (ExtraActions != null)
				builder.AddContent(39, ExtraActions);

			builder.CloseElement();
		}
	}
}
