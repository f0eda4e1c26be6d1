/*
 * Shows hourly sales data in one of three states: a spinner while Loading, a SalesHeatmap inside a
 * card when Data has at least one cell, and an info alert otherwise. Data is handed to the heatmap
 * as it is.
 */
using Syrilix.ERP.Desk.Components.Pages.Dashboard;
using Syrilix.ERP.Models.Query;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Linq;

namespace Syrilix.ERP.Desk.Components.Pages.Analytics;

public class SalesHoursTab : ComponentBase
{
    [Parameter] public HeatmapData Data { get; set; }
    [Parameter] public bool Loading { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Loading is checked first and returns early, so existing Data is hidden while a reload
        // runs.
        if (Loading)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddComponentParameter(2, "Justify", (Justify?)Justify.Center);
            builder.AddComponentParameter(3, "Style", "min-height: 400px;");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudProgressCircular>(0);
                stack.AddComponentParameter(1, "Color", Color.Primary);
                stack.AddComponentParameter(2, "Indeterminate", true);
                stack.AddComponentParameter(3, "Size", Size.Large);
                stack.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        // Null Data, null Cells and an empty Cells collection all fall through to the alert below.
        if (Data != null && Data.Cells != null && Data.Cells.Any())
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "chart-card pa-4");
            builder.OpenComponent<SalesHeatmap>(12);
            builder.AddComponentParameter(13, "Data", Data);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<MudAlert>(20);
        builder.AddComponentParameter(21, "Severity", Severity.Info);
        builder.AddComponentParameter(22, "Variant", Variant.Outlined);
        builder.AddComponentParameter(23, "Class", "my-4");
        builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(alert =>
            alert.AddContent(0, "No hay datos de horarios de venta suficientes para el periodo seleccionado.")));
        builder.CloseComponent();
    }
}
