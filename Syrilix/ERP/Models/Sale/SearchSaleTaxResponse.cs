/*
 * A sales tax listing: a count and one row per invoice. Each row has the point of sale, number,
 * date, client name, CUIT, document type, an IVA field stored as text, and net, exempt, IVA and
 * total amounts.
 */
namespace Syrilix.ERP.Models.Sale;

public class SearchSaleTaxResponse
{
    public int Count { get; set; }
    /// <summary>
    /// Has no initializer, so it stays null until it is assigned.
    /// </summary>
    public List<Item> Items { get; set; }

    public class Item
    {
        public int PointOfSale { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDt { get; set; }
        public string ClientName { get; set; }
        public string Cuit { get; set; }
        public string DocType { get; set; }
        public string Iva { get; set; }
        public decimal NetAmount { get; set; }
        /// <summary>
        /// Nullable, so a row can have no exempt amount at all, which is different from an exempt
        /// amount of zero.
        /// </summary>
        public decimal? Exempt { get; set; }
        public decimal Total { get; set; }
        public decimal IvaTotal { get; set; }
    }
}
