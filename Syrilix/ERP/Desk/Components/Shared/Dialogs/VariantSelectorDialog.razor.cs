/*
 * Renders a dialog, built in C# rather than markup, in which the user picks one product variant
 * for a sale. The caller supplies ProductName, Variants and IsLoading. The content area shows a
 * spinner while loading, a warning when the list is null or empty, and otherwise a grid of buttons
 * ordered by Size and then Color. Clicking a button closes the dialog with an Ok result that
 * carries the chosen variant, and the footer button cancels it. Both paths rely on the dialog
 * instance that MudBlazor cascades to this component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.ERP.Models.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared.Dialogs
{
	public class VariantSelectorDialog : ComponentBase
	{
		/// <summary>
		/// Inline SVG markup passed as the Icon parameter of the title's MudIcon.
		/// </summary>
		private const string VariantIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M21.6,18.2L13,11.75v-0.91c1.65-0.49,2.8-2.17,2.43-4.05c-0.26-1.31-1.3-2.4-2.61-2.7C10.54,3.57,8.5,5.3,8.5,7.5h2 C10.5,6.67,11.17,6,12,6s1.5,0.67,1.5,1.5c0,0.84-0.69,1.52-1.53,1.5C11.43,8.99,11,9.45,11,9.99v1.76L2.4,18.2 C1.63,18.78,2.04,20,3,20h9h9C21.96,20,22.37,18.78,21.6,18.2z M6,18l6-4.5l6,4.5H6z\"/></g>";

		[Parameter]
		public string ProductName { get; set; } = string.Empty;

		[Parameter]
		public List<ProductVariantItemDto> Variants { get; set; } = new();

		/// <summary>
		/// While true, the content area shows only the spinner, whatever Variants holds.
		/// </summary>
		[Parameter]
		public bool IsLoading { get; set; }

		/// <summary>
		/// Cascaded by MudBlazor's dialog host. If the component is rendered outside a dialog, this
		/// stays null and both SelectVariant and Cancel would throw a NullReferenceException.
		/// </summary>
		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; } = default!;

		private void SelectVariant(ProductVariantItemDto variant)
		{
			// The result's Data is the same DTO instance the caller passed in, so every field of
			// the variant reaches the caller.
			MudDialog.Close(DialogResult.Ok(variant));
		}

		private void Cancel()
		{
			MudDialog.Cancel();
		}

		/// <summary>
		/// Sequence numbers are fixed per call site. They restart at 0 inside each RenderFragment
		/// because each fragment builds its own frames.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudBlazor.MudDialog>(0);
			builder.AddComponentParameter(1, "Class", "syrilix-dialog");
			// The fragments are method groups that run on every render, so they read the current
			// ProductName, IsLoading and Variants.
			builder.AddAttribute(2, "TitleContent", new RenderFragment(BuildTitle));
			builder.AddAttribute(3, "DialogContent", new RenderFragment(BuildContent));
			builder.AddAttribute(4, "DialogActions", new RenderFragment(BuildActions));
			builder.CloseComponent();
		}

		private static RenderFragment Text(string? text)
		{
			return b => b.AddContent(0, text);
		}

		private void BuildTitle(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex align-center gap-2");

			builder.OpenComponent<MudIcon>(2);
			builder.AddComponentParameter(3, "Icon", VariantIcon);
			builder.AddComponentParameter(4, "Color", Color.Primary);
			builder.AddComponentParameter(5, "Size", Size.Large);
			builder.CloseComponent();

			builder.OpenElement(6, "div");

			builder.OpenComponent<MudText>(7);
			builder.AddComponentParameter(8, "Typo", Typo.h6);
			builder.AddComponentParameter(9, "Class", "font-weight-bold");
			builder.AddAttribute(10, "ChildContent", Text("Seleccionar Talle"));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(11);
			builder.AddComponentParameter(12, "Typo", Typo.body2);
			builder.AddComponentParameter(13, "Class", "mud-text-secondary");
			builder.AddAttribute(14, "ChildContent", Text(ProductName));
			builder.CloseComponent();

			builder.CloseElement();
			builder.CloseElement();
		}

		private void BuildContent(RenderTreeBuilder builder)
		{
			// The loading check comes first, so a spinner is shown even while a stale or empty
			// list is still set.
			if (IsLoading)
			{
				builder.OpenElement(0, "div");
				builder.AddAttribute(1, "class", "d-flex justify-center my-6");
				builder.OpenComponent<MudProgressCircular>(2);
				builder.AddComponentParameter(3, "Color", Color.Primary);
				builder.AddComponentParameter(4, "Indeterminate", true);
				builder.CloseComponent();
				builder.CloseElement();
				return;
			}

			// The null test is kept because a caller can bind the parameter to null despite the
			// initializer.
			if (Variants == null || Variants.Count == 0)
			{
				builder.OpenComponent<MudAlert>(5);
				builder.AddComponentParameter(6, "Severity", Severity.Warning);
				builder.AddComponentParameter(7, "Class", "my-4");
				builder.AddAttribute(8, "ChildContent", Text("No se encontraron variantes de talles configuradas para este producto."));
				builder.CloseComponent();
				return;
			}

			builder.OpenComponent<MudText>(9);
			builder.AddComponentParameter(10, "Typo", Typo.subtitle2);
			builder.AddComponentParameter(11, "Class", "mb-3");
			builder.AddAttribute(12, "ChildContent", Text("Selecciona la variante a agregar a la venta:"));
			builder.CloseComponent();

			builder.OpenComponent<MudGrid>(13);
			builder.AddComponentParameter(14, "Class", "mb-4");
			builder.AddAttribute(15, "ChildContent", new RenderFragment(grid =>
			{
				// Uses the default string comparer, so null sizes sort first. For example, (M,
				// Rojo), (null, Azul) and (L, Negro) render as null/Azul, then L/Negro, then
				// M/Rojo. Every item reuses the same sequence numbers and has no key, so it is
				// diffed by position.
				foreach (var variant in Variants.OrderBy(v => v.Size).ThenBy(v => v.Color))
				{
					grid.OpenComponent<MudItem>(0);
					grid.AddComponentParameter(1, "xs", 6);
					grid.AddComponentParameter(2, "sm", 4);
					grid.AddComponentParameter(3, "md", 3);
					grid.AddAttribute(4, "ChildContent", new RenderFragment(item => BuildVariantButton(item, variant)));
					grid.CloseComponent();
				}
			}));
			builder.CloseComponent();
		}

		private void BuildVariantButton(RenderTreeBuilder builder, ProductVariantItemDto variant)
		{
			// A variant with zero or negative stock gets an outlined, default-colored button. Its
			// OnClick is still attached, so it can still be selected.
			bool hasStock = variant.Stock > 0m;

			builder.OpenComponent<MudButton>(0);
			builder.AddComponentParameter(1, "Variant", hasStock ? Variant.Filled : Variant.Outlined);
			builder.AddComponentParameter(2, "Color", hasStock ? Color.Primary : Color.Default);
			builder.AddComponentParameter(3, "FullWidth", true);
			builder.AddComponentParameter(4, "Class", "pa-3 d-flex flex-column align-center justify-center gap-1");
			// A C# foreach gives each iteration a fresh variable, so each button's lambda selects
			// its own variant.
			builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectVariant(variant)));
			builder.AddAttribute(6, "ChildContent", new RenderFragment(content =>
			{
				string label;
				// Whitespace-only values count as missing. Size 42 with Color Negro gives "42 /
				// Negro", size 42 alone gives "Talle 42", and neither value gives "Variante".
				if (!string.IsNullOrWhiteSpace(variant.Size) && !string.IsNullOrWhiteSpace(variant.Color))
				{
					label = variant.Size + " / " + variant.Color;
				}
				else if (!string.IsNullOrWhiteSpace(variant.Size))
				{
					label = "Talle " + variant.Size;
				}
				else if (!string.IsNullOrWhiteSpace(variant.Color))
				{
					label = "Color " + variant.Color;
				}
				else
				{
					label = "Variante";
				}

				content.OpenComponent<MudText>(0);
				content.AddComponentParameter(1, "Typo", Typo.subtitle1);
				content.AddComponentParameter(2, "Class", "font-weight-bold");
				content.AddAttribute(3, "ChildContent", Text(label));
				content.CloseComponent();

				content.OpenComponent<MudChip<string>>(4);
				content.AddComponentParameter(5, "Size", Size.Small);
				content.AddComponentParameter(6, "Color", hasStock ? Color.Success : Color.Error);
				content.AddComponentParameter(7, "Variant", Variant.Text);
				// The stock text is whatever UnitHelper.FormatQuantity returns for the decimal,
				// placed after the "Stock: " prefix.
				content.AddAttribute(8, "ChildContent", Text("Stock: " + UnitHelper.FormatQuantity(variant.Stock, null)));
				content.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Cancel is the only footer action, because a variant is chosen through the grid buttons.
		/// </summary>
		private void BuildActions(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudButton>(0);
			builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			builder.AddComponentParameter(2, "Variant", Variant.Outlined);
			builder.AddComponentParameter(3, "Color", Color.Default);
			builder.AddAttribute(4, "ChildContent", Text("Cancelar"));
			builder.CloseComponent();
		}

		/// <summary>
		/// Holds one variant row. The component reads Size, Color and Stock for display and hands
		/// the whole object back on selection.
		/// </summary>
		public class ProductVariantItemDto
		{
			public Guid ProductId { get; set; }
			public string Name { get; set; } = string.Empty;
			public string? Size { get; set; }
			public string? Color { get; set; }
			public string? Barcode { get; set; }
			public decimal Price { get; set; }
			/// <summary>
			/// Compared against 0m to choose between the in-stock and out-of-stock styling.
			/// </summary>
			public decimal Stock { get; set; }
		}
	}
}
