using System;
using System.Collections.Generic;

namespace Syrilix.Shared.AFIP.DTOs
{
    /// <summary>
    /// Request DTO for authorizing a single invoice with AFIP.
    /// Maps to AFIP FECAESolicitar operation.
    /// </summary>
    public class AuthorizeInvoiceRequest
    {
        /// <summary>
        /// POS point of sale number (1-9998)
        /// </summary>
        public int PointOfSale { get; set; }

        /// <summary>
        /// Invoice number (must be sequential)
        /// </summary>
        public long InvoiceNumber { get; set; }

        /// <summary>
        /// Type of invoice (FacturaA=1, FacturaB=6, NotaCredito=3, etc.)
        /// </summary>
        public InvoiceTypeCode InvoiceType { get; set; }

        /// <summary>
        /// Date of invoice
        /// </summary>
        public DateTime InvoiceDate { get; set; }

        /// <summary>
        /// Date of service (for services only)
        /// </summary>
        public DateTime? ServiceDateFrom { get; set; }

        /// <summary>
        /// Date of service end (for services only)
        /// </summary>
        public DateTime? ServiceDateTo { get; set; }

        /// <summary>
        /// Payment due date (for services)
        /// </summary>
        public DateTime? PaymentDueDate { get; set; }

        /// <summary>
        /// Document type of the client (DNI, CUIT, etc.)
        /// </summary>
        public DocTypeCode ClientDocType { get; set; }

        /// <summary>
        /// Client document number
        /// </summary>
        public string ClientDocNumber { get; set; } = string.Empty;

        /// <summary>
        /// Client name (full name for individuals, company name for businesses)
        /// </summary>
        public string ClientName { get; set; } = string.Empty;

        /// <summary>
        /// List of items in the invoice
        /// </summary>
        public List<InvoiceItem> Items { get; set; } = new List<InvoiceItem>();

        /// <summary>
        /// Total amount (including taxes)
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Amount of net (subtotal without taxes)
        /// </summary>
        public decimal NetAmount { get; set; }

        /// <summary>
        /// Amount of taxes
        /// </summary>
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// Amount exempt from IVA
        /// </summary>
        public decimal ExemptAmount { get; set; }

        /// <summary>
        /// Tax condition of the seller (01 = Responsable Inscripto, 05 = Exento, 06 = Monotributista)
        /// </summary>
        public int IvaCondition { get; set; }

        /// <summary>
        /// Original invoice type being cancelled (for credit notes)
        /// </summary>
        public InvoiceTypeCode RelatedInvoiceType { get; set; }

        /// <summary>
        /// Original invoice number being cancelled (for credit notes)
        /// </summary>
        public string RelatedInvoiceNumber { get; set; } = string.Empty;

        /// <summary>
        /// Original invoice point of sale being cancelled (for credit notes)
        /// </summary>
        public int? RelatedInvoicePointOfSale { get; set; }

        /// <summary>
        /// CUIT of the company the request is issued for. It defaults to an empty string rather
        /// than null, so "not set" has to be detected by checking for empty.
        /// </summary>
        public string CompanyCuit { get; set; } = string.Empty;
    }

    /// <summary>
    /// Single invoice item
    /// </summary>
    public class InvoiceItem
    {
        /// <summary>
        /// Quantity of the item
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Description of the product or service
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Code of the product type
        /// 1 = Servicios, 2 = Productos, 3 = Servicio Público
        /// 4 = Impuestos y Retenciones, 5 = Deducciones
        /// </summary>
        public string ProductTypeCode { get; set; } = string.Empty;

        /// <summary>
        /// Unit price (excluding taxes)
        /// </summary>
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// Total amount (excluding taxes)
        /// </summary>
        public decimal TotalPrice { get; set; }

        /// <summary>
        /// IVA rate (0, 2.5, 5, 10, 21, 27)
        /// </summary>
        public decimal IvaRate { get; set; }

        /// <summary>
        /// Whether the item is exempt from IVA
        /// </summary>
        public bool IsExempt { get; set; } = false;

        /// <summary>
        /// Net amount (subtotal without taxes)
        /// </summary>
        public decimal NetAmount { get; set; }

        /// <summary>
        /// Amount of taxes
        /// </summary>
        public decimal TaxAmount { get; set; }
    }
}
