/*
 * Lists product sales figures in a table, with a header button that opens AllSoldProductsDialog.
 * The rows come straight from Products. The four filter parameters play no part in rendering and
 * are only forwarded to the dialog. Header and body cells are built through AddHeaderCell and
 * AddCell with column keys 0 to 4.
 */
using Syrilix.ERP.Models.Analytics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Components.Pages.Analytics;

public class TopProductsTab : ComponentBase
{
    private const string OpenInFullIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><polygon points=\"21,11 21,3 13,3 16.29,6.29 6.29,16.29 3,13 3,21 11,21 7.71,17.71 17.71,7.71\"/>";
    private const string RightAligned = "text-align: right";

    [Parameter] public List<TopProductData> Products { get; set; } = [];
    [Parameter] public bool Loading { get; set; }
    
    // Parameters for Filtering
    [Parameter] public DateTime? StartDate { get; set; }
    [Parameter] public DateTime? EndDate { get; set; }
    [Parameter] public int? DocType { get; set; }
    [Parameter] public Guid? CompanyId { get; set; }

    [Inject] private IDialogService DialogService { get; set; }

    /// <summary>
    /// Forwards the current filters, nulls included, under keys that have to match the dialog's
    /// parameter names. The returned dialog reference is not kept, so nothing happens here when the
    /// dialog closes.
    /// </summary>
    private async Task OpenAllProductsDialog()
    {
        var parameters = new DialogParameters
        {
            ["StartDate"] = StartDate,
            ["EndDate"] = EndDate,
            ["DocType"] = DocType,
            ["CompanyId"] = CompanyId
        };

        var options = new DialogOptions 
        { 
            MaxWidth = MaxWidth.Large, 
            FullWidth = true,
            CloseOnEscapeKey = true
        };

        await DialogService.ShowAsync<AllSoldProductsDialog>("Todos los Productos Vendidos", parameters, options);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-space-between align-center mb-2");

        builder.OpenComponent<MudText>(2);
        builder.AddComponentParameter(3, "Typo", Typo.subtitle1);
        // The heading text is fixed; the table below shows every item in Products and does not
        // shorten the list itself.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Top 10 Productos")));
        builder.CloseComponent();

        builder.OpenComponent<MudTooltip>(5);
        builder.AddComponentParameter(6, "Text", "Ver todos los productos vendidos");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.OpenComponent<MudIconButton>(0);
            tooltip.AddComponentParameter(1, "Icon", OpenInFullIcon);
            tooltip.AddComponentParameter(2, "Size", Size.Small);
            tooltip.AddComponentParameter(3, "Color", Color.Primary);
            tooltip.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAllProductsDialog));
            tooltip.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "app-grid-wrapper shadow-lg");

        builder.OpenComponent<MudTable<TopProductData>>(12);
        builder.AddComponentParameter(13, "Items", Products);
        // Loading is passed to the table rather than replacing it, so the heading and button stay
        // on screen while data loads.
        builder.AddComponentParameter(14, "Loading", Loading);
        builder.AddComponentParameter(15, "Class", "app-premium-grid");
        builder.AddComponentParameter(16, "Hover", true);
        builder.AddComponentParameter(17, "Dense", true);
        builder.AddComponentParameter(18, "Striped", true);
        builder.AddComponentParameter(19, "Elevation", 0);
        builder.AddComponentParameter(20, "FixedHeader", true);
        builder.AddComponentParameter(21, "Height", "550px");
        builder.AddComponentParameter(22, "HeaderContent", (RenderFragment)(header =>
        {
            AddHeaderCell(header, 0, "Producto", null);
            AddHeaderCell(header, 1, "Cant. Vendida", RightAligned);
            AddHeaderCell(header, 2, "Venta Total", RightAligned);
            AddHeaderCell(header, 3, "P. Unitario", RightAligned);
            AddHeaderCell(header, 4, "Operaciones", RightAligned);
        }));
        // Called once per item in Products; context is that row's item.
        builder.AddComponentParameter(23, "RowTemplate", (RenderFragment<TopProductData>)(context => row =>
        {
            AddCell(row, 0, "Producto", null, context.ProductName);
            // N0 prints a whole number with group separators, e.g. 1234 as 1,234 in a culture
            // using commas; C2 below gives currency with two decimals.
            AddCell(row, 1, "Cant. Vendida", RightAligned, context.TotalQuantity.ToString("N0"));
            AddCell(row, 2, "Venta Total", RightAligned, context.TotalRevenue.ToString("C2"));
            AddCell(row, 3, "P. Unitario", RightAligned, context.UnitPrice.ToString("C2"));
            // SalesCount goes in unformatted and is written with its own ToString.
            AddCell(row, 4, "Operaciones", RightAligned, context.SalesCount);
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Wraps the header cell in a region keyed by key. The region gives its inner sequence numbers
    /// their own scope, so every call can reuse 0 to 2 without clashing, as long as keys differ
    /// within one fragment.
    /// </summary>
    private static void AddHeaderCell(RenderTreeBuilder builder, int key, string title, string style)
    {
        builder.OpenRegion(key);
        builder.OpenComponent<MudTh>(0);
        // Style is only set when one is given; otherwise MudTh keeps its default.
        if (style != null)
        {
            builder.AddComponentParameter(1, "Style", style);
        }
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, title)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Same region pattern as AddHeaderCell, for a body cell. dataLabel names the column for MudTd,
    /// which shows it when the table collapses on narrow screens. content is any object and is
    /// rendered as text.
    /// </summary>
    private static void AddCell(RenderTreeBuilder builder, int key, string dataLabel, string style, object content)
    {
        builder.OpenRegion(key);
        builder.OpenComponent<MudTd>(0);
        builder.AddComponentParameter(1, "DataLabel", dataLabel);
        if (style != null)
        {
            builder.AddComponentParameter(2, "Style", style);
        }
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, content)));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
