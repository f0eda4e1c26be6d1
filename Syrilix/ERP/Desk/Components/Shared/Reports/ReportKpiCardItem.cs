using Syrilix.ERP.Models.Report;

namespace Syrilix.ERP.Desk.Components.Shared.Reports
{
	/// <summary>
	/// One KPI card in a report summary strip. Tone drives the accent color.
	/// This is intentionally small -- not a generic dashboard widget.
	/// </summary>
	public sealed class ReportKpiCardItem
	{
		public string Label { get; init; } = string.Empty;
		public string Value { get; init; } = string.Empty;
		public string? Subtitle { get; init; }
		public string? Icon { get; init; }
		/// <summary>
		/// Neutral by default. A tone without its own class in the strip also renders as neutral.
		/// </summary>
		public EnterpriseKpiTone Tone { get; init; } = EnterpriseKpiTone.Neutral;
	}
}
