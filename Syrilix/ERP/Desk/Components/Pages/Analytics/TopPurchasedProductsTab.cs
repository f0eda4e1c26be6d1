#pragma warning disable 1591

namespace Syrilix.ERP.Desk.Components.Pages.Analytics
{
    #line hidden
    using System;
    using System.Collections.Generic;
    using Microsoft.AspNetCore.Components;
#nullable restore
#line 1 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using System.Net.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "ERP\Syrilix.ERP.Desk\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using System.Text.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using System.Text.Json.Serialization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "ERP\Syrilix.ERP.Desk\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using MudBlazor;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using Microsoft.Extensions.Localization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using Microsoft.Extensions.Configuration;

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using Microsoft.JSInterop;

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using Syrilix.ERP.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line 12 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using Syrilix.ERP.Client.Services;

#line default
#line hidden
#nullable disable
#nullable restore
#line 13 "ERP\Syrilix.ERP.Desk\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 14 "ERP\Syrilix.ERP.Desk\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 15 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using Syrilix.Tenant.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line 16 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using Syrilix.Tenant.Client.Services;

#line default
#line hidden
#nullable disable
#nullable restore
#line 24 "ERP\Syrilix.ERP.Desk\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 25 "ERP\Syrilix.ERP.Desk\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 26 "ERP\Syrilix.ERP.Desk\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 27 "ERP\Syrilix.ERP.Desk\_Imports.razor"
using Syrilix.Cloud.Contracts;

#line default
#line hidden
#nullable disable
#nullable restore
#line 28 "ERP\Syrilix.ERP.Desk\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 30 "ERP\Syrilix.ERP.Desk\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "ERP\Syrilix.ERP.Desk\Components\Pages\Analytics\TopPurchasedProductsTab.razor"
using Syrilix.ERP.Models.Analytics;

#line default
#line hidden
#nullable disable
    public partial class TopPurchasedProductsTab : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Builds the component's output on each render. Every frame gets a constant sequence
        /// number (0 to 76) that the renderer uses to match frames between renders. These numbers
        /// must stay fixed per call site and rise in source order; reusing or reshuffling them can
        /// make diffing pair the wrong frames or rebuild cells needlessly.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "app-grid-wrapper shadow-lg");
            // Valueless attribute that the component's scoped styles select on, so CSS written for
            // this component reaches the wrapper div.
            __builder.AddAttribute(2, "b-pvgacrcq4k");
            // Arguments go in (sequence, value) pairs that must line up with the helper's
            // signature. Products becomes Items, which fixes T to TopPurchasedProductData,
            // followed by Loading, the CSS class, Dense, Hover and Striped set on, and Elevation
            // 0. FixedHeader with a 550px Height keeps the header row in place while rows scroll
            // within that height.
            __Blazor.Syrilix.ERP.Desk.Components.Pages.Analytics.TopPurchasedProductsTab.TypeInference.CreateMudTable_0(__builder, 3, 4, 
#nullable restore
#line 2 "ERP\Syrilix.ERP.Desk\Components\Pages\Analytics\TopPurchasedProductsTab.razor"
                       Products

#line default
#line hidden
#nullable disable
            , 5, 
#nullable restore
#line 3 "ERP\Syrilix.ERP.Desk\Components\Pages\Analytics\TopPurchasedProductsTab.razor"
       Loading

#line default
#line hidden
#nullable disable
            , 6, "app-premium-grid", 7, true, 8, true, 9, true, 10, 0, 11, true, 12, "550px", 13, new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                // Header cells, one per column in the row template. Each header text matches the
                // DataLabel of the row cell in the same position, which MudTable shows beside a
                // cell when rows collapse on narrow screens.
                __builder2.OpenComponent<MudBlazor.MudTh>(14);
                __builder2.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(16, "Producto");
                }
                ));
                __builder2.CloseComponent();
                // Whitespace between cells is emitted as literal markup. It takes its own sequence
                // number, so it counts in the numbering like any other frame.
                __builder2.AddMarkupContent(17, "\r\n\t\t\t");
                __builder2.OpenComponent<MudBlazor.MudTh>(18);
                // Numeric columns are right-aligned in both header and cells so digits and decimal
                // separators line up; only the product name column keeps the default alignment.
                __builder2.AddComponentParameter(19, "Style", "text-align: right");
                __builder2.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(21, "Cant. Comprada");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(22, "\r\n\t\t\t");
                __builder2.OpenComponent<MudBlazor.MudTh>(23);
                __builder2.AddComponentParameter(24, "Style", "text-align: right");
                __builder2.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(26, "Gasto Total");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(27, "\r\n\t\t\t");
                __builder2.OpenComponent<MudBlazor.MudTh>(28);
                __builder2.AddComponentParameter(29, "Style", "text-align: right");
                __builder2.AddAttribute(30, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(31, "Costo Promedio");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(32, "\r\n\t\t\t");
                __builder2.OpenComponent<MudBlazor.MudTh>(33);
                __builder2.AddComponentParameter(34, "Style", "text-align: right");
                __builder2.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(36, "Costo Actual");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(37, "\r\n\t\t\t");
                __builder2.OpenComponent<MudBlazor.MudTh>(38);
                __builder2.AddComponentParameter(39, "Style", "text-align: right");
                __builder2.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(41, "Cant. Compras");
                }
                ));
                __builder2.CloseComponent();
            }
            ), 42, new Microsoft.AspNetCore.Components.RenderFragment<Syrilix.ERP.Models.Analytics.TopPurchasedProductData>((context) => (__builder2) => {
                // Runs once per item in Products, with context bound to that item. The six cells
                // follow the same order as the header.
                __builder2.OpenComponent<MudBlazor.MudTd>(43);
                __builder2.AddComponentParameter(44, "DataLabel", "Producto");
                __builder2.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The name is added as text, so any markup characters in it are encoded and
                    // shown literally rather than parsed as HTML.
                    __builder3.AddContent(46, 
#nullable restore
#line 17 "ERP\Syrilix.ERP.Desk\Components\Pages\Analytics\TopPurchasedProductsTab.razor"
                context.ProductName

#line default
#line hidden
#nullable disable
                    );
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(47, "\r\n\t\t\t");
                __builder2.OpenComponent<MudBlazor.MudTd>(48);
                __builder2.AddComponentParameter(49, "DataLabel", "Cant. Comprada");
                __builder2.AddComponentParameter(50, "Style", "text-align: right");
                __builder2.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // N0 formats with group separators and no decimal places under the current
                    // culture, so a quantity of 12345 shows as 12,345 under en-US.
                    __builder3.AddContent(52, 
#nullable restore
#line 18 "ERP\Syrilix.ERP.Desk\Components\Pages\Analytics\TopPurchasedProductsTab.razor"
                                       context.TotalQuantity.ToString("N0")

#line default
#line hidden
#nullable disable
                    );
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(53, "\r\n\t\t\t");
                __builder2.OpenComponent<MudBlazor.MudTd>(54);
                __builder2.AddComponentParameter(55, "DataLabel", "Gasto Total");
                __builder2.AddComponentParameter(56, "Style", "text-align: right");
                __builder2.AddAttribute(57, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // C2 formats as currency with two decimals under the current thread culture,
                    // which also supplies the symbol; 1234.5 renders as $1,234.50 under en-US.
                    __builder3.AddContent(58, 
#nullable restore
#line 19 "ERP\Syrilix.ERP.Desk\Components\Pages\Analytics\TopPurchasedProductsTab.razor"
                                    context.TotalExpenses.ToString("C2")

#line default
#line hidden
#nullable disable
                    );
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(59, "\r\n\t\t\t");
                __builder2.OpenComponent<MudBlazor.MudTd>(60);
                __builder2.AddComponentParameter(61, "DataLabel", "Costo Promedio");
                __builder2.AddComponentParameter(62, "Style", "text-align: right");
                __builder2.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Average and current cost use the same C2 format so the two columns compare
                    // directly. Both are shown as supplied, and neither is recomputed here from
                    // the total or the count.
                    __builder3.AddContent(64, 
#nullable restore
#line 20 "ERP\Syrilix.ERP.Desk\Components\Pages\Analytics\TopPurchasedProductsTab.razor"
                                    context.AveragePrice.ToString("C2")

#line default
#line hidden
#nullable disable
                    );
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(65, "\r\n\t\t\t");
                __builder2.OpenComponent<MudBlazor.MudTd>(66);
                __builder2.AddComponentParameter(67, "DataLabel", "Costo Actual");
                __builder2.AddComponentParameter(68, "Style", "text-align: right");
                __builder2.AddAttribute(69, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(70, 
#nullable restore
#line 21 "ERP\Syrilix.ERP.Desk\Components\Pages\Analytics\TopPurchasedProductsTab.razor"
                                   context.UnitPrice.ToString("C2")

#line default
#line hidden
#nullable disable
                    );
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(71, "\r\n\t\t\t");
                __builder2.OpenComponent<MudBlazor.MudTd>(72);
                __builder2.AddComponentParameter(73, "DataLabel", "Cant. Compras");
                __builder2.AddComponentParameter(74, "Style", "text-align: right");
                __builder2.AddAttribute(75, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // No format string is applied here, so the count renders through its default
                    // string conversion, unlike the N0 quantity column.
                    __builder3.AddContent(76, 
#nullable restore
#line 22 "ERP\Syrilix.ERP.Desk\Components\Pages\Analytics\TopPurchasedProductsTab.razor"
                                       context.PurchaseCount

#line default
#line hidden
#nullable disable
                    );
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // Closes the div opened at sequence 0. Every Open call in this method is paired with a
            // Close, and an unpaired Open would nest later frames inside it.
            __builder.CloseElement();
        }
        #pragma warning restore 1998
#nullable restore
#line 25 "ERP\Syrilix.ERP.Desk\Components\Pages\Analytics\TopPurchasedProductsTab.razor"
       
    /// <summary>
    /// Rows to display, set by the parent. It starts as an empty list, so the table renders with no
    /// rows when the parent never assigns it. This component only reads the list and does not
    /// change it.
    /// </summary>
    [Parameter]
    public List<TopPurchasedProductData> Products { get; set; } = new List<TopPurchasedProductData>();

    /// <summary>
    /// Passed straight to MudTable's Loading parameter. It defaults to false, so the table shows
    /// whatever Products holds unless the parent signals that a load is running.
    /// </summary>
    [Parameter]
    public bool Loading { get; set; }

#line default
#line hidden
#nullable disable
    }
}
namespace __Blazor.Syrilix.ERP.Desk.Components.Pages.Analytics.TopPurchasedProductsTab
{
    #line hidden
    /// <summary>
    /// Lets C# type inference supply MudTable's item type T from the arguments, namely the Items
    /// sequence and the row template, instead of spelling it out at the call site.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Opens MudTable&lt;T&gt; at seq and sets eleven parameters in order, each under the
        /// sequence number passed beside it. T must agree between __arg0 and __arg10, so a row
        /// template typed for a different item class will not compile against these Items.
        /// </summary>
        public static void CreateMudTable_0<T>(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<T> __arg0, int __seq1, global::System.Boolean __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::System.Boolean __arg4, int __seq5, global::System.Boolean __arg5, int __seq6, global::System.Int32 __arg6, int __seq7, global::System.Boolean __arg7, int __seq8, global::System.String __arg8, int __seq9, Microsoft.AspNetCore.Components.RenderFragment __arg9, int __seq10, Microsoft.AspNetCore.Components.RenderFragment<T> __arg10)
        {
            __builder.OpenComponent<global::MudBlazor.MudTable<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Items", __arg0);
            __builder.AddComponentParameter(__seq1, "Loading", __arg1);
            __builder.AddComponentParameter(__seq2, "Class", __arg2);
            __builder.AddComponentParameter(__seq3, "Dense", __arg3);
            __builder.AddComponentParameter(__seq4, "Hover", __arg4);
            __builder.AddComponentParameter(__seq5, "Striped", __arg5);
            __builder.AddComponentParameter(__seq6, "Elevation", __arg6);
            __builder.AddComponentParameter(__seq7, "FixedHeader", __arg7);
            __builder.AddComponentParameter(__seq8, "Height", __arg8);
            __builder.AddComponentParameter(__seq9, "HeaderContent", __arg9);
            __builder.AddComponentParameter(__seq10, "RowTemplate", __arg10);
            // Ends the table component, so the caller's next frame, the closing of the wrapper
            // div, becomes a sibling rather than a child of the table.
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
