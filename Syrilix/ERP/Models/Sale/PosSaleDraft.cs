/*
 * Holds a point-of-sale draft: the client, the products on the ticket with their price and IVA
 * data, and the running totals. A new client defaults to an anonymous final consumer with invoice
 * type B and document type 99. PosTotals stores amounts such as the final total and the cash paid.
 * It works out the promotion discount and the change due from those values each time they are
 * read, so they are never stored.
 */
using Syrilix.ERP.Models.Pricing;

namespace Syrilix.ERP.Models.Sale;

public class PosClient
{
    public Guid? Id { get; set; }
    /// <summary>
    /// Nullable, but starts at 0 instead of null.
    /// </summary>
    public int? Code { get; set; } = 0;
    public string Name { get; set; } = "Consumidor Final";
    public string? CustomerSubDepartment { get; set; }
    public string Cuit { get; set; } = "";
    public string InvoiceType { get; set; } = "B";
    public bool IsAnonymous { get; set; } = true;
    public string DocType { get; set; } = "99";

    /// <summary>
    /// Adds the trimmed sub-department only when it has text. For example, Name "Acme" with "
    /// Norte " gives "Acme - Norte", while a blank or whitespace sub-department gives just "Acme".
    /// </summary>
    public string FormattedLegalName =>
        !string.IsNullOrWhiteSpace(CustomerSubDepartment)
            ? $"{Name} - {CustomerSubDepartment.Trim()}"
            : Name;
}

public class PosProduct
{
    public Guid ProductId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Barcode { get; set; } = string.Empty;
    public decimal Price { get; set; }
    public decimal OriginalPrice { get; set; }
    public decimal IvaRate { get; set; }
    public string UnitName { get; set; } = string.Empty;
    public decimal? Stock { get; set; }
    public bool RequiresBatch { get; set; }
    public bool RequiresSerial { get; set; }
    public bool IsPromotion { get; set; }
    public bool AllowEditPrice { get; set; }
    public string PriceSource { get; set; } = string.Empty;
}

public class PosTotals
{
    public decimal SubTotalRaw { get; set; }
    public decimal GlobalDiscountPercent { get; set; }
    public decimal GlobalSurchargePercent { get; set; }
    public decimal GeneralDiscountAmount { get; set; }
    public decimal TotalFinal { get; set; }

    /// <summary>
    /// Summed from PromotionsSummary on every read, so it always matches that list. An empty list
    /// gives 0.
    /// </summary>
    public decimal TotalPromotionDiscount => PromotionsSummary.Sum(x => x.TotalDiscount);

    public decimal PaymentCash { get; set; }
    /// <summary>
    /// Change is never negative. Paying 1000 on a total of 850 gives 150, while paying 800 gives 0
    /// instead of -50.
    /// </summary>
    public decimal ChangeDue => PaymentCash > TotalFinal ? PaymentCash - TotalFinal : 0;

    public Dictionary<decimal, decimal> IvaBreakdown { get; set; } = new();
    public List<PromotionSummaryGroup> PromotionsSummary { get; set; } = new();
}
