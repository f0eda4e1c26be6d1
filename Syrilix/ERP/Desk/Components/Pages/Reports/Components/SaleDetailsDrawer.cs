/*
 * Renders a side drawer that shows the details of one sale document and offers a PDF download and
 * a ticket preview. When the drawer is open and has a SaleSummary, OnParametersSetAsync calls
 * LoadDetailsAsync. That method picks a SaleService call by SaleSummary.Source and stores the
 * result in _details. BuildRenderTree then draws the header, content and footer, reading _details
 * where it is present and falling back to SaleSummary fields otherwise. Each render helper opens
 * its own region, so its sequence numbers start at 0, and OpenScopedElement tags every HTML
 * element it opens with the CssScope attribute. The _isLoading and _isDownloadingPdf flags swap
 * parts of the markup for spinners, and CanDownloadPdf and CanPrintTicket decide which action
 * buttons appear in both the header and the footer.
 */
#pragma warning disable 1591

namespace Syrilix.ERP.Desk.Components.Pages.Reports.Components
{
    #line default
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Components;
#nullable restore
#line 1 "$rootnamespace$.Pages._Imports"
using System.Net.Http;

#line default
#line 2 "$rootnamespace$.Pages._Imports"
using System.Net.Http.Json;

#line default
#line 3 "$rootnamespace$.Pages._Imports"
using Microsoft.AspNetCore.Components.Forms;

#line default
#line 4 "$rootnamespace$.Pages._Imports"
using Microsoft.AspNetCore.Components.Rendering;

#line default
#line 5 "$rootnamespace$.Pages._Imports"
using Microsoft.AspNetCore.Components.Routing;

#line default
#line 6 "$rootnamespace$.Pages._Imports"
using Microsoft.AspNetCore.Components.Web;

#line default
#line 7 "$rootnamespace$.Pages._Imports"
using Microsoft.AspNetCore.Components.Web.Virtualization;

#line default
#line 8 "$rootnamespace$.Pages._Imports"

#line default
#line 9 "$rootnamespace$.Pages._Imports"
using Microsoft.JSInterop;

#line default
#line 10 "$rootnamespace$.Pages._Imports"
using MudBlazor;

#line default
#line 11 "$rootnamespace$.Pages._Imports"
using Syrilix.ERP.Desk;

#line default
#line 12 "$rootnamespace$.Pages._Imports"
using Syrilix.ERP.Desk.Components;

#line default
#line 13 "$rootnamespace$.Pages._Imports"
using Syrilix.ERP.Desk.Components.Layout;

#line default
#line 1 "C:\Work\SYRILIX.MASTER.2026\Syrilix.ERP.Desk.Maui\Components\Pages\Reports\Components\SaleDetailsDrawer.razor"
using Syrilix.ERP.Client.Services;

#line default
#line 2 "C:\Work\SYRILIX.MASTER.2026\Syrilix.ERP.Desk.Maui\Components\Pages\Reports\Components\SaleDetailsDrawer.razor"
using Syrilix.ERP.Models.Sale;

#line default
#line 3 "C:\Work\SYRILIX.MASTER.2026\Syrilix.ERP.Desk.Maui\Components\Pages\Reports\Components\SaleDetailsDrawer.razor"
using Syrilix.ERP.Models.Shared;

#line default
#line 4 "C:\Work\SYRILIX.MASTER.2026\Syrilix.ERP.Desk.Maui\Components\Pages\Reports\Components\SaleDetailsDrawer.razor"
using Syrilix.ERP.Desk.Components.Shared.Dialogs;
using Syrilix.Shared.Messages;

    #line default
    #line hidden
#nullable enable
    public partial class SaleDetailsDrawer : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Attribute name added, with no value, to every HTML element opened through
        /// OpenScopedElement, so style rules scoped by that attribute match them. MudBlazor
        /// components rendered here do not get the attribute.
        /// </summary>
        private const string CssScope = "b-ootionrdls";

        /// <summary>
        /// The icon constants hold inline SVG markup, passed as the Icon parameter of MudIcon and
        /// MudIconButton or as the StartIcon of MudButton.
        /// </summary>
        private const string ReceiptIcon = "<path d=\"M0,0h24v24H0V0z\" fill=\"none\"/><g><path d=\"M19.5,3.5L18,2l-1.5,1.5L15,2l-1.5,1.5L12,2l-1.5,1.5L9,2L7.5,3.5L6,2v14H3v3c0,1.66,1.34,3,3,3h12c1.66,0,3-1.34,3-3V2 L19.5,3.5z M19,19c0,0.55-0.45,1-1,1s-1-0.45-1-1v-3H8V5h11V19z\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"7\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"7\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"10\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"10\"/></g>";
        private const string PdfIcon = "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.060 0-1.92-0.86-1.92-1.92v0-15.36c0-1.060 0.86-1.92 1.92-1.92v0zM10.176 11.424c-0.019 0.038-0.278 1.69-2.016 4.502 0 0-3.36 1.747-2.563 3.053 0.643 1.037 2.227-0.038 3.59-2.573 0 0 1.747-0.614 4.070-0.787 0 0 3.706 1.661 4.214-0.106 0.499-1.786-2.938-1.382-3.552-1.2 0 0-1.92-1.296-2.4-3.082 0 0 1.094-3.792-0.586-3.744s-1.046 3.005-0.758 3.936zM10.954 12.423c0.029 0.010 0.451 1.162 1.814 2.362 0 0-2.237 0.442-3.254 0.864 0 0 0.96-1.661 1.44-3.226zM14.726 15.034c0.557-0.154 2.237 0.144 2.17 0.461-0.058 0.317-2.17-0.461-2.17-0.461zM7.939 16.8c-0.509 1.19-1.382 1.92-1.603 1.92s0.672-1.536 1.603-1.92zM10.954 10.147c0-0.067-0.346-2.112 0-2.064 0.518 0.077 0 1.997 0 2.064z\"/>";
        private const string PrintIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 8H5c-1.66 0-3 1.34-3 3v6h4v4h12v-4h4v-6c0-1.66-1.34-3-3-3zm-3 11H8v-5h8v5zm3-7c-.55 0-1-.45-1-1s.45-1 1-1 1 .45 1 1-.45 1-1 1zm-1-9H6v4h12V3z\"/>";
        private const string CloseIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18.3 5.71c-.39-.39-1.02-.39-1.41 0L12 10.59 7.11 5.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41L10.59 12 5.7 16.89c-.39.39-.39 1.02 0 1.41.39.39 1.02.39 1.41 0L12 13.41l4.89 4.89c.39.39 1.02.39 1.41 0 .39-.39.39-1.02 0-1.41L13.41 12l4.89-4.89c.38-.38.38-1.02 0-1.4z\"/>";
        private const string PersonIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";
        private const string PaymentIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z\"/>";
        private const string InventoryIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20 2H4c-1 0-2 .9-2 2v3.01c0 .72.43 1.34 1 1.69V20c0 1.1 1.1 2 2 2h14c.9 0 2-.9 2-2V8.7c.57-.35 1-.97 1-1.69V4c0-1.1-1-2-2-2zm-5 12H9v-2h6v2zm5-7H4V4l16-.02V7z\"/>";
        private const string CalculateIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M13.03,7.06L14.09,6l1.41,1.41 L16.91,6l1.06,1.06l-1.41,1.41l1.41,1.41l-1.06,1.06L15.5,9.54l-1.41,1.41l-1.06-1.06l1.41-1.41L13.03,7.06z M6.25,7.72h5v1.5h-5 V7.72z M11.5,16h-2v2H8v-2H6v-1.5h2v-2h1.5v2h2V16z M18,17.25h-5v-1.5h5V17.25z M18,14.75h-5v-1.5h5V14.75z\"/></g>";

        #pragma warning disable 1998
        /// <summary>
        /// Builds a temporary MudDrawer anchored at the end edge and bound to IsOpen. Any
        /// open-state change the drawer raises goes through OnDrawerOpenChangedAsync, which passes
        /// the new state to the parent.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudDrawer>(0);
            __builder.AddComponentParameter(1, "Open", IsOpen);
            __builder.AddComponentParameter(2, "OpenChanged", EventCallback.Factory.Create<bool>(this, OnDrawerOpenChangedAsync));
            __builder.AddComponentParameter(3, "Anchor", Anchor.End);
            __builder.AddComponentParameter(4, "Variant", DrawerVariant.Temporary);
            __builder.AddComponentParameter(5, "Width", "560px");
            __builder.AddComponentParameter(6, "Class", "sale-details-drawer shadow-lg");
            __builder.AddComponentParameter(7, "Elevation", 12);
            // Header, body and footer sit in regions 9, 10 and 11, so each helper numbers its own
            // frames from 0 without clashing with the others.
            __builder.AddAttribute(8, "ChildContent", (RenderFragment)(builder =>
            {
                RenderHeader(builder, 9);
                RenderContent(builder, 10);
                RenderFooter(builder, 11);
            }));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998

        /// <summary>
        /// Draws the document icon, the type label and the invoice caption, then the action icons.
        /// Sequence numbers step by 3 after each OpenScopedElement, because that helper uses
        /// sequence, sequence+1 and sequence+2.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", "drawer-header-glass d-flex align-center justify-space-between px-6 py-4");
            OpenScopedElement(builder, 3, "div", "d-flex align-center gap-3");
            RenderIcon(builder, 6, ReceiptIcon, GetDocumentTypeColor(), Size.Medium);
            OpenScopedElement(builder, 7, "div");
            RenderText(builder, 10, Typo.subtitle1, GetDocumentTypeLabel(), cssClass: "fw-bold lh-tight");
            // The generic caption appears when there is no summary or InvoiceInfo is null. An
            // empty InvoiceInfo is shown as is, because ?? only replaces null.
            RenderText(builder, 11, Typo.caption, SaleSummary?.InvoiceInfo ?? "Detalle de Comprobante", Color.Secondary);
            builder.CloseElement();
            builder.CloseElement();

            OpenScopedElement(builder, 12, "div", "d-flex align-center gap-1");
            // Uses the same checks as the footer buttons. The PDF icon is disabled while
            // _isDownloadingPdf is true, and the print icon passes null, so no Disabled parameter
            // is sent at all.
            if (CanDownloadPdf())
                RenderTooltipButton(builder, 15, "Descargar Factura PDF", PdfIcon, Color.Error, DownloadPdfAsync, _isDownloadingPdf);
            if (CanPrintTicket())
                RenderTooltipButton(builder, 16, "Imprimir / Vista Previa de Ticket", PrintIcon, Color.Primary, OpenTicketPreviewAsync, null);
            RenderIconButton(builder, 17, CloseIcon, Color.Default, CloseAsync, null);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows a spinner while _isLoading is true, otherwise the five sections when SaleSummary
        /// is set. With no summary the wrapper div stays empty. The sections read _details where it
        /// is loaded, so they still render from summary data after a failed load.
        /// </summary>
        private void RenderContent(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", "drawer-content px-6 py-4");
            // _isLoading is checked first, so the sections stay hidden during LoadDetailsAsync
            // even though SaleSummary is already set.
            if (_isLoading)
            {
                OpenScopedElement(builder, 3, "div", "d-flex flex-column align-center justify-center py-12 gap-3");
                builder.OpenComponent<MudProgressCircular>(6);
                builder.AddComponentParameter(7, "Color", Color.Primary);
                builder.AddComponentParameter(8, "Indeterminate", true);
                builder.AddComponentParameter(9, "Size", Size.Medium);
                builder.CloseComponent();
                RenderText(builder, 10, Typo.body2, "Cargando detalle del comprobante...", Color.Secondary);
                builder.CloseElement();
            }
            else if (SaleSummary is not null)
            {
                RenderSummarySection(builder, 11, SaleSummary);
                RenderClientSection(builder, 12, SaleSummary);
                RenderPaymentSection(builder, 13, SaleSummary);
                RenderItemsSection(builder, 14);
                RenderTotalsSection(builder, 15, SaleSummary);
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Summary card with the type chip, an optional fiscal-status chip and the total in the
        /// current culture's currency format, followed by the number, date and point-of-sale rows.
        /// </summary>
        private void RenderSummarySection(RenderTreeBuilder builder, int sequence, SaleSummaryDto summary)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", "section-card pa-4 mb-4");
            OpenScopedElement(builder, 3, "div", "d-flex justify-space-between align-center mb-2");
            OpenScopedElement(builder, 6, "div", "d-flex align-center gap-2");
            RenderChip(builder, 9, GetDocumentTypeLabel(), GetDocumentTypeColor(), Variant.Filled);
            if (!string.IsNullOrEmpty(summary.FiscalStatus))
                RenderChip(builder, 10, summary.FiscalStatus, GetFiscalStatusColor(summary.FiscalStatus), Variant.Outlined);
            builder.CloseElement();
            RenderText(builder, 11, Typo.h6, summary.Total.ToString("C"), Color.Primary, "fw-bold");
            builder.CloseElement();

            RenderDivider(builder, 12);

            // A null, empty or whitespace invoice number is shown as "-".
            RenderDataRow(builder, 13, "Número de Comprobante:", string.IsNullOrWhiteSpace(summary.InvoiceInfo) ? "-" : summary.InvoiceInfo);
            // Uses a day-first pattern with 24-hour time and seconds. The '/' and ':' characters
            // in the pattern become the current culture's separators.
            RenderDataRow(builder, 14, "Fecha y Hora:", summary.InvoiceDt.ToString("dd/MM/yyyy HH:mm:ss"));
            if (!string.IsNullOrWhiteSpace(summary.PosName))
                RenderDataRow(builder, 15, "Punto de Venta / Caja:", summary.PosName);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Client card. Document number, VAT condition and address rows appear only when _details
        /// carries non-blank values for them.
        /// </summary>
        private void RenderClientSection(RenderTreeBuilder builder, int sequence, SaleSummaryDto summary)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", "section-card pa-4 mb-4");
            RenderSectionTitle(builder, 3, PersonIcon, Color.Info, "Datos del Cliente y Fiscales");

            // The name from _details wins when it is non-blank. Otherwise summary.ClientName is
            // used, and only a null summary name falls through to "Consumidor Final", so a
            // whitespace-only summary name is shown as is.
            var clientName = !string.IsNullOrWhiteSpace(_details?.ClientName)
                ? _details.ClientName
                : summary.ClientName ?? "Consumidor Final";
            RenderDataRow(builder, 4, "Cliente / Razón Social:", clientName);

            if (!string.IsNullOrWhiteSpace(_details?.DocNumber))
                RenderDataRow(builder, 5, "CUIT / DNI:", _details.DocNumber);
            if (!string.IsNullOrWhiteSpace(_details?.ClientIvaName))
                RenderDataRow(builder, 6, "Condición frente al IVA:", _details.ClientIvaName);
            if (!string.IsNullOrWhiteSpace(_details?.ClientAddress))
                RenderDataRow(builder, 7, "Domicilio:", _details.ClientAddress);

            // The CAE block appears when either source has a code, and summary.CAE wins when both
            // are set. The expiration row needs both a non-empty summary.FiscalStatus and a
            // non-blank _details.ExpirationDate.
            if (!string.IsNullOrEmpty(summary.CAE) || !string.IsNullOrEmpty(_details?.CAE))
            {
                var cae = !string.IsNullOrEmpty(summary.CAE) ? summary.CAE : _details?.CAE;
                var caeExpiration = !string.IsNullOrEmpty(summary.FiscalStatus) ? _details?.ExpirationDate : null;
                RenderDataRow(builder, 8, "CAE Nº:", cae, "data-value fw-bold text-success", "data-row mt-2");
                if (!string.IsNullOrWhiteSpace(caeExpiration))
                    RenderDataRow(builder, 9, "Vencimiento CAE:", caeExpiration);
            }

            // A non-blank fiscal error is shown as a dense error alert below the fiscal rows.
            if (!string.IsNullOrWhiteSpace(summary.FiscalError))
            {
                builder.OpenComponent<MudAlert>(10);
                builder.AddComponentParameter(11, "Severity", Severity.Error);
                builder.AddComponentParameter(12, "Dense", true);
                builder.AddComponentParameter(13, "Class", "mt-2");
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(0, summary.FiscalError)));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Payment card. When _details lists payments, each one gets its own row. Otherwise a
        /// single payment is built from _details.PaymentInfo, falling back to the summary field by
        /// field.
        /// </summary>
        private void RenderPaymentSection(RenderTreeBuilder builder, int sequence, SaleSummaryDto summary)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", "section-card pa-4 mb-4");
            RenderSectionTitle(builder, 3, PaymentIcon, Color.Success, "Información de Pago");

            if (_details?.Payments != null && _details.Payments.Count > 0)
            {
                foreach (var payment in _details.Payments)
                {
                    // The provider is wrapped in parentheses, so type T with provider P gives the
                    // label "T (P):". Without a provider the label keeps a space before the colon.
                    var provider = !string.IsNullOrWhiteSpace(payment.PaymentProvider) ? "(" + payment.PaymentProvider + ")" : "";
                    // Every payment in the loop reuses sequences 4 and 5 inside this region, so
                    // rows are matched by position on re-render.
                    RenderDataRow(builder, 4, $"{payment.PaymentType} {provider}:", payment.Amount.ToString("C"));
                    // A transaction number of "0" is treated as absent, the same as a blank one.
                    if (!string.IsNullOrWhiteSpace(payment.TransactionNumber) && payment.TransactionNumber != "0")
                        RenderDataRow(builder, 5, "Nro. Transacción:", payment.TransactionNumber);
                }
            }
            else
            {
                // ?? falls back to the summary only on null. An empty PaymentType from PaymentInfo
                // is therefore kept, and the check below then shows it as "Efectivo".
                var paymentType = _details?.PaymentInfo?.PaymentType ?? summary.PaymentType;
                var paymentProvider = _details?.PaymentInfo?.PaymentProvider ?? summary.PaymentProvider;
                var transactionNumber = _details?.PaymentInfo?.TransactionNumber ?? summary.TransactionNumber;

                RenderDataRow(builder, 6, "Medio de Pago:", string.IsNullOrWhiteSpace(paymentType) ? "Efectivo" : paymentType);
                if (!string.IsNullOrWhiteSpace(paymentProvider))
                    RenderDataRow(builder, 7, "Proveedor / Entidad:", paymentProvider);
                if (!string.IsNullOrWhiteSpace(transactionNumber) && transactionNumber != "0")
                    RenderDataRow(builder, 8, "Nro. de Operación:", transactionNumber);
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Items card with a count chip. The count reads 0 when details or the product list are
        /// missing, as happens during loading or after a failed load.
        /// </summary>
        private void RenderItemsSection(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", "section-card pa-4 mb-4");
            OpenScopedElement(builder, 3, "div", "section-title justify-space-between");
            OpenScopedElement(builder, 6, "div", "d-flex align-center gap-2");
            RenderIcon(builder, 9, InventoryIcon, Color.Primary, Size.Small);
            OpenScopedElement(builder, 10, "span");
            builder.AddContent(13, "Artículos Facturados");
            builder.CloseElement();
            builder.CloseElement();
            RenderChip(builder, 14, $"{_details?.SaleProducts?.Count ?? 0} ítems", null, Variant.Text);
            builder.CloseElement();

            // Rows are drawn only for a non-empty list; otherwise a caption says there are no
            // items.
            if (_details?.SaleProducts != null && _details.SaleProducts.Count > 0)
            {
                OpenScopedElement(builder, 15, "div", "items-grid-container");
                foreach (var product in _details.SaleProducts)
                {
                    RenderProductRow(builder, 18, product);
                }
                builder.CloseElement();
            }
            else
            {
                RenderText(builder, 19, Typo.caption, "No hay artículos detallados en este comprobante.", Color.Secondary);
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Static because it reads only the product. Draws the description, the code with an
        /// optional barcode and the line total, then quantity, unit and unit price, plus a discount
        /// chip when any discount applies.
        /// </summary>
        private static void RenderProductRow(RenderTreeBuilder builder, int sequence, ProductModel product)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", "item-row");
            OpenScopedElement(builder, 3, "div", "d-flex justify-space-between align-start mb-1");
            OpenScopedElement(builder, 6, "div");
            RenderText(builder, 9, Typo.body2, product.Description, cssClass: "fw-semibold");
            // The barcode is joined with "| ", so code C and barcode B give "Cód: C | B". Without
            // a barcode the text ends with a space.
            var barcode = !string.IsNullOrWhiteSpace(product.Barcode) ? "| " + product.Barcode : "";
            RenderText(builder, 10, Typo.caption, $"Cód: {product.ProductCode} {barcode}", Color.Secondary);
            builder.CloseElement();
            RenderText(builder, 11, Typo.body2, product.TotalLine.ToString("C"), cssClass: "fw-bold text-end");
            builder.CloseElement();

            OpenScopedElement(builder, 12, "div", "d-flex justify-space-between align-center");
            // G29 prints the quantity without padded decimals, so a quantity of 2.50 in kg at
            // price 100 reads "2.5 kg x" followed by 100 in the culture's currency format.
            RenderText(builder, 15, Typo.caption, $"{product.Quantity:G29} {product.UnitAbbreviation} x {product.Price:C}", Color.Secondary);
            // A positive promotional amount takes precedence and is shown in currency format. With
            // PromoDiscountAmount 0 and DiscountPercent 12.5 the chip reads "Desc: 12.5%", and
            // because "0.##" drops zero decimals, 10 shows as "10%".
            if (product.DiscountPercent > 0 || product.PromoDiscountAmount > 0)
            {
                var discount = product.PromoDiscountAmount > 0
                    ? product.PromoDiscountAmount.ToString("C")
                    : $"{product.DiscountPercent:0.##}%";
                RenderChip(builder, 16, "Desc: " + discount, Color.Success, Variant.Text, "pa-0");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Totals card. With details loaded, type A invoices show net and VAT lines and other types
        /// show a subtotal, followed by discount, surcharge and the billed total. Without details
        /// only summary.Total is shown.
        /// </summary>
        private void RenderTotalsSection(RenderTreeBuilder builder, int sequence, SaleSummaryDto summary)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", "section-card pa-4 mb-4");
            RenderSectionTitle(builder, 3, CalculateIcon, Color.Warning, "Totales e Impuestos");

            if (_details is not null)
            {
                // Only the exact string "A" selects the VAT breakdown, and each VAT row appears
                // only when its amount is positive.
                if (_details.InvoiceType == "A")
                {
                    RenderDataRow(builder, 4, "Neto Gravado:", _details.NetAmount.ToString("C"));
                    if (_details.Total21 > 0)
                        RenderDataRow(builder, 5, "IVA 21%:", _details.Total21.ToString("C"));
                    if (_details.Total105 > 0)
                        RenderDataRow(builder, 6, "IVA 10.5%:", _details.Total105.ToString("C"));
                }
                else
                {
                    // The subtotal is rebuilt from the total. For example, Total 1000, Discount
                    // 100 and Surcharge 50 give 1000 + 100 - 50 = 1050.
                    RenderDataRow(builder, 7, "Subtotal:", (_details.Total + _details.Discount - _details.Surcharge).ToString("C"));
                }

                // A positive discount in _details is preferred, otherwise the summary's value is
                // used. It is shown with a leading minus.
                if (_details.Discount > 0 || summary.Discount > 0)
                {
                    var discount = _details.Discount > 0 ? _details.Discount : summary.Discount;
                    RenderDataRow(builder, 8, "Descuento:", "-" + discount.ToString("C"), "data-value text-success");
                }

                // Works the same way as the discount: a positive _details value wins, otherwise
                // the summary's. It is shown with a leading plus.
                if (_details.Surcharge > 0 || summary.Surcharge > 0)
                {
                    var surcharge = _details.Surcharge > 0 ? _details.Surcharge : summary.Surcharge;
                    RenderDataRow(builder, 9, "Recargo:", "+" + surcharge.ToString("C"), "data-value text-warning");
                }

                RenderDivider(builder, 10);
                RenderTotalLine(builder, 11, "d-flex justify-space-between align-center pt-1", "Total Facturado:", _details.Total.ToString("C"));
            }
            else
            {
                RenderTotalLine(builder, 12, "d-flex justify-space-between align-center", "Total:", summary.Total.ToString("C"));
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Footer with the close button on the left and the PDF and print buttons on the right,
        /// shown under the same CanDownloadPdf and CanPrintTicket checks as the header icons.
        /// </summary>
        private void RenderFooter(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", "drawer-footer d-flex align-center justify-space-between px-6 py-3");

            builder.OpenComponent<MudButton>(3);
            builder.AddComponentParameter(4, "Variant", Variant.Text);
            builder.AddComponentParameter(5, "Color", Color.Default);
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cerrar")));
            builder.CloseComponent();

            OpenScopedElement(builder, 8, "div", "d-flex align-center gap-2");
            if (CanDownloadPdf())
            {
                builder.OpenComponent<MudButton>(11);
                builder.AddComponentParameter(12, "Variant", Variant.Filled);
                builder.AddComponentParameter(13, "Color", Color.Error);
                builder.AddComponentParameter(14, "StartIcon", PdfIcon);
                builder.AddComponentParameter(15, "Disabled", _isDownloadingPdf);
                builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadPdfAsync));
                // The method group used as a RenderFragment runs again on each render, so the
                // label follows _isDownloadingPdf. Disabled, bound to the same flag, blocks a
                // second click while the download runs.
                builder.AddAttribute(17, "ChildContent", (RenderFragment)RenderDownloadButtonContent);
                builder.CloseComponent();
            }
            if (CanPrintTicket())
            {
                builder.OpenComponent<MudButton>(18);
                builder.AddComponentParameter(19, "Variant", Variant.Filled);
                builder.AddComponentParameter(20, "Color", Color.Primary);
                builder.AddComponentParameter(21, "StartIcon", PrintIcon);
                builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenTicketPreviewAsync));
                builder.AddAttribute(23, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Imprimir Ticket")));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows a spinner with "Generando..." while downloading, otherwise the plain label. The
        /// two branches use separate sequence ranges, 0 to 7 and 8 to 11.
        /// </summary>
        private void RenderDownloadButtonContent(RenderTreeBuilder content)
        {
            if (_isDownloadingPdf)
            {
                content.OpenComponent<MudProgressCircular>(0);
                content.AddComponentParameter(1, "Size", Size.Small);
                content.AddComponentParameter(2, "Indeterminate", true);
                content.AddComponentParameter(3, "Class", "me-2");
                content.CloseComponent();
                OpenScopedElement(content, 4, "span");
                content.AddContent(7, "Generando...");
                content.CloseElement();
            }
            else
            {
                OpenScopedElement(content, 8, "span");
                content.AddContent(11, "Descargar PDF");
                content.CloseElement();
            }
        }

        /// <summary>
        /// Wraps RenderIconButton in a MudTooltip. The inner button numbers from 0 inside the
        /// tooltip's child content.
        /// </summary>
        private void RenderTooltipButton(RenderTreeBuilder builder, int sequence, string tooltip, string icon, Color color, Func<Task> onClick, bool? disabled)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTooltip>(0);
            builder.AddComponentParameter(1, "Text", tooltip);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => RenderIconButton(content, 0, icon, color, onClick, disabled)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Disabled is sent only when a value is given, so null leaves MudBlazor's default.
        /// Creating the EventCallback with this as the receiver makes this component re-render
        /// after the handler finishes.
        /// </summary>
        private void RenderIconButton(RenderTreeBuilder builder, int sequence, string icon, Color color, Func<Task> onClick, bool? disabled)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudIconButton>(0);
            builder.AddComponentParameter(1, "Icon", icon);
            builder.AddComponentParameter(2, "Color", color);
            builder.AddComponentParameter(3, "Size", Size.Small);
            if (disabled.HasValue)
                builder.AddComponentParameter(4, "Disabled", disabled.Value);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Bold label on the left and the amount in primary color on the right, used for both the
        /// detailed and the summary-only total.
        /// </summary>
        private static void RenderTotalLine(RenderTreeBuilder builder, int sequence, string cssClass, string label, string amount)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", cssClass);
            RenderText(builder, 3, Typo.subtitle1, label, cssClass: "fw-bold");
            RenderText(builder, 4, Typo.h6, amount, Color.Primary, "fw-bold");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Section heading made of a small colored icon followed by the title text.
        /// </summary>
        private static void RenderSectionTitle(RenderTreeBuilder builder, int sequence, string icon, Color color, string title)
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", "section-title");
            RenderIcon(builder, 3, icon, color, Size.Small);
            OpenScopedElement(builder, 4, "span");
            builder.AddContent(7, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a label and value pair. A null value leaves the value span empty. Callers
        /// override valueClass and rowClass for the CAE, discount and surcharge rows.
        /// </summary>
        private static void RenderDataRow(RenderTreeBuilder builder, int sequence, string label, string? value, string valueClass = "data-value", string rowClass = "data-row")
        {
            builder.OpenRegion(sequence);
            OpenScopedElement(builder, 0, "div", rowClass);
            OpenScopedElement(builder, 3, "span", "data-label");
            builder.AddContent(6, label);
            builder.CloseElement();
            OpenScopedElement(builder, 7, "span", valueClass);
            builder.AddContent(10, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Color and Class are sent only when given, so a null color or class keeps the chip's
        /// defaults.
        /// </summary>
        private static void RenderChip(RenderTreeBuilder builder, int sequence, string? text, Color? color, Variant variant, string? cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudChip<string>>(0);
            builder.AddComponentParameter(1, "Size", Size.Small);
            if (color.HasValue)
                builder.AddComponentParameter(2, "Color", color.Value);
            builder.AddComponentParameter(3, "Variant", variant);
            if (cssClass is not null)
                builder.AddComponentParameter(4, "Class", cssClass);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// MudText with Class and Color added only when supplied.
        /// </summary>
        private static void RenderText(RenderTreeBuilder builder, int sequence, Typo typo, string? text, Color? color = null, string? cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", typo);
            if (cssClass is not null)
                builder.AddComponentParameter(2, "Class", cssClass);
            if (color.HasValue)
                builder.AddComponentParameter(3, "Color", color.Value);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private static void RenderIcon(RenderTreeBuilder builder, int sequence, string icon, Color color, Size size)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudIcon>(0);
            builder.AddComponentParameter(1, "Icon", icon);
            builder.AddComponentParameter(2, "Color", color);
            builder.AddComponentParameter(3, "Size", size);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Opens no region, so it takes sequence and sequence+1 straight from the caller's
        /// numbering.
        /// </summary>
        private static void RenderDivider(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenComponent<MudDivider>(sequence);
            builder.AddComponentParameter(sequence + 1, "Class", "my-2");
            builder.CloseComponent();
        }

        /// <summary>
        /// Leaves the element open, so the caller must call CloseElement. It always reserves three
        /// numbers, even without a class: sequence 3 gives element 3, class 4 and scope attribute
        /// 5, and the next call uses 6.
        /// </summary>
        private static void OpenScopedElement(RenderTreeBuilder builder, int sequence, string elementName, string? cssClass = null)
        {
            builder.OpenElement(sequence, elementName);
            if (cssClass is not null)
                builder.AddAttribute(sequence + 1, "class", cssClass);
            builder.AddAttribute(sequence + 2, CssScope);
        }
#nullable restore
#line 1 "C:\Work\SYRILIX.MASTER.2026\Syrilix.ERP.Desk.Maui\Components\Pages\Reports\Components\SaleDetailsDrawer.razor"
     
	/// <summary>
	/// Set by dependency injection before any lifecycle method runs. The null! only silences
	/// nullable warnings.
	/// </summary>
	[Inject] private ISaleService SaleService { get; set; } = null!;
	[Inject] private IReportService ReportService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;
	[Inject] private IDialogService DialogService { get; set; } = null!;
	[Inject] private IJSRuntime JS { get; set; } = null!;

	/// <summary>
	/// Sale row chosen by the parent. Its Source picks which document is loaded and which actions
	/// are offered.
	/// </summary>
	[Parameter] public SaleSummaryDto? SaleSummary { get; set; }
	/// <summary>
	/// Open state bound two ways through IsOpen and IsOpenChanged.
	/// </summary>
	[Parameter] public bool IsOpen { get; set; }
	[Parameter] public EventCallback<bool> IsOpenChanged { get; set; }

	/// <summary>
	/// Loaded document. It is null before and during loading, after a failed load, and for Source
	/// values other than 2, 3 and 4.
	/// </summary>
	private GetInvoiceResponse? _details;
	private bool _isLoading;
	private bool _isDownloadingPdf;
	/// <summary>
	/// InvoiceId of the last load that was started. It stops the same document from being fetched
	/// again on every parent re-render.
	/// </summary>
	private Guid? _lastLoadedId;

	/// <summary>
	/// Loads only when the drawer is open with a summary and either the InvoiceId changed or
	/// _details is null. A re-render with the same summary and loaded details makes no call, while
	/// a failed load leaves _details null, so the next parameter set retries. Closing clears
	/// _lastLoadedId, so reopening the same sale reloads it.
	/// </summary>
	protected override async Task OnParametersSetAsync()
	{
		if (IsOpen && SaleSummary is not null)
		{
			if (_lastLoadedId != SaleSummary.InvoiceId || _details is null)
			{
				await LoadDetailsAsync();
			}
		}
		else if (!IsOpen)
		{
			_lastLoadedId = null;
		}
	}

	/// <summary>
	/// Fetches the detail for SaleSummary into _details, using the service call that matches the
	/// Source value.
	/// </summary>
	private async Task LoadDetailsAsync()
	{
		if (SaleSummary is null)
			return;

		// Records the id and clears the old details before the await, then calls StateHasChanged
		// so the spinner shows instead of the previous document.
		_isLoading = true;
		_lastLoadedId = SaleSummary.InvoiceId;
		_details = null;
		StateHasChanged();

		try
		{
			// Source 2 loads the invoice by InvoiceId. Sources 3 and 4 load the linked invoice by
			// SaleId when it is set and not Guid.Empty, otherwise the ticket or budget by
			// InvoiceId. Only the response's Data is kept.
			if (SaleSummary.Source == 2) // Fiscal Document
			{
				var response = await SaleService.GetInvoiceAsync(SaleSummary.InvoiceId);
				_details = response.Data;
			}
			else if (SaleSummary.Source == 3) // Ticket
			{
				// If it has a related fiscal invoice, load that instead
				if (SaleSummary.SaleId.HasValue && SaleSummary.SaleId.Value != Guid.Empty)
				{
					var invResponse = await SaleService.GetInvoiceAsync(SaleSummary.SaleId.Value);
					_details = invResponse.Data;
				}
				else
				{
					var ticketResponse = await SaleService.GetTicketAsync(SaleSummary.InvoiceId);
					_details = ticketResponse.Data;
				}
			}
			else if (SaleSummary.Source == 4) // Budget
			{
				if (SaleSummary.SaleId.HasValue && SaleSummary.SaleId.Value != Guid.Empty)
				{
					var invResponse = await SaleService.GetInvoiceAsync(SaleSummary.SaleId.Value);
					_details = invResponse.Data;
				}
				else
				{
					var bdgResponse = await SaleService.GetBudgetAsync(SaleSummary.InvoiceId);
					_details = bdgResponse.Data;
				}
			}
		}
		catch (Exception ex)
		{
			// On any exception _details stays null, so the sections fall back to summary data.
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar el detalle", ex.Message);
		}
		finally
		{
			// Runs on both success and failure, clearing the spinner and re-rendering.
			_isLoading = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Handles the drawer's own open-state change: updates the local value, then notifies the
	/// parent.
	/// </summary>
	private async Task OnDrawerOpenChangedAsync(bool open)
	{
		IsOpen = open;
		await IsOpenChanged.InvokeAsync(open);
	}
	
	/// <summary>
	/// Shared by the header close icon and the footer button; tells the parent the drawer is now
	/// closed.
	/// </summary>
	private async Task CloseAsync()
	{
		IsOpen = false;
		await IsOpenChanged.InvokeAsync(false);
	}

	private async Task DownloadPdfAsync()
	{
		if (SaleSummary is null)
			return;

		// Sets the busy flag and re-renders before the service call, so the buttons are disabled
		// and show a spinner straight away.
		_isDownloadingPdf = true;
		StateHasChanged();

		try
		{
			Snackbar.Add("Generando PDF del comprobante...", Severity.Info);

			Stream? pdfStream = null;
			string fileName = "Comprobante.pdf";

			// Follows the same routing as LoadDetailsAsync but uses ReportService, preferring the
			// linked invoice for budgets and tickets. A ticket without a SaleId gets no stream and
			// ends at the error message; the file name is built from the document's GUID.
			if (SaleSummary.Source == 2) // Fiscal Document
			{
				pdfStream = await ReportService.GenerateInvoicePdfAsync(SaleSummary.InvoiceId);
				fileName = $"Factura_{SaleSummary.InvoiceId}.pdf";
			}
			else if (SaleSummary.Source == 4) // Budget
			{
				if (SaleSummary.SaleId.HasValue && SaleSummary.SaleId.Value != Guid.Empty)
				{
					pdfStream = await ReportService.GenerateInvoicePdfAsync(SaleSummary.SaleId.Value);
					fileName = $"Factura_{SaleSummary.SaleId.Value}.pdf";
				}
				else
				{
					pdfStream = await ReportService.GenerateBudgetPdfAsync(SaleSummary.InvoiceId);
					fileName = $"Presupuesto_{SaleSummary.InvoiceId}.pdf";
				}
			}
			else if (SaleSummary.Source == 3) // Ticket
			{
				if (SaleSummary.SaleId.HasValue && SaleSummary.SaleId.Value != Guid.Empty)
				{
					pdfStream = await ReportService.GenerateInvoicePdfAsync(SaleSummary.SaleId.Value);
					fileName = $"Factura_{SaleSummary.SaleId.Value}.pdf";
				}
			}

			if (pdfStream is not null)
			{
				// Wraps the stream so JavaScript can read it, and calls the downloadFileFromStream
				// function with the file name. The reference is disposed when the block ends,
				// after the call returns.
				using var streamRef = new DotNetStreamReference(pdfStream);
				await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
				Snackbar.Add("PDF descargado correctamente", Severity.Success);
			}
			else
			{
				Snackbar.Add("No se pudo generar el documento PDF. Verifique que el comprobante esté autorizado.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			// Any failure, including in the JavaScript call, is reported through Snackbar, and the
			// finally block still clears the busy flag.
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			_isDownloadingPdf = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Opens TicketPreviewDialog with InvoiceId as TicketId. The returned dialog reference is
	/// discarded, so nothing here runs after the dialog closes.
	/// </summary>
	private async Task OpenTicketPreviewAsync()
	{
		if (SaleSummary is null)
			return;

		var parameters = new DialogParameters
		{
			{ nameof(TicketPreviewDialog.TicketId), SaleSummary.InvoiceId }
		};

		var options = new DialogOptions
		{
			CloseButton = false,
			MaxWidth = MaxWidth.Large,
			FullWidth = true
		};

		await DialogService.ShowAsync<TicketPreviewDialog>("Vista Previa de Ticket", parameters, options);
	}

	/// <summary>
	/// Sources 2 and 4 always allow a PDF, Source 3 only with a non-empty SaleId, and any other
	/// Source or a missing summary never does.
	/// </summary>
	private bool CanDownloadPdf()
	{
		if (SaleSummary is null)
			return false;

		if (SaleSummary.Source == 2 || SaleSummary.Source == 4)
			return true;

		if (SaleSummary.Source == 3 && SaleSummary.SaleId.HasValue && SaleSummary.SaleId.Value != Guid.Empty)
			return true;

		return false;
	}

	/// <summary>
	/// True for every Source 3 document, whether or not it has a linked invoice.
	/// </summary>
	private bool CanPrintTicket()
	{
		if (SaleSummary is null)
			return false;

		return SaleSummary.Source == 3; // Only for simple tickets
	}

	/// <summary>
	/// Source 2 adds InvoiceType once details are loaded, so "B" gives "Factura B", and before
	/// loading the label is "Factura". Unknown sources read "Comprobante", and no summary reads
	/// "Venta".
	/// </summary>
	private string GetDocumentTypeLabel()
	{
		if (SaleSummary is null)
			return "Venta";

		return SaleSummary.Source switch
		{
			2 => string.IsNullOrWhiteSpace(_details?.InvoiceType) ? "Factura" : $"Factura {_details.InvoiceType}",
			3 => "Ticket",
			4 => "Presupuesto",
			_ => "Comprobante"
		};
	}

	/// <summary>
	/// Each known Source gets a fixed chip and icon color, and unknown values or a missing summary
	/// get Default.
	/// </summary>
	private Color GetDocumentTypeColor()
	{
		if (SaleSummary is null)
			return Color.Default;

		return SaleSummary.Source switch
		{
			2 => Color.Info,
			3 => Color.Primary,
			4 => Color.Warning,
			_ => Color.Default
		};
	}

	/// <summary>
	/// Matches the Spanish or English status word exactly and case-sensitively, so "autorizado" in
	/// lower case falls to Default.
	/// </summary>
	private Color GetFiscalStatusColor(string status)
	{
		return status switch
		{
			"Autorizado" or "Authorized" => Color.Success,
			"Pendiente" or "Pending" => Color.Warning,
			"Rechazado" or "Rejected" => Color.Error,
			_ => Color.Default
		};
	}

#line default
#line hidden
#nullable enable
    }
}
#pragma warning restore 1591
