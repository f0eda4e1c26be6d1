/*
 * Builds an hourly sales heatmap for the six day names in _days from the Data parameter's cells.
 * Each time parameters are set, UpdateChartData turns the cells into one chart series per day.
 * BuildRenderTree then hands those series, the hour labels and the options to a MudChart heatmap,
 * with a fixed legend above and a note below. The _series and _xAxisLabels fields carry the state
 * between the two steps.
 */
using Syrilix.ERP.Models.Query;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Dashboard;

public class SalesHeatmap : ComponentBase
{
	/// <summary>
	/// Added to every element built here, matching the attribute inside both markup constants, so
	/// built elements and markup carry the same marker.
	/// </summary>
	private const string ScopeAttribute = "b-f1xe9uobje";

	private const string LegendMarkup =
		"<div class=\"d-flex justify-center gap-4 mb-3 align-center heatmap-legend-container flex-wrap\" b-f1xe9uobje>" +
		"<span class=\"d-flex align-center gap-1 heatmap-legend-item\" b-f1xe9uobje><span class=\"heatmap-swatch heatmap-swatch-low\" b-f1xe9uobje></span> Bajo (0-25%)\r\n\t\t</span>\r\n\t\t" +
		"<span class=\"d-flex align-center gap-1 heatmap-legend-item\" b-f1xe9uobje><span class=\"heatmap-swatch heatmap-swatch-mid-low\" b-f1xe9uobje></span> Medio-Bajo (26-50%)\r\n\t\t</span>\r\n\t\t" +
		"<span class=\"d-flex align-center gap-1 heatmap-legend-item\" b-f1xe9uobje><span class=\"heatmap-swatch heatmap-swatch-mid-high\" b-f1xe9uobje></span> Medio-Alto (51-75%)\r\n\t\t</span>\r\n\t\t" +
		"<span class=\"d-flex align-center gap-1 heatmap-legend-item\" b-f1xe9uobje><span class=\"heatmap-swatch heatmap-swatch-high\" b-f1xe9uobje></span> Pico / Alto (76-100%)\r\n\t\t</span></div>";

	private const string InterpretationMarkup =
		"<b b-f1xe9uobje>Interpretación de valores:</b> Los números dentro de los tooltips (de 0 a 100) representan el porcentaje de densidad/volumen de ventas en esa hora con relación al pico máximo de ventas del período (100%). Las horas mostradas corresponden a la hora local del cliente.";

	[Parameter]
	public HeatmapData Data { get; set; } = default!;

	/// <summary>
	/// Rebuilt on each parameter update, with one entry per day in _days, each holding 13 hourly
	/// values.
	/// </summary>
	private List<ChartSeries<double>> _series = new();
	private string[] _xAxisLabels = Array.Empty<string>();
	private HeatMapChartOptions _options = new()
	{
		ChartPalette = new[] { "#E3F2FD", "#90CAF9", "#42A5F5", "#1E88E5", "#0D47A1" },
		XAxisLabelPosition = XAxisLabelPosition.Top
	};

	/// <summary>
	/// These names must equal the Day values of incoming cells, since the lookup compares strings
	/// with ==, so a cell for any other day is never shown.
	/// </summary>
	private readonly List<string> _days = new() { "Lunes", "Martes", "Miércoles", "Jueves", "Viernes", "Sábado" };

	protected override void OnParametersSet()
	{
		UpdateChartData();
	}

	private void UpdateChartData()
	{
		// With no data the series list is emptied, but the hour labels from the previous build
		// stay.
		if (Data is null || Data.Cells is null)
		{
			_series.Clear();
			return;
		}

		// Hours range
		_xAxisLabels = Enumerable.Range(8, 13).Select(h => $"{h}:00").ToArray();

		_series = new List<ChartSeries<double>>();

		foreach (var day in _days)
		{
			// Thirteen slots cover hours 8 through 20, matching the labels 8:00 to 20:00, so index
			// i maps to hour 8 + i; for example, i = 12 gives 20.
			var dayData = new double[13];
			for (int i = 0; i < 13; i++)
			{
				int hour = 8 + i;
				// This is a linear search per slot, so each build scans the cells 78 times (6 days
				// × 13 hours). If two cells share a day and hour, the first one wins.
				var cell = Data.Cells.FirstOrDefault(c => c.Day == day && c.Hour == hour);
				// A slot with no matching cell is drawn as 0.
				dayData[i] = cell?.Intensity ?? 0;
			}

			// The series name is the first three characters of the day, so Miércoles becomes Mié.
			_series.Add(new ChartSeries<double>
			{
				Name = day.Substring(0, 3),
				Data = dayData
			});
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed literals so the renderer can match elements across renders;
		// keep them constant and increasing when editing.
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "sales-heatmap-wrapper");
		builder.AddAttribute(2, "style", "width: 100%;");
		builder.AddAttribute(3, ScopeAttribute);
		builder.AddMarkupContent(4, LegendMarkup);

		// Chart area
		builder.OpenElement(5, "div");
		builder.AddAttribute(6, "style", "position: relative; width: 100%;");
		builder.AddAttribute(7, ScopeAttribute);
		builder.OpenComponent<MudChart<double>>(8);
		builder.AddComponentParameter(9, "ChartType", ChartType.HeatMap);
		builder.AddComponentParameter(10, "ChartSeries", _series);
		builder.AddComponentParameter(11, "ChartLabels", _xAxisLabels);
		builder.AddComponentParameter(12, "ChartOptions", _options);
		builder.AddComponentParameter(13, "Width", "100%");
		builder.AddComponentParameter(14, "Height", "350px");
		builder.CloseComponent();
		builder.CloseElement();

		// Interpretation note
		builder.OpenElement(15, "div");
		builder.AddAttribute(16, "class", "mt-4 pa-3 rounded-lg border border-solid d-flex align-center gap-3");
		builder.AddAttribute(17, "style", "background: var(--mud-palette-background-grey); border-color: var(--mud-palette-divider);");
		builder.AddAttribute(18, ScopeAttribute);

		builder.OpenComponent<MudIcon>(19);
		builder.AddComponentParameter(20, "Icon", Icons.Material.Filled.Info);
		builder.AddComponentParameter(21, "Size", Size.Small);
		builder.AddComponentParameter(22, "Color", Color.Info);
		builder.CloseComponent();

		builder.OpenComponent<MudText>(23);
		builder.AddComponentParameter(24, "Typo", Typo.caption);
		builder.AddComponentParameter(25, "Style", "color: var(--mud-palette-text-secondary); line-height: 1.3;");
		// The note text goes through a fragment with its own builder, so its sequence 27 only
		// needs to be unique inside that fragment.
		builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(27, InterpretationMarkup)));
		builder.CloseComponent();

		builder.CloseElement();
		// Closes the outer wrapper opened first; the note's div was closed just above.
		builder.CloseElement();
	}
}
