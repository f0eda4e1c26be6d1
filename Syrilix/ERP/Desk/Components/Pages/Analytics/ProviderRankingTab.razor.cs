/*
 * Renders a dense, striped, fixed-header MudTable of provider purchase figures, with one row for
 * each item in Providers and the Loading flag passed straight to the table. BuildRenderTree
 * supplies the header and row fragments, and both hand each of the five cells to AddHeaderCell or
 * AddRowCell. Those helpers right-align every column except the provider name. Money values use
 * the current culture's currency format, and the last purchase date is shifted from UTC by a fixed
 * local offset.
 */
using Syrilix.ERP.Models.Analytics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Analytics;

/// <summary>
/// Pestaña que muestra el ranking de proveedores según gasto total.
/// </summary>
public class ProviderRankingTab : ComponentBase
{
	[Parameter]
	public List<ProviderPurchasesData> Providers { get; set; } = [];

	[Parameter]
	public bool Loading { get; set; } = false;

    /// <summary>
    /// Captured once per component instance from the local offset at that instant, and reused for
    /// every row; for example, a UTC-3 zone gives -180.
    /// </summary>
    private readonly int _timezoneOffsetMinutes = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes;

	private string FormatLastPurchase(DateTime? utcDate)
	{
		if (!utcDate.HasValue) return "-";
		// SpecifyKind only relabels the value as UTC without changing its ticks, and then the
		// stored offset is added: 15:00 UTC with -180 becomes 12:00, shown in dd/MM/yyyy HH:mm
		// form.
		DateTime localTime = DateTime.SpecifyKind(utcDate.Value, DateTimeKind.Utc);
		localTime = localTime.AddMinutes(_timezoneOffsetMinutes);
		return localTime.ToString("dd/MM/yyyy HH:mm");
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "app-grid-wrapper shadow-lg");

		builder.OpenComponent<MudTable<ProviderPurchasesData>>(2);
		builder.AddComponentParameter(3, "Items", Providers);
		builder.AddComponentParameter(4, "Loading", Loading);
		builder.AddComponentParameter(5, "Class", "app-premium-grid");
		builder.AddComponentParameter(6, "Hover", true);
		builder.AddComponentParameter(7, "Dense", true);
		builder.AddComponentParameter(8, "Striped", true);
		builder.AddComponentParameter(9, "Elevation", 0);
		builder.AddComponentParameter(10, "FixedHeader", true);
		builder.AddComponentParameter(11, "Height", "550px");
		builder.AddComponentParameter(12, "HeaderContent", (RenderFragment)(header =>
		{
			AddHeaderCell(header, 0, "Proveedor", false);
			AddHeaderCell(header, 1, "Gasto Total", true);
			AddHeaderCell(header, 2, "Cant. Compras", true);
			AddHeaderCell(header, 3, "Gasto Promedio", true);
			AddHeaderCell(header, 4, "Última Compra", true);
		}));
		builder.AddComponentParameter(13, "RowTemplate", (RenderFragment<ProviderPurchasesData>)(provider => row =>
		{
			AddRowCell(row, 0, "Proveedor", provider.ProviderName, false);
			AddRowCell(row, 1, "Gasto Total", provider.TotalExpenses.ToString("C2"), true);
			AddRowCell(row, 2, "Cant. Compras", provider.PurchaseCount, true);
			AddRowCell(row, 3, "Gasto Promedio", provider.AveragePurchase.ToString("C2"), true);
			AddRowCell(row, 4, "Última Compra", FormatLastPurchase(provider.LastPurchaseDate), true);
		}));
		builder.CloseComponent();

		builder.CloseElement();
	}

	/// <summary>
	/// Wrapping each cell in a region gives it its own sequence numbering, so the inner numbers 0
	/// to 2 can repeat for every column without confusing Blazor's diffing.
	/// </summary>
	private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string text, bool alignRight)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudTh>(0);
		if (alignRight)
		{
			builder.AddComponentParameter(1, "Style", "text-align: right");
		}
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	private static void AddRowCell(RenderTreeBuilder builder, int sequence, string dataLabel, object? value, bool alignRight)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudTd>(0);
		// DataLabel names the column for MudTd, and value is rendered through AddContent, so
		// non-string values such as PurchaseCount appear in their default text form.
		builder.AddComponentParameter(1, "DataLabel", dataLabel);
		if (alignRight)
		{
			builder.AddComponentParameter(2, "Style", "text-align: right");
		}
		builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, value)));
		builder.CloseComponent();
		builder.CloseRegion();
	}
}
