/*
 * Request and response shapes for market analytics: sales trends, purchase trends and top sold or
 * purchased products. Each request carries an optional date window, a timezone offset in minutes,
 * an optional company and a top-count or trend period. Each response reports the start and end
 * dates as non-nullable values next to its data list. Every collection and nested object is
 * initialized, so a new response serializes with empty lists rather than nulls.
 */
using System;
using System.Collections.Generic;
using Syrilix.ERP.Models.Query;

namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// This has the same shape as the sales trends response but no heatmap.
/// </summary>
public class PurchaseTrendsResponse
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public TrendPeriod Period { get; set; }
    public List<PurchaseTrendData> Trends { get; set; } = new();
    public PurchaseTrendsSummary Summary { get; set; } = new();
}

// ==========================================================================
// Sales Trends DTOs
// ==========================================================================

public class SalesTrendsRequest
{
    /// <summary>
    /// Nullable dates let a caller leave out either end of the window, while the response's dates
    /// can't be null.
    /// </summary>
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    /// <summary>
    /// When it is left out, this offset is 0.
    /// </summary>
    public int TimezoneOffsetMinutes { get; set; }
    /// <summary>
    /// When no period is given, it defaults to daily buckets.
    /// </summary>
    public TrendPeriod Period { get; set; } = TrendPeriod.Daily;
    public int? DocType { get; set; }
    public Guid? CompanyId { get; set; }
}

public class SalesTrendData
{
    /// <summary>
    /// Period and PeriodLabel are separate strings and both default to empty rather than null.
    /// </summary>
    public string Period { get; set; } = "";
    public decimal TotalSales { get; set; }
    public int TotalDocuments { get; set; }
    /// <summary>
    /// This is a stored value; this class doesn't derive it from TotalSales and TotalDocuments.
    /// </summary>
    public decimal AverageTicket { get; set; }
    public decimal NetAmount { get; set; }
    public decimal TaxAmount { get; set; }
    public string PeriodLabel { get; set; } = "";
}

public class SalesTrendsSummary
{
    public decimal TotalSales { get; set; }
    public decimal TotalPurchases { get; set; }
    public int TotalDocuments { get; set; }
    public decimal AverageTicket { get; set; }
    public decimal TotalNetAmount { get; set; }
    public decimal TotalTaxAmount { get; set; }
    /// <summary>
    /// Growth and BestDay are filled in by whoever builds the summary. BestDay defaults to an empty
    /// string.
    /// </summary>
    public decimal GrowthPercentage { get; set; }
    public string BestDay { get; set; } = "";
}

public class SalesTrendsResponse
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public TrendPeriod Period { get; set; }
    public List<SalesTrendData> Trends { get; set; } = new();
    public SalesTrendsSummary Summary { get; set; } = new();
    /// <summary>
    /// The heatmap starts as a new instance, so it is never null unless it is reassigned.
    /// </summary>
    public HeatmapData Heatmap { get; set; } = new();
}

// ==========================================================================
// Top Products DTOs
// ==========================================================================

public class TopProductsRequest
{
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public int? DocType { get; set; }
    public Guid? CompanyId { get; set; }
    public int TimezoneOffsetMinutes { get; set; }
    /// <summary>
    /// This defaults to 10. Nothing here checks the range, so 0 or negative values pass through
    /// unchanged.
    /// </summary>
    public int TopCount { get; set; } = 10;
}

public class TopProductData
{
    public Guid ProductId { get; set; }
    public string ProductName { get; set; } = "";
    public decimal TotalQuantity { get; set; }
    public decimal TotalRevenue { get; set; }
    public decimal AveragePrice { get; set; }
    /// <summary>
    /// AveragePrice and UnitPrice are independent fields, and neither is computed from the totals
    /// in this class.
    /// </summary>
    public decimal UnitPrice { get; set; }
    public int SalesCount { get; set; }
}

public class TopProductsResponse
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public List<TopProductData> Products { get; set; } = new();
}

// ==========================================================================
// Top Purchased Products DTOs
// ==========================================================================

public class TopPurchasedProductsRequest
{
    /// <summary>
    /// Unlike the top-products request, this one has no DocType filter.
    /// </summary>
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public Guid? CompanyId { get; set; }
    public int TimezoneOffsetMinutes { get; set; }
    public int TopCount { get; set; } = 10;
}

public class TopPurchasedProductData
{
    public Guid ProductId { get; set; }
    public string ProductName { get; set; } = "";
    public decimal TotalQuantity { get; set; }
    /// <summary>
    /// This is the purchase-side counterpart of TotalRevenue in the sold-products record.
    /// </summary>
    public decimal TotalExpenses { get; set; }
    public decimal AveragePrice { get; set; }
    public decimal UnitPrice { get; set; }
    public int PurchaseCount { get; set; }
}

public class TopPurchasedProductsResponse
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public List<TopPurchasedProductData> Products { get; set; } = new();
}
