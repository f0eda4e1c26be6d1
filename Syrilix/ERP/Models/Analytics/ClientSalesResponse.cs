/*
 * Per-client sales rows with totals, purchase, invoice and ticket counts, average ticket and last
 * purchase date, returned as a list.
 */
namespace Syrilix.ERP.Models.Analytics;

public class ClientSalesData
{
    public Guid ClientId { get; set; }
    /// <summary>
    /// Empty string default keeps ClientName non-null.
    /// </summary>
    public string ClientName { get; set; } = "";
    public decimal TotalPurchases { get; set; }
    public Int32 PurchaseCount { get; set; }
    public decimal AverageTicket { get; set; }
    public DateTime? LastPurchaseDate { get; set; }
    public Int32 InvoiceCount { get; set; }
    public Int32 TicketCount { get; set; }
}

public class ClientSalesResponse
{
    public List<ClientSalesData> Clients { get; set; } = new();
}
