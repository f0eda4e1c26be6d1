/*
 * Reports the totals of a cleanup run, split into deleted, inactivated and skipped, with a
 * message.
 */
namespace Syrilix.ERP.Models.Admin.Product;
public class ProductCleanupResultDto
{
    public int TotalProcessed { get; set; }
    public int TotalDeleted { get; set; }
    public int TotalInactivated { get; set; }
    public int TotalSkipped { get; set; }
    public string Message { get; set; } = string.Empty;
}
