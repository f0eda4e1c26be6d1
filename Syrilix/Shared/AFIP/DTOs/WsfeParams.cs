using System;
using System.Collections.Generic;

namespace Syrilix.Shared.AFIP.DTOs
{
    /// <summary>
    /// Response DTO for getting allowed point of sales in WSFE
    /// </summary>
    public class GetPointsOfSaleResponse
    {
        /// <summary>
        /// List of allowed point of sales
        /// </summary>
        public List<PointOfSaleInfo> PointsOfSale { get; set; } = new();
    }

    /// <summary>
    /// Response DTO for getting allowed currencies in WSFE
    /// </summary>
    public class GetCurrenciesResponse
    {
        /// <summary>
        /// List of allowed currencies
        /// </summary>
        public List<CurrencyInfo> Currencies { get; set; } = new();
    }

    /// <summary>
    /// Response DTO for getting allowed IVA rates in WSFE
    /// </summary>
    public class GetIvaRatesResponse
    {
        /// <summary>
        /// List of allowed IVA rates
        /// </summary>
        public List<IvaRateInfo> IvaRates { get; set; } = new();
    }

    /// <summary>
    /// Response DTO for getting allowed invoice types in WSFE
    /// </summary>
    public class GetInvoiceTypesResponse
    {
        /// <summary>
        /// List of allowed invoice types
        /// </summary>
        public List<InvoiceTypeInfo> InvoiceTypes { get; set; } = new();
    }

    /// <summary>
    /// Response DTO for getting allowed document types in WSFE
    /// </summary>
    public class GetDocumentTypesResponse
    {
        /// <summary>
        /// List of allowed document types
        /// </summary>
        public List<DocumentTypeInfo> DocumentTypes { get; set; } = new();
    }

    /// <summary>
    /// Response DTO for getting condicion IVA receptor items
    /// </summary>
    public class GetCondicionIvaReceptorsResponse
    {
        /// <summary>
        /// Returned condicion IVA receptor list
        /// </summary>
        public List<CondicionIvaReceptorItem> CondicionIvaReceptors { get; set; } = new();
    }

    /// <summary>
    /// Single condicion IVA receptor item
    /// </summary>
    public class CondicionIvaReceptorItem
    {
        /// <summary>
        /// Identifier of the receptor condition, as returned in the list.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Desc and CmpClase are nullable, unlike the empty-string defaults used by the other DTOs,
        /// so readers must null-check them before use.
        /// </summary>
        public string? Desc { get; set; }
        public string? CmpClase { get; set; }
        /// <summary>
        /// Defaults to false when the source does not set it.
        /// </summary>
        public bool Active { get; set; }
    }
}
