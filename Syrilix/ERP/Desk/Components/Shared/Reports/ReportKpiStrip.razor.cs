/*
 * Lays out a grid of KPI cards from Items. Each card has a label, an optional icon, a value and an
 * optional subtitle, plus a tone class that sets its accent.
 */
using MudBlazor;
using Syrilix.ERP.Models.Report;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syrilix.ERP.Desk.Components.Shared.Reports
{
	/// <summary>
	/// Displays KPI cards above a report preview. Tone drives the visual accent
	/// of each card. Not a generic BI dashboard component.
	/// </summary>
	public class ReportKpiStrip : ComponentBase
	{
		[Parameter]
		public IReadOnlyList<ReportKpiCardItem> Items { get; set; } = Array.Empty<ReportKpiCardItem>();

		/// <summary>
		/// Any tone without its own case, including Neutral, falls back to tone-neutral, so every
		/// card gets exactly one tone class.
		/// </summary>
		private static string GetToneClass(EnterpriseKpiTone tone) => tone switch
		{
			EnterpriseKpiTone.Primary => "tone-primary",
			EnterpriseKpiTone.Success => "tone-success",
			EnterpriseKpiTone.Warning => "tone-warning",
			EnterpriseKpiTone.Danger => "tone-danger",
			_ => "tone-neutral"
		};

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// A null or empty list renders nothing, not even the empty grid wrapper, so the strip
			// takes no space on the page.
			if (Items == null || Items.Count == 0)
				return;

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "report-kpi-grid");

			// Every item reuses the same sequence numbers, so on re-render the cards are matched
			// by their position in the list.
			foreach (var item in Items)
			{
				builder.OpenElement(3, "div");
				builder.AddAttribute(4, "class", "report-kpi-card " + GetToneClass(item.Tone));

				builder.OpenElement(6, "div");
				builder.AddAttribute(7, "class", "report-kpi-top");

				builder.OpenElement(9, "span");
				builder.AddAttribute(10, "class", "report-kpi-label");
				builder.AddContent(12, item.Label);
				builder.CloseElement();

				// The icon and subtitle are skipped when null, empty or whitespace, so a card
				// without them has no blank row.
				if (!string.IsNullOrWhiteSpace(item.Icon))
				{
					builder.OpenComponent<MudIcon>(13);
					builder.AddComponentParameter(14, "Icon", item.Icon);
					builder.AddComponentParameter(15, "Size", Size.Small);
					builder.AddComponentParameter(16, "Class", "report-kpi-icon");
					builder.CloseComponent();
				}

				builder.CloseElement();

				builder.OpenElement(18, "div");
				builder.AddAttribute(19, "class", "report-kpi-value");
				builder.AddContent(21, item.Value);
				builder.CloseElement();

				if (!string.IsNullOrWhiteSpace(item.Subtitle))
				{
					builder.OpenElement(22, "div");
					builder.AddAttribute(23, "class", "report-kpi-subtitle");
					builder.AddContent(25, item.Subtitle);
					builder.CloseElement();
				}

				builder.CloseElement();
			}

			builder.CloseElement();
		}
	}
}
