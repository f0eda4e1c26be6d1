/*
 * Renders a read-only side drawer that shows the details of one stock movement, building the
 * Blazor render tree by hand instead of from markup. The parent passes in `Movement` and controls
 * visibility through the two-way `IsOpen`/`IsOpenChanged` pair. The drawer shell and header are
 * always rendered, while the body is rendered only when `Movement` is set. The body has a summary
 * card and four sections built from small static helpers. The helpers wrap each piece in a render
 * region, so their inner sequence numbers can start at 0 without clashing with the caller's
 * numbers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Syrilix.ERP.Models.Stock;
using Syrilix.ERP.Models.Shared;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Stock.Components;

public class StockMovementDetailsDrawer : ComponentBase
{
	/// <summary>
	/// SVG markup strings that are passed as the `Icon` parameter of `MudIcon` and `MudIconButton`.
	/// </summary>
	private const string HeaderIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M13 3c-4.97 0-9 4.03-9 9H1l3.89 3.89.07.14L9 12H6c0-3.87 3.13-7 7-7s7 3.13 7 7-3.13 7-7 7c-1.93 0-3.68-.79-4.94-2.06l-1.42 1.42C8.27 19.99 10.51 21 13 21c4.97 0 9-4.03 9-9s-4.03-9-9-9zm-1 5v5l4.28 2.54.72-1.21-3.5-2.08V8H12z\"/>";
	private const string CloseIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18.3 5.71c-.39-.39-1.02-.39-1.41 0L12 10.59 7.11 5.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41L10.59 12 5.7 16.89c-.39.39-.39 1.02 0 1.41.39.39 1.02.39 1.41 0L12 13.41l4.89 4.89c.39.39 1.02.39 1.41 0 .39-.39.39-1.02 0-1.41L13.41 12l4.89-4.89c.38-.38.38-1.02 0-1.4z\"/>";
	private const string ProductIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M20,2H4C3,2,2,2.9,2,4v3.01C2,7.73,2.43,8.35,3,8.7V20c0,1.1,1.1,2,2,2h14c0.9,0,2-0.9,2-2V8.7c0.57-0.35,1-0.97,1-1.69V4 C22,2.9,21,2,20,2z M15,14H9v-2h6V14z M20,7H4V4h16V7z\"/></g>";
	private const string StockImpactIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M13.03,7.06L14.09,6l1.41,1.41 L16.91,6l1.06,1.06l-1.41,1.41l1.41,1.41l-1.06,1.06L15.5,9.54l-1.41,1.41l-1.06-1.06l1.41-1.41L13.03,7.06z M6.25,7.72h5v1.5h-5 V7.72z M11.5,16h-2v2H8v-2H6v-1.5h2v-2h1.5v2h2V16z M18,17.25h-5v-1.5h5V17.25z M18,14.75h-5v-1.5h5V14.75z\"/></g>";
	private const string ReasonIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M14 2H6c-1.1 0-1.99.9-1.99 2L4 20c0 1.1.89 2 1.99 2H18c1.1 0 2-.9 2-2V8l-6-6zm2 16H8v-2h8v2zm0-4H8v-2h8v2zm-3-5V3.5L18.5 9H13z\"/>";
	private const string AuditIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";

	/// <summary>
	/// Shared inline style and flex class reused by every section container and detail row, so all
	/// the sections look the same.
	/// </summary>
	private const string SectionStyle = "background: var(--mud-palette-surface); border: 1px solid var(--mud-palette-divider);";
	private const string RowClass = "d-flex justify-space-between align-center";

	/// <summary>
	/// Optional movement to display; when it is null the drawer shows only its header and an empty
	/// content area.
	/// </summary>
	[Parameter] public SearchStockMovementResponse? Movement { get; set; }
	[Parameter] public bool IsOpen { get; set; }
	[Parameter] public EventCallback<bool> IsOpenChanged { get; set; }

	/// <summary>
	/// Handles the drawer's own `OpenChanged` event, for example when the temporary drawer is
	/// dismissed from outside. The local `IsOpen` is set first so the drawer follows the change
	/// even when the parent has not bound `IsOpenChanged`. The parent is then notified so its bound
	/// value stays in sync and does not reopen the drawer on its next render.
	/// </summary>
	private async Task OnDrawerOpenChangedAsync(bool open)
	{
		IsOpen = open;
		if (IsOpenChanged.HasDelegate)
		{
			await IsOpenChanged.InvokeAsync(open);
		}
	}

	/// <summary>
	/// Invoked by the header close button. It follows the same local-update-then-notify order as
	/// `OnDrawerOpenChangedAsync`, but always passes false.
	/// </summary>
	private async Task CloseAsync()
	{
		IsOpen = false;
		if (IsOpenChanged.HasDelegate)
		{
			await IsOpenChanged.InvokeAsync(false);
		}
	}

	/// <summary>
	/// Maps a raw movement type code to a chip colour. Both longer names and short upper-case codes
	/// are listed, because either form may arrive. Matching is exact and case-sensitive, so
	/// "purchase" or any unlisted code falls to `Color.Default`. For example, "ADJ_OUT" gives
	/// `Info`, and "TRANSFER_OUT" gives `Error`.
	/// </summary>
	private Color GetMovementTypeColor(string type)
	{
		return type switch
		{
			"Purchase" or "BUY" => Color.Success,
			"Sale" or "Ticket" or "SELL" => Color.Error,
			"Budget" => Color.Warning,
			"ManualAdjustment" or "ADJ_IN" or "ADJ_OUT" => Color.Info,
			"TransferIn" or "TRANSFER_IN" => Color.Success,
			"TransferOut" or "TRANSFER_OUT" => Color.Error,
			"Production" => Color.Primary,
			"PhysicalInventory" => Color.Dark,
			"Expiration" => Color.Error,
			_ => Color.Default
		};
	}

	/// <summary>
	/// Builds a temporary drawer anchored at the end edge and 480px wide. The drawer's content is
	/// supplied as a method-group `RenderFragment`, so `RenderDrawerContent` runs each time the
	/// drawer renders its child content.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDrawer>(0);
		builder.AddComponentParameter(1, "Open", IsOpen);
		// Routed through `OnDrawerOpenChangedAsync` so that closing the drawer updates both this
		// component and the parent binding.
		builder.AddComponentParameter(2, "OpenChanged", EventCallback.Factory.Create<bool>(this, OnDrawerOpenChangedAsync));
		builder.AddComponentParameter(3, "Anchor", Anchor.End);
		builder.AddComponentParameter(4, "Variant", DrawerVariant.Temporary);
		builder.AddComponentParameter(5, "Width", "480px");
		builder.AddComponentParameter(6, "Class", "crm-premium-drawer shadow-lg");
		builder.AddComponentParameter(7, "Elevation", 10);
		builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderDrawerContent);
		builder.CloseComponent();
	}

	private void RenderDrawerContent(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "drawer-header-glass d-flex align-center justify-between px-6 py-4");
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "d-flex align-center gap-2");
		builder.OpenComponent<MudIcon>(4);
		builder.AddComponentParameter(5, "Icon", HeaderIcon);
		builder.AddComponentParameter(6, "Color", Color.Info);
		builder.CloseComponent();
		AddText(builder, 7, Typo.h6, null, "fw-semibold text-white", null,
			content => content.AddContent(0, "Detalle de Movimiento de Stock"));
		builder.CloseElement();
		builder.OpenComponent<MudIconButton>(8);
		builder.AddComponentParameter(9, "Icon", CloseIcon);
		builder.AddComponentParameter(10, "Color", Color.Inherit);
		builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
		builder.AddComponentParameter(12, "Class", "text-white opacity-80 hover-opacity-100");
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenElement(13, "div");
		builder.AddAttribute(14, "class", "drawer-content px-6 py-4");
		// Copied into a local so the null check and the call below see the same instance. The
		// region gives `RenderMovement` its own sequence space, starting at 0.
		var movement = Movement;
		if (movement != null)
		{
			builder.OpenRegion(15);
			RenderMovement(builder, movement);
			builder.CloseRegion();
		}
		builder.CloseElement();
	}

	/// <summary>
	/// Emits the summary card (type chip and timestamp), then the product/warehouse, stock impact,
	/// reason/reference and audit sections, in that order. Sequence numbers here are fixed per call
	/// site and must stay unique within this method for Blazor's diffing to match elements
	/// correctly.
	/// </summary>
	private void RenderMovement(RenderTreeBuilder builder, SearchStockMovementResponse movement)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "profile-card d-flex flex-column align-center text-center mb-6 pa-4 rounded-lg");
		builder.AddAttribute(2, "style", "background: var(--mud-palette-background); border: 1px solid var(--mud-palette-divider);");
		builder.OpenComponent<MudChip<string>>(3);
		builder.AddComponentParameter(4, "Size", (Size?)Size.Medium);
		builder.AddComponentParameter(5, "Color", (Color?)GetMovementTypeColor(movement.MovementType));
		builder.AddComponentParameter(6, "Variant", (Variant?)Variant.Filled);
		builder.AddComponentParameter(7, "Class", "mb-2");
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, movement.MovementTypeName)));
		builder.CloseComponent();
		AddText(builder, 9, Typo.caption, Color.Secondary, null, null,
			content => content.AddContent(0, movement.Timestamp.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss")));
		builder.CloseElement();

		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "section-container mb-6 pa-4 rounded-lg");
		builder.AddAttribute(12, "style", SectionStyle);
		AddSectionHeader(builder, 13, "text-info", ProductIcon, " Producto y Depósito");
		builder.OpenComponent<MudStack>(14);
		builder.AddComponentParameter(15, "Spacing", 2);
		builder.AddAttribute(16, "ChildContent", (RenderFragment)(stack =>
		{
			AddDetailRow(stack, 0, "Producto:", "fw-bold text-white text-end", movement.ProductName);
			AddDetailRow(stack, 1, "Código SKU:", "text-white", movement.ProductCode);
			// A blank or whitespace-only barcode is shown as "N/A" rather than as an empty value.
			AddDetailRow(stack, 2, "Código de Barras:", "text-white", string.IsNullOrWhiteSpace(movement.Barcode) ? "N/A" : movement.Barcode);
			AddDetailRow(stack, 3, "Depósito / Almacén:", "fw-bold text-white", movement.WarehouseName);
		}));
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenElement(17, "div");
		builder.AddAttribute(18, "class", "section-container mb-6 pa-4 rounded-lg");
		builder.AddAttribute(19, "style", SectionStyle);
		AddSectionHeader(builder, 20, "text-warning", StockImpactIcon, " Impacto en Stock");
		builder.OpenComponent<MudGrid>(21);
		builder.AddComponentParameter(22, "Class", "gap-0");
		builder.AddAttribute(23, "ChildContent", (RenderFragment)(grid =>
		{
			// Three grid items, each `xs` 4, fill MudGrid's 12 columns as before, change and
			// after. Each quantity is formatted with the movement's unit name.
			AddImpactItem(grid, 0, null, "Saldo Previo", null, "fw-bold",
				content => content.AddContent(0, UnitHelper.FormatQuantity(movement.BalanceBefore, movement.UnitName)));
			// The middle cell gets side borders to separate it from its neighbours. Its colour and
			// sign come from `Quantity`. For example, 5 is shown green with a "+" prefix, and -3
			// is shown red with no prefix added here. Zero counts as non-negative, so it is shown
			// green with "+".
			AddImpactItem(grid, 1,
				"border-left: 1px solid var(--mud-palette-divider); border-right: 1px solid var(--mud-palette-divider);",
				"Variación", movement.Quantity >= decimal.Zero ? Color.Success : Color.Error, "fw-bold",
				content =>
				{
					content.AddContent(0, movement.Quantity >= decimal.Zero ? "+" : "");
					content.AddContent(1, UnitHelper.FormatQuantity(movement.Quantity, movement.UnitName));
				});
			AddImpactItem(grid, 2, null, "Saldo Resultante", null, "fw-bold text-info",
				content => content.AddContent(0, UnitHelper.FormatQuantity(movement.BalanceAfter, movement.UnitName)));
		}));
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenElement(24, "div");
		builder.AddAttribute(25, "class", "section-container mb-6 pa-4 rounded-lg");
		builder.AddAttribute(26, "style", SectionStyle);
		AddSectionHeader(builder, 27, "text-success", ReasonIcon, " Motivo y Referencia");
		builder.OpenComponent<MudStack>(28);
		builder.AddComponentParameter(29, "Spacing", 2);
		// The reason section's container and header are always rendered, even when `RenderReason`
		// emits nothing.
		builder.AddAttribute(30, "ChildContent", (RenderFragment)(stack => RenderReason(stack, movement)));
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenElement(31, "div");
		builder.AddAttribute(32, "class", "section-container pa-4 rounded-lg");
		builder.AddAttribute(33, "style", SectionStyle);
		AddSectionHeader(builder, 34, "text-primary", AuditIcon, " Auditoría del Registro");
		AddDetailRow(builder, 35, "Usuario Responsable:", "fw-bold text-white",
			string.IsNullOrWhiteSpace(movement.UserName) ? "Sistema" : movement.UserName);
		builder.CloseElement();
	}

	/// <summary>
	/// Each block appears only when its text is non-blank. With both blank, the stack is empty.
	/// Observations use `pre-wrap`, so their line breaks and repeated spaces are kept. The
	/// reference is shown as an outlined chip on a label/value row.
	/// </summary>
	private static void RenderReason(RenderTreeBuilder builder, SearchStockMovementResponse movement)
	{
		if (!string.IsNullOrWhiteSpace(movement.Observations))
		{
			builder.OpenElement(0, "div");
			AddLabel(builder, 1, "Motivo / Concepto del Movimiento:");
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "pa-3 rounded mt-1");
			builder.AddAttribute(4, "style", "background: var(--mud-palette-background); border: 1px dashed var(--mud-palette-divider);");
			AddText(builder, 5, Typo.body2, null, "text-white", "white-space: pre-wrap;",
				content => content.AddContent(0, movement.Observations));
			builder.CloseElement();
			builder.CloseElement();
		}

		if (!string.IsNullOrWhiteSpace(movement.Reference))
		{
			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", RowClass + " mt-2");
			AddLabel(builder, 8, "Nro. Comprobante / Referencia:");
			builder.OpenComponent<MudChip<string>>(9);
			builder.AddComponentParameter(10, "Size", (Size?)Size.Small);
			builder.AddComponentParameter(11, "Color", (Color?)Color.Info);
			builder.AddComponentParameter(12, "Variant", (Variant?)Variant.Outlined);
			builder.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddContent(0, movement.Reference)));
			builder.CloseComponent();
			builder.CloseElement();
		}
	}

	/// <summary>
	/// Section title rendered as a `MudText` whose child content is a small icon followed by the
	/// title. The colour class is appended to the shared flex classes.
	/// </summary>
	private static void AddSectionHeader(RenderTreeBuilder builder, int sequence, string colorClass, string icon, string title)
	{
		AddText(builder, sequence, Typo.subtitle2, null, "fw-bold mb-3 d-flex align-center gap-2 " + colorClass, null, content =>
		{
			content.OpenComponent<MudIcon>(0);
			content.AddComponentParameter(1, "Icon", icon);
			content.AddComponentParameter(2, "Size", Size.Small);
			content.CloseComponent();
			content.AddContent(3, title);
		});
	}

	/// <summary>
	/// One label/value row wrapped in a region at the caller's sequence. This lets the same helper
	/// be called several times inside one parent with distinct sequence numbers. `value` is taken
	/// as `object?` and is handed unchanged to `AddContent`.
	/// </summary>
	private static void AddDetailRow(RenderTreeBuilder builder, int sequence, string label, string valueClass, object? value)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", RowClass);
		AddLabel(builder, 2, label);
		AddText(builder, 3, Typo.body2, null, valueClass, null, content => content.AddContent(0, value));
		builder.CloseElement();
		builder.CloseRegion();
	}

	/// <summary>
	/// Grid cell with a caption label above a value fragment. `Style` is added only when it is
	/// supplied, so the outer cells keep the `MudItem` default.
	/// </summary>
	private static void AddImpactItem(RenderTreeBuilder builder, int sequence, string? style, string label, Color? valueColor, string valueClass, RenderFragment value)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudItem>(0);
		builder.AddComponentParameter(1, "xs", 4);
		builder.AddComponentParameter(2, "Class", "text-center");
		if (style != null)
		{
			builder.AddComponentParameter(3, "Style", style);
		}
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
		{
			AddLabel(item, 0, label);
			AddText(item, 1, Typo.body1, valueColor, valueClass, null, value);
		}));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Secondary-coloured caption text used for every field label.
	/// </summary>
	private static void AddLabel(RenderTreeBuilder builder, int sequence, string text)
	{
		AddText(builder, sequence, Typo.caption, Color.Secondary, null, null, content => content.AddContent(0, text));
	}

	/// <summary>
	/// Central text helper that every other helper goes through. `Color`, `Class` and `Style` are
	/// set only when they are supplied, so a null argument leaves MudText's own default in place
	/// instead of passing null. The region lets callers place the text at any sequence, while the
	/// inner numbers stay fixed at 0–5.
	/// </summary>
	private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, Color? color, string? cssClass, string? style, RenderFragment content)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudText>(0);
		builder.AddComponentParameter(1, "Typo", typo);
		if (color.HasValue)
		{
			builder.AddComponentParameter(2, "Color", color.Value);
		}
		if (cssClass != null)
		{
			builder.AddComponentParameter(3, "Class", cssClass);
		}
		if (style != null)
		{
			builder.AddComponentParameter(4, "Style", style);
		}
		builder.AddAttribute(5, "ChildContent", content);
		builder.CloseComponent();
		builder.CloseRegion();
	}
}
