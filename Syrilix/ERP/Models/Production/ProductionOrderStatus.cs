/*
 * Six production order states numbered 1 to 6, with PartiallyCompleted last; 0 names none.
 */
namespace Syrilix.ERP.Models.Production
{
    public enum ProductionOrderStatus
    {
        Draft = 1,
        Planned = 2,
        InProgress = 3,
        Completed = 4,
        Cancelled = 5,
        PartiallyCompleted = 6
    }
}
