/*
 * Draws a sales trend line chart with a detail panel for the clicked point, and passes the full
 * labels and sales values to a JavaScript tooltip helper once the chart is on the page.
 * OnParametersSet raises _shouldInitTooltips when a different TrendSales array arrives, and
 * OnAfterRenderAsync consumes that flag once the chart container exists. BuildRenderTree shows a
 * spinner while Loading, the chart when Series has items, and an info alert otherwise. Clicks come
 * back through SelectedIndexChanged into _selectedIndex, which then indexes FullLabels and
 * TrendSales, so those arrays are expected to line up with the chart points.
 */
using Syrilix.ERP.Models.Analytics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Components.Pages.Analytics;

public class SalesEvolutionTab : ComponentBase
{
    private const string CalendarIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20 3h-1V2c0-.55-.45-1-1-1s-1 .45-1 1v1H7V2c0-.55-.45-1-1-1s-1 .45-1 1v1H4c-1.1 0-2 .9-2 2v16c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-1 18H5c-.55 0-1-.45-1-1V8h16v12c0 .55-.45 1-1 1z\"/>";

    [Inject] private IJSRuntime JSRuntime { get; set; }

    [Parameter] public List<ChartSeries<double>> Series { get; set; } = [];
    [Parameter] public string[] XAxisLabels { get; set; } = [];
    [Parameter] public string[] FullLabels { get; set; } = [];
    [Parameter] public double[] TrendSales { get; set; } = [];
    [Parameter] public TrendPeriod Period { get; set; } = TrendPeriod.Monthly;
    [Parameter] public bool Loading { get; set; }

    private ChartOptions _chartOptions = new() { };
    /// <summary>
    /// Index of the clicked chart point; -1 means none, and BuildRenderTree only shows the detail
    /// panel for 0 or more.
    /// </summary>
    private int _selectedIndex = -1;

    /// <summary>
    /// Stays set across renders until the helper has been called, so it survives renders where the
    /// chart container is not yet present.
    /// </summary>
    private bool _shouldInitTooltips;
    private double[] _previousTrendSales;

    protected override void OnParametersSet()
    {
        // The != compares array references, not contents: a new array with identical values counts
        // as new, while changing items inside the same array does not. While Loading, or with a
        // null or empty array, nothing changes and the earlier array and selection are kept.
        if (!Loading && TrendSales != null && TrendSales.Length > 0 && _previousTrendSales != TrendSales)
        {
            _shouldInitTooltips = true;
            _previousTrendSales = TrendSales;
            _selectedIndex = -1; // Reset selection implica limpiar detalle flotante previo
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Series must have items because only then is the #trends-chart-container div rendered;
        // with an empty Series the flag stays raised and the call waits for a later render.
        if (_shouldInitTooltips && !Loading && Series != null && Series.Any() && FullLabels != null && TrendSales != null)
        {
            // Cleared before the await so a render during the pending call does not start a second
            // one; it also stays cleared after a failure, so a retry only comes with a new
            // TrendSales array.
            _shouldInitTooltips = false;
            try
            {
                 await JSRuntime.InvokeVoidAsync("uiHelpers.initChartTooltips", "#trends-chart-container", FullLabels, TrendSales);
            }
            catch(Exception ex)
            {
                // The exception is written to the console and not rethrown, so rendering continues
                // without tooltips.
                Console.WriteLine("Error initChartTooltips en SalesEvolutionTab: " + ex.Message);
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Loading)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddComponentParameter(2, "Justify", (Justify?)Justify.Center);
            builder.AddComponentParameter(3, "Style", "min-height: 500px;");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudProgressCircular>(0);
                stack.AddComponentParameter(1, "Color", Color.Primary);
                stack.AddComponentParameter(2, "Indeterminate", true);
                stack.AddComponentParameter(3, "Size", Size.Large);
                stack.CloseComponent();

                stack.OpenComponent<MudText>(4);
                stack.AddComponentParameter(5, "Typo", Typo.caption);
                stack.AddComponentParameter(6, "Style", "opacity: 0.5; margin-top: 16px;");
                stack.AddComponentParameter(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Cargando datos...")));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        if (Series != null && Series.Any())
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "id", "trends-chart-container");
            // The Period enum name in lower case becomes a class, e.g. TrendPeriod.Monthly gives
            // "chart-container period-monthly".
            builder.AddAttribute(12, "class", "chart-container period-" + Period.ToString().ToLower());

            builder.OpenComponent<MudChart<double>>(13);
            builder.AddComponentParameter(14, "ChartType", ChartType.Line);
            builder.AddComponentParameter(15, "ChartSeries", Series);
            builder.AddComponentParameter(16, "ChartLabels", XAxisLabels);
            builder.AddComponentParameter(17, "Width", "100%");
            builder.AddComponentParameter(18, "Height", "500px");
            builder.AddComponentParameter(19, "ChartOptions", _chartOptions);
            builder.AddComponentParameter(20, "SelectedIndex", _selectedIndex);
            // Created with this component as receiver, so after the clicked index is stored the
            // component re-renders and the detail panel below appears.
            builder.AddComponentParameter(21, "SelectedIndexChanged", EventCallback.Factory.Create<int>(this, (int value) => { _selectedIndex = value; }));
            builder.CloseComponent();

            builder.CloseElement();

            // The index comes from the chart but is used on FullLabels and TrendSales, so it is
            // checked against both lengths; e.g. index 5 with only 5 full labels shows no panel.
            if (_selectedIndex >= 0 && TrendSales != null && _selectedIndex < TrendSales.Length && FullLabels != null && _selectedIndex < FullLabels.Length)
            {
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "d-flex justify-center mt-4");

                builder.OpenComponent<MudPaper>(32);
                builder.AddComponentParameter(33, "Class", "pa-4 glass-card d-flex align-center gap-4 border-accent sales-selected-detail");
                builder.AddComponentParameter(34, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudIcon>(0);
                    paper.AddComponentParameter(1, "Icon", CalendarIcon);
                    paper.AddComponentParameter(2, "Color", Color.Primary);
                    paper.CloseComponent();

                    paper.OpenElement(3, "div");

                    paper.OpenComponent<MudText>(4);
                    paper.AddComponentParameter(5, "Typo", Typo.caption);
                    paper.AddComponentParameter(6, "Class", "sales-selected-label");
                    paper.AddComponentParameter(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Detalle del Periodo Seleccionado")));
                    paper.CloseComponent();

                    paper.OpenComponent<MudText>(8);
                    paper.AddComponentParameter(9, "Typo", Typo.body1);
                    paper.AddComponentParameter(10, "Class", "sales-selected-value");
                    paper.AddComponentParameter(11, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(0, FullLabels[_selectedIndex]);
                        text.AddContent(1, " : ");
                        text.OpenElement(2, "span");
                        text.AddAttribute(3, "class", "text-accent");
                        // C2 formats as currency with two decimals in the current culture, e.g.
                        // 1234.5 becomes 1,234.50 with that culture's symbol and separators.
                        text.AddContent(4, TrendSales[_selectedIndex].ToString("C2"));
                        text.CloseElement();
                    }));
                    paper.CloseComponent();

                    paper.CloseElement();
                }));
                builder.CloseComponent();

                builder.CloseElement();
            }
        }
        else
        {
            builder.OpenComponent<MudAlert>(40);
            builder.AddComponentParameter(41, "Severity", Severity.Info);
            builder.AddComponentParameter(42, "Variant", Variant.Outlined);
            builder.AddComponentParameter(43, "Class", "my-4");
            builder.AddComponentParameter(44, "ChildContent", (RenderFragment)(alert =>
                alert.AddContent(0, "No hay datos suficientes para mostrar el gráfico. Ajuste el rango de fechas o el periodo.")));
            builder.CloseComponent();
        }
    }
}
