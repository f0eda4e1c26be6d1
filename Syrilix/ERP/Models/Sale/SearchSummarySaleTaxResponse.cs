/*
 * Summarized sales tax: overall ticket count, IVA and total, plus groups that each have a title
 * and a position. Each group is broken down by IVA value into net, exempt, IVA and total amounts.
 */
namespace Syrilix.ERP.Models.Sale;

public class SearchSummarySaleTaxResponse
{
    public int TotalTicket { get; set; }
    public decimal TotalIva { get; set; }
    public decimal Total { get; set; }
    /// <summary>
    /// Has no initializer, so it stays null until it is assigned.
    /// </summary>
    public List<SummarySaleTax> SummarySaleTaxList { get; set; }

    public class SummarySaleTax
    {
        public int Position { get; set; }
        public string Title { get; set; }
        public List<Item> Items { get; set; }

        public class Item
        {
            public decimal Iva { get; set; }
            public decimal NetAmount { get; set; }
            public decimal? Exempt { get; set; }
            public decimal Total { get; set; }
            public decimal IvaTotal { get; set; }
        }
    }
}
