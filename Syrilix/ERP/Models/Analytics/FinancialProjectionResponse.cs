namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// Flat P&amp;L and solvency snapshot. Every amount is a plain stored decimal defaulting to 0, so a
/// field nobody fills reads as zero rather than missing. The percentages are stored values, not
/// computed from the amounts beside them.
/// </summary>
public class OperatingPnLSummary
{
    /// <summary>
    /// Total gross invoiced sales (Ventas Brutas Facturadas) in the requested date range.
    /// </summary>
    public decimal GrossInvoicedSales { get; set; }

    /// <summary>
    /// Total credit notes and sales returns issued in the requested date range.
    /// </summary>
    public decimal CreditNotesTotal { get; set; }

    /// <summary>
    /// Total commercial rebates and forgiving discounts applied to clients.
    /// </summary>
    public decimal CommercialDiscounts { get; set; }

    /// <summary>
    /// Total commercial surcharges and commissions added to invoices.
    /// </summary>
    public decimal CommercialSurcharges { get; set; }

    /// <summary>
    /// Net commercial sales excluding VAT (Ventas Netas s/IVA).
    /// </summary>
    public decimal NetSalesExclVat { get; set; }

    /// <summary>
    /// Historical cost of goods sold (COGS) based strictly on line item cost snapshots.
    /// </summary>
    public decimal HistoricalCogs { get; set; }

    /// <summary>
    /// Gross operating margin (Resultado Bruto).
    /// </summary>
    public decimal GrossProfit { get; set; }

    /// <summary>
    /// Gross operating margin percentage.
    /// </summary>
    public decimal GrossMarginPercent { get; set; }

    /// <summary>
    /// Operating expenses paid in cash during the selected timeframe (Cash-Basis).
    /// </summary>
    public decimal OperatingCashExpenses { get; set; }

    /// <summary>
    /// Estimated provincial gross revenue tax (IIBB a Pagar) computed on net sales at the configured tax rate.
    /// </summary>
    public decimal EstimatedIibbTax { get; set; }

    /// <summary>
    /// Final net operating income after documents, costs, and cash expenses (Resultado Operativo Neto).
    /// </summary>
    public decimal OperatingNetIncome { get; set; }

    /// <summary>
    /// Operating net profit percentage.
    /// </summary>
    public decimal OperatingMarginPercent { get; set; }

    /// <summary>
    /// Total net purchases including purchase invoices, debit notes, and adjustments.
    /// </summary>
    public decimal NetPurchases { get; set; }

    /// <summary>
    /// Current available cash liquidity history in accounts before future withdrawals.
    /// </summary>
    public decimal CurrentCashLiquidity { get; set; }

    /// <summary>
    /// Total balance of outstanding customer invoices yet to be collected (Cuentas por Cobrar).
    /// </summary>
    public decimal AccountsReceivableBalance { get; set; }

    /// <summary>
    /// Total balance of supplier bills yet to be paid (Cuentas por Pagar).
    /// </summary>
    public decimal AccountsPayableBalance { get; set; }
}

/// <summary>
/// One projection window. All members are stored, not derived, so nothing in this type keeps
/// ProjectedClosingBalance consistent with the opening balance, inflow and outflow. Whoever fills
/// the bucket must keep them in agreement. HorizonLabel defaults to an empty string, not null.
/// </summary>
public class CashFlowProjectionBucket
{
    /// <summary>
    /// The projection window bucket label (e.g. "Próximos 30 días").
    /// </summary>
    public string HorizonLabel { get; set; } = string.Empty;

    /// <summary>
    /// Numeric number of days for this bucket projection.
    /// </summary>
    public Int32 HorizonDays { get; set; }

    /// <summary>
    /// Liquidity balance at the start of the bucket window.
    /// </summary>
    public decimal OpeningCashBalance { get; set; }

    /// <summary>
    /// Expected collections from checking overdue aging + forecasted sales of the period.
    /// </summary>
    public decimal ExpectedCollections { get; set; }

    /// <summary>
    /// Expected disbursements targeting unpaid purchase documents due in this period.
    /// </summary>
    public decimal ExpectedPayables { get; set; }

    /// <summary>
    /// Total forecasted inflow for the period (Expected Collections + Other Cash Income).
    /// </summary>
    public decimal ProjectedOperatingInflow { get; set; }

    /// <summary>
    /// Total forecasted cash outflow for the period (Expected Payables + Projected Operating Expenses).
    /// </summary>
    public decimal ProjectedOperatingOutflow { get; set; }

    /// <summary>
    /// Net closing cash balance at the end of the projection bucket.
    /// </summary>
    public decimal ProjectedClosingBalance { get; set; }
}

/// <summary>
/// SharePercent is stored, not computed from TotalAmount. The items' shares add up to the grand
/// total only if whoever builds the list makes them do so.
/// </summary>
public class PaymentChannelBreakdownItem
{
    /// <summary>
    /// The payment method name (e.g. Efectivo, Tarjeta de Crédito, Transferencia).
    /// </summary>
    public string PaymentMethod { get; set; } = string.Empty;

    /// <summary>
    /// Number of transactions executed with this payment method.
    /// </summary>
    public Int32 OperationsCount { get; set; }

    /// <summary>
    /// Total financial amount liquidated through this method.
    /// </summary>
    public decimal TotalAmount { get; set; }

    /// <summary>
    /// Percentage contributed to the grand total of registered transactions.
    /// </summary>
    public decimal SharePercent { get; set; }
}

/// <summary>
/// Going by the member comments, StartDate and EndDate here are the projection's reference point
/// and limit. They are not the request's StartDate and EndDate filter range. PnL and both lists
/// start non-null.
/// </summary>
public class FinancialProjectionResponse
{
    /// <summary>
    /// Reference date point representing today (AsOfDate).
    /// </summary>
    public DateTime StartDate { get; set; }

    /// <summary>
    /// Projection limit date (StartDate + 90 days).
    /// </summary>
    public DateTime EndDate { get; set; }

    /// <summary>
    /// Detailed historical operating P&L and solvency snapshot at start date.
    /// </summary>
    public OperatingPnLSummary PnL { get; set; } = new();

    /// <summary>
    /// Cash liquidity breakdown projected forward across 30, 60, and 90 day horizons.
    /// </summary>
    public List<CashFlowProjectionBucket> Projections { get; set; } = new();

    /// <summary>
    /// Split breakdown of sales collections by payment method.
    /// </summary>
    public List<PaymentChannelBreakdownItem> PaymentMix { get; set; } = new();
}
