/*
 * Provides a Blazor editor for a ticket text template, bound two-way: the parent passes Template
 * and gets each change back through TemplateChanged. The render tree splits a grid into a
 * multiline text field and a card of clickable placeholder chips with a reset button. Typing
 * replaces the whole template, clicking a chip appends its text, and reset swaps in a fixed
 * default layout. All three paths write Template first and then invoke TemplateChanged, so the
 * shown text and the parent's copy stay matched.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.SystemConfig;

public class TicketTemplateEditor : ComponentBase
{
	/// <summary>
	/// Each entry renders one heading plus one chip per string. A null ChipColor means no Color
	/// parameter is passed, so MudChip keeps its own default. The loop markers such as
	/// {{#Articulos}} and {{/Articulos}} are offered as separate chips, and nothing here checks
	/// that they are paired.
	/// </summary>
	private static readonly (string Title, Color HeaderColor, Color? ChipColor, string[] Placeholders)[] PlaceholderGroups =
	{
		("Empresa", Color.Primary, null, new[] { "{{Empresa}}", "{{Direccion}}", "{{CUIT}}", "{{IngresosBrutos}}", "{{IVA}}", "{{Telefono}}" }),
		("Comprobante y Cliente", Color.Primary, null, new[] { "{{TicketNro}}", "{{Fecha}}", "{{Cajero}}", "{{PuntoVenta}}", "{{Cliente}}", "{{Documento}}", "{{CondIva}}", "{{Vendedor}}" }),
		("Artículos (Bucle)", Color.Primary, null, new[] { "{{#Articulos}}", "{{Cantidad}}", "{{Unidad}}", "{{Descripcion}}", "{{Precio}}", "{{Promo}}", "{{NombrePromo}}", "{{Importe}}", "{{/Articulos}}" }),
		("Promociones y Descuentos", Color.Success, Color.Success, new[] { "{{#Promociones}}", "{{NombrePromo}}", "{{AhorroPromo}}", "{{CantidadPromo}}", "{{/Promociones}}", "{{AhorroPromociones}}", "{{TotalAhorroPromo}}" }),
		("Totales", Color.Primary, null, new[] { "{{Subtotal}}", "{{Recargo}}", "{{Descuento}}", "{{DescuentoPorcentaje}}", "{{DescuentoGeneral}}", "{{Total}}" }),
		("Otros", Color.Primary, null, new[] { "{{Saludo}}" })
	};

	[Parameter]
	public string Template { get; set; }

	[Parameter]
	public EventCallback<string> TemplateChanged { get; set; }

	/// <summary>
	/// Runs from a chip click and appends to the end of the text, not at the cursor. For example,
	/// "TOTAL: " plus "{{Total}}" gives "TOTAL: {{Total}}".
	/// </summary>
	private async Task AddPlaceholder(string placeholder)
	{
		// A null template counts as empty, so the first click on a fresh editor yields just the
		// placeholder.
		Template = (Template ?? string.Empty) + placeholder;
		await TemplateChanged.InvokeAsync(Template);
	}

	/// <summary>
	/// Receives every edit from the text field's ValueChanged and passes it on unchanged to the
	/// parent.
	/// </summary>
	private async Task OnTemplateChanged(string value)
	{
		Template = value;
		await TemplateChanged.InvokeAsync(Template);
	}

	private async Task ResetToDefault()
	{
		// Overwrites the current text without asking. Lines are joined with \r\n, and the
		// Articulos and Promociones sections sit between their opening and closing markers.
		Template = "      {{Empresa}}\r\n      {{Direccion}}\r\n      CUIT: {{CUIT}}\r\n      IIBB: {{IngresosBrutos}}\r\n      IVA: {{IVA}}\r\n----------------------------------------\r\nTICKET Nº: {{TicketNro}}\r\nFECHA: {{Fecha}}\r\nCAJERO: {{Cajero}}\r\nPUNTO DE VENTA: {{PuntoVenta}}\r\nCLIENTE: {{Cliente}}\r\n----------------------------------------\r\nCANT DESCRIPCIÓN         P.UNIT     TOTAL\r\n----------------------------------------\r\n{{#Articulos}}\r\n{{Cantidad}}  {{Descripcion}}  {{Precio}}  {{Importe}}\r\n{{/Articulos}}\r\n----------------------------------------\r\nSUBTOTAL: {{Subtotal}}\r\n{{#Promociones}}\r\nAHORRO {{NombrePromo}}: -{{AhorroPromo}}\r\n{{/Promociones}}\r\n{{AhorroPromociones}}\r\nDESCUENTO GENERAL ({{DescuentoPorcentaje}}): {{Descuento}}\r\nRECARGO:  {{Recargo}}\r\nTOTAL:    {{Total}}\r\n----------------------------------------\r\n   ¡GRACIAS POR SU COMPRA!";
		await TemplateChanged.InvokeAsync(Template);
	}

	/// <summary>
	/// The tree is built by hand, and each sequence number is a fixed literal per call site so that
	/// the diff can match frames between renders. On small screens both MudItems take 12 columns
	/// and stack; from md up they split 8 and 4.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudPaper>(0);
		builder.AddComponentParameter(1, "Elevation", 0);
		builder.AddComponentParameter(2, "Class", "pa-4");
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(paperBuilder =>
		{
			paperBuilder.OpenComponent<MudGrid>(0);
			paperBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(gridBuilder =>
			{
				gridBuilder.OpenComponent<MudItem>(0);
				gridBuilder.AddComponentParameter(1, "xs", 12);
				gridBuilder.AddComponentParameter(2, "md", 8);
				gridBuilder.AddAttribute(3, "ChildContent", (RenderFragment)RenderEditor);
				gridBuilder.CloseComponent();

				gridBuilder.OpenComponent<MudItem>(4);
				gridBuilder.AddComponentParameter(5, "xs", 12);
				gridBuilder.AddComponentParameter(6, "md", 4);
				gridBuilder.AddAttribute(7, "ChildContent", (RenderFragment)RenderPlaceholderCard);
				gridBuilder.CloseComponent();
			}));
			paperBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void RenderEditor(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudTextField<string>>(0);
		builder.AddComponentParameter(1, "Label", "Plantilla del Ticket");
		builder.AddComponentParameter(2, "Variant", Variant.Outlined);
		builder.AddComponentParameter(3, "Lines", 25);
		builder.AddComponentParameter(4, "Class", "font-monospace");
		builder.AddComponentParameter(5, "HelperText", "Use los placeholders de la derecha para personalizar el ticket.");
		builder.AddComponentParameter(6, "Margin", Margin.Dense);
		// Value and ValueChanged together form the binding. Without the callback, typed text would
		// never reach Template or the parent.
		builder.AddComponentParameter(7, "Value", Template);
		builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, OnTemplateChanged));
		builder.CloseComponent();
	}

	private void RenderPlaceholderCard(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudCard>(0);
		builder.AddComponentParameter(1, "Elevation", 2);
		builder.AddComponentParameter(2, "Class", "pa-4");
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
		{
			cardBuilder.OpenComponent<MudText>(0);
			cardBuilder.AddComponentParameter(1, "Typo", Typo.h6);
			cardBuilder.AddComponentParameter(2, "Class", "mb-3");
			cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, "Placeholders Disponibles")));
			cardBuilder.CloseComponent();

			// Caps the chip list at 520px and scrolls it, so the reset button below stays in place
			// however many groups there are.
			cardBuilder.OpenElement(4, "div");
			cardBuilder.AddAttribute(5, "style", "max-height: 520px; overflow-y: auto;");
			RenderPlaceholderGroups(cardBuilder);
			cardBuilder.CloseElement();

			cardBuilder.OpenComponent<MudButton>(6);
			cardBuilder.AddComponentParameter(7, "Variant", Variant.Filled);
			cardBuilder.AddComponentParameter(8, "Color", Color.Default);
			cardBuilder.AddComponentParameter(9, "FullWidth", true);
			cardBuilder.AddComponentParameter(10, "Class", "mt-4");
			cardBuilder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetToDefault));
			cardBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, "Restablecer Predeterminado")));
			cardBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void RenderPlaceholderGroups(RenderTreeBuilder builder)
	{
		for (var i = 0; i < PlaceholderGroups.Length; i++)
		{
			var group = PlaceholderGroups[i];
			// A region per group gives it its own sequence space, so the inner numbers 0 to 10 can
			// repeat on every pass of the loop without clashing.
			builder.OpenRegion(i);

			builder.OpenComponent<MudText>(0);
			builder.AddComponentParameter(1, "Typo", Typo.subtitle2);
			builder.AddComponentParameter(2, "Color", group.HeaderColor);
			// Only the first heading gets the smaller top margin, because it sits right under the
			// card title.
			builder.AddComponentParameter(3, "Class", i == 0 ? "mt-2" : "mt-4");
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, group.Title)));
			builder.CloseComponent();

			foreach (var placeholder in group.Placeholders)
			{
				builder.OpenComponent<MudChip<string>>(5);
				builder.AddComponentParameter(6, "Size", Size.Small);
				// The Color parameter is skipped when unset; leaving out sequence 7 is allowed,
				// because numbers need only rise.
				if (group.ChipColor.HasValue)
				{
					builder.AddComponentParameter(7, "Color", group.ChipColor.Value);
				}
				builder.AddComponentParameter(8, "Variant", Variant.Outlined);
				// foreach gives each pass its own placeholder variable, so each chip's lambda
				// appends its own text rather than the last one.
				builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddPlaceholder(placeholder)));
				builder.AddAttribute(10, "ChildContent", (RenderFragment)(chipBuilder => chipBuilder.AddContent(0, placeholder)));
				builder.CloseComponent();
			}

			builder.CloseRegion();
		}
	}
}
