/*
 * Turns the dashboard payload into four MudBlazor cards: a line chart comparing sales series, a
 * bar chart of top products, a donut of sales by category, and a heatmap. OnParametersSet copies
 * the parameter into private arrays and series lists, and BuildRenderTree later reads only those
 * fields, except for the heatmap, which reads Data directly. The tree is built by hand with
 * RenderTreeBuilder. Each card's content comes from one Render method, and AddCard wraps it in a
 * grid item and a paper surface. AddTitle and AddEmptyState are shared helpers whose sequence
 * numbers are chosen so they do not collide with the chart frames.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Syrilix.ERP.Models.Query;
using System.Linq;

namespace Syrilix.ERP.Desk.Components.Pages.Dashboard;

public class DashboardCharts : ComponentBase
{
    /// <summary>
    /// SVG markup for MudIcon's Icon parameter, shown by the top-products empty state.
    /// </summary>
    private const string LeaderboardIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M6,20L6,20c1.1,0,2-0.9,2-2v-7c0-1.1-0.9-2-2-2h0c-1.1,0-2,0.9-2,2v7C4,19.1,4.9,20,6,20z\"/><path d=\"M16,15v3c0,1.1,0.9,2,2,2h0c1.1,0,2-0.9,2-2v-3c0-1.1-0.9-2-2-2h0C16.9,13,16,13.9,16,15z\"/><path d=\"M12,20L12,20c1.1,0,2-0.9,2-2V6c0-1.1-0.9-2-2-2h0c-1.1,0-2,0.9-2,2v12C10,19.1,10.9,20,12,20z\"/></g></g>";
    /// <summary>
    /// SVG markup for MudIcon's Icon parameter, shown by the category empty state.
    /// </summary>
    private const string DonutIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.5 2 2 6.5 2 12s4.5 10 10 10 10-4.5 10-10S17.5 2 12 2zm1 2.07c3.61.45 6.48 3.33 6.93 6.93H14c-.55 0-1-.45-1-1V4.07zM4 12c0-4.06 3.07-7.44 7-7.93v15.87c-3.930-.5-7-3.88-7-7.94zm9 7.93V14c0-.55.45-1 1-1h5.93c-.45 3.61-3.32 6.48-6.93 6.93z\"/>";

    [Parameter]
    public DashboardDataResponse? Data { get; set; }

    // Chart Data Members
    private List<ChartSeries<double>> _salesSeries = new();
    /// <summary>
    /// Axis labels for the sales line chart, matched by position to the points in each series.
    /// </summary>
    private string[] _hours = Array.Empty<string>();
    private ChartOptions _lineOptions = new();

    private List<ChartSeries<double>> _topProductsSeries = new();
    private string[] _topProductsLabels = Array.Empty<string>();
    private ChartOptions _barOptions = new();

    private double[] _categoryData = Array.Empty<double>();
    private string[] _categoryLabels = Array.Empty<string>();
    /// <summary>
    /// The donut takes its slice colours from this palette.
    /// </summary>
    private ChartOptions _donutOptions = new() { ChartPalette = new[] { "#5E35B1", "#26C6DA", "#FF9800", "#F44336", "#5C6BC0" } };


    /// <summary>
    /// Runs on every parameter update. Each section overwrites its fields only when its source list
    /// is non-empty, so an update with an empty or null list leaves the previous values in place
    /// rather than clearing them.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (Data != null)
        {
            // With the null-conditional Count, a null list prints as an empty value, so null and
            // zero can be told apart in the log.
            Console.WriteLine($"[DIAGNOSTIC BLAZOR] DashboardCharts.OnParametersSet. SalesComparison Count: {Data.SalesComparison?.Count}, TopProducts Count: {Data.TopProducts?.Count}, CategorySales Count: {Data.CategorySales?.Count}");
            
            if (Data.SalesComparison != null && Data.SalesComparison.Any())
            {
                // Builds one line series per comparison entry and converts each data point to
                // double, as MudChart<double> requires.
                _salesSeries = Data.SalesComparison.Select(x => new ChartSeries<double>
                {
                    Name = x.Name,
                    Data = x.Data.Select(d => (double)d).ToArray()
                }).ToList();

                _hours = Data.ComparisonLabels.ToArray();
            }

            if (Data.TopProducts != null && Data.TopProducts.Any())
            {
                // A single series of quantities whose bars line up by index with
                // _topProductsLabels.
                _topProductsSeries = new List<ChartSeries<double>>
                {
                    new()
                    {
                        Name = "Unidades",
                        Data = Data.TopProducts.Select(x => x.Quantity).ToArray()
                    }
                };

                _topProductsLabels = Data.TopProducts.Select(x => x.Name).ToArray();
            }

            if (Data.CategorySales != null && Data.CategorySales.Any())
            {
                // Totals and names come from the same list in the same order, so slice i is
                // labelled with category i.
                _categoryData = Data.CategorySales.Select(x => x.Total).ToArray();
                _categoryLabels = Data.CategorySales.Select(x => x.CategoryName).ToArray();
            }
        }
        else
        {
             Console.WriteLine("[DIAGNOSTIC BLAZOR] DashboardCharts.OnParametersSet. Data is NULL");
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        // Medium and wider screens use 12-column rows: 6 + 6 puts sales and top products on the
        // first row, and 4 + 8 puts categories and the heatmap on the second.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
        {
            AddCard(grid, 2, 6, "height: 100%; overflow: hidden;", RenderSalesChart);
            AddCard(grid, 3, 6, "height: 100%; min-height: 360px; display: flex; flex-direction: column;", RenderTopProducts);
            AddCard(grid, 4, 4, "height: 100%; min-height: 310px; display: flex; flex-direction: column;", RenderCategorySales);
            AddCard(grid, 5, 8, "height: 100%; overflow: hidden;", RenderHeatmap);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Every card uses sequence numbers 0 to 5 inside its own region, so the four calls can repeat
    /// them while diffing still matches each card by its region number (2 to 5).
    /// </summary>
    private static void AddCard(RenderTreeBuilder builder, int sequence, int md, string style, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        // xs 12 makes each card full width on small screens. The md value takes effect from medium
        // screens up.
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", md);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudPaper>(0);
            item.AddComponentParameter(1, "Class", "dashboard-card");
            item.AddComponentParameter(2, "Elevation", 0);
            item.AddComponentParameter(3, "Outlined", true);
            item.AddComponentParameter(4, "Style", style);
            item.AddAttribute(5, "ChildContent", content);
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The title is added with AddMarkupContent, so it is inserted as HTML without encoding. This
    /// is why callers can pass &lt;b&gt; tags.
    /// </summary>
    private static void AddTitle(RenderTreeBuilder builder, string markup)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pa-4 pb-0");
        builder.OpenComponent<MudText>(2);
        builder.AddComponentParameter(3, "Typo", Typo.h6);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, markup)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Uses sequence numbers 10 to 29, between the title (0 to 4) and the chart frames (40 and up),
    /// so either branch in a Render method keeps distinct, increasing numbers within the same
    /// fragment.
    /// </summary>
    private static void AddEmptyState(RenderTreeBuilder builder, string minHeightStyle, string icon, string message, string hint)
    {
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-flex flex-column align-center justify-center flex-grow-1 pa-6");
        builder.AddAttribute(12, "style", minHeightStyle);

        builder.OpenComponent<MudIcon>(13);
        builder.AddComponentParameter(14, "Icon", icon);
        builder.AddComponentParameter(15, "Size", Size.Large);
        builder.AddComponentParameter(16, "Color", Color.Default);
        builder.AddComponentParameter(17, "Class", "mb-2");
        builder.AddComponentParameter(18, "Style", "font-size: 3rem; opacity: 0.5;");
        builder.CloseComponent();

        builder.OpenComponent<MudText>(19);
        builder.AddComponentParameter(20, "Typo", Typo.body2);
        builder.AddComponentParameter(21, "Color", Color.Secondary);
        builder.AddComponentParameter(22, "Align", Align.Center);
        // AddContent encodes message and hint as plain text, unlike the title.
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(0, message)));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(24);
        builder.AddComponentParameter(25, "Typo", Typo.caption);
        builder.AddComponentParameter(26, "Color", Color.Secondary);
        builder.AddComponentParameter(27, "Align", Align.Center);
        builder.AddComponentParameter(28, "Style", "opacity: 0.7;");
        builder.AddAttribute(29, "ChildContent", (RenderFragment)(text => text.AddContent(0, hint)));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderSalesChart(RenderTreeBuilder builder)
    {
        AddTitle(builder, "<b>Ventas: Hoy vs Ayer</b>");

        builder.OpenComponent<MudChart<double>>(40);
        builder.AddComponentParameter(41, "ChartType", ChartType.Line);
        // No empty-state check here. If no comparison data has ever arrived, the chart gets an
        // empty series list and empty labels.
        builder.AddComponentParameter(42, "ChartSeries", _salesSeries);
        builder.AddComponentParameter(43, "ChartLabels", _hours);
        builder.AddComponentParameter(44, "Width", "100%");
        builder.AddComponentParameter(45, "Height", "300px");
        builder.AddComponentParameter(46, "ChartOptions", _lineOptions);
        builder.AddComponentParameter(47, "CanHideSeries", true);
        builder.AddComponentParameter(48, "Class", "px-0 pb-2");
        builder.CloseComponent();
    }

    private void RenderTopProducts(RenderTreeBuilder builder)
    {
        AddTitle(builder, "<b>Top 5 Productos</b> (Unidades)");

        // The chart is shown only when the first series has at least one value and the values sum
        // to non-zero. For example, quantities [0, 0, 0] sum to 0 and show the empty state.
        if (_topProductsSeries == null
            || !_topProductsSeries.Any()
            || !_topProductsSeries.First().Data.Any()
            || _topProductsSeries.First().Data.Sum() == 0d)
        {
            AddEmptyState(builder, "min-height: 240px;", LeaderboardIcon,
                "Sin ventas este mes",
                "Los productos con mayor rotación se listarán aquí.");
            // Returning here skips the chart frames, so only the title and the empty-state frames
            // are emitted.
            return;
        }

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "flex-grow-1");
        builder.OpenComponent<MudChart<double>>(42);
        builder.AddComponentParameter(43, "ChartType", ChartType.Bar);
        builder.AddComponentParameter(44, "ChartSeries", _topProductsSeries);
        builder.AddComponentParameter(45, "ChartLabels", _topProductsLabels);
        builder.AddComponentParameter(46, "Width", "100%");
        builder.AddComponentParameter(47, "Height", "300px");
        builder.AddComponentParameter(48, "ChartOptions", _barOptions);
        builder.AddComponentParameter(49, "Class", "px-0 pb-2");
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderCategorySales(RenderTreeBuilder builder)
    {
        AddTitle(builder, "<b>Ventas por Rubro</b>");

        // The same rule applies to category totals. An empty array, or totals such as [0, 0],
        // shows the empty state instead of the donut.
        if (_categoryData == null || _categoryData.Length == 0 || _categoryData.Sum() == 0d)
        {
            AddEmptyState(builder, "min-height: 200px;", DonutIcon,
                "Sin ventas registradas este mes",
                "Las ventas del mes agrupadas por categoría aparecerán aquí.");
            return;
        }

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "flex-grow-1 d-flex align-center justify-center");
        builder.OpenComponent<MudChart<double>>(42);
        builder.AddComponentParameter(43, "ChartType", ChartType.Donut);
        // The donut takes a flat list of values, so the totals go through AsChartDataSet to form
        // the ChartSeries argument instead of a series list.
        builder.AddComponentParameter(44, "ChartSeries", _categoryData.AsChartDataSet());
        builder.AddComponentParameter(45, "ChartLabels", _categoryLabels);
        builder.AddComponentParameter(46, "Width", "100%");
        builder.AddComponentParameter(47, "Height", "250px");
        builder.AddComponentParameter(48, "ChartOptions", _donutOptions);
        builder.AddComponentParameter(49, "Class", "px-0 pb-4");
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderHeatmap(RenderTreeBuilder builder)
    {
        AddTitle(builder, "<b>Mapa de Calor de Ventas</b>");

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "px-0 pb-2");
        builder.OpenComponent<SalesHeatmap>(42);
        // Passes the heatmap data directly from the parameter. It is null when Data is null, and
        // this card has no empty-state check of its own.
        builder.AddComponentParameter(43, "Data", Data?.Heatmap);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
