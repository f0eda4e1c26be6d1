/*
 * Selects the year and month of the fiscal data to export.
 */
namespace Syrilix.ERP.Models.Sale;

public class GetFiscalExportRequest
{
    public int Year { get; set; }
    public int Month { get; set; }
}
