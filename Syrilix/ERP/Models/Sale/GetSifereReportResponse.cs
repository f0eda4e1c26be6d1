/*
 * Sales grouped by jurisdiction for a SIFERE report. Each jurisdiction has an invoice count and
 * net, IVA and total amounts, and the report also carries overall net, IVA and total figures.
 */
namespace Syrilix.ERP.Models.Sale;

public class SifereJurisdictionDto
{
    public string ProvinceName { get; set; } = string.Empty;
    /// <summary>
    /// The jurisdiction's SIFERE code, kept next to its province name.
    /// </summary>
    public string SifereCode { get; set; } = string.Empty;
    public int InvoiceCount { get; set; }
    public decimal NetAmount { get; set; }
    public decimal IvaAmount { get; set; }
    public decimal TotalAmount { get; set; }
}

public class GetSifereReportResponse
{
    public List<SifereJurisdictionDto> Jurisdictions { get; set; } = new();
    public decimal TotalNet { get; set; }
    public decimal TotalIva { get; set; }
    public decimal TotalAmount { get; set; }
}
