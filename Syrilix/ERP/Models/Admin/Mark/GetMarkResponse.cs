/*
 * Holds one mark's editable details: its name, an optional default profit margin and an active
 * flag.
 */
namespace Syrilix.ERP.Models.Admin.Mark;
public class GetMarkResponse
{
    public Guid MarkId { get; set; }
    public string Name { get; set; } = string.Empty;
    public decimal? DefaultProfitMargin { get; set; }
    public bool Active { get; set; }
}
