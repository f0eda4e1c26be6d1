/*
 * A read-only list row for a mark that adds the count of its products to its details; every
 * property is init-only, so a row is fixed once built.
 */
namespace Syrilix.ERP.Models.Admin.Mark;
public class MarkItem
{
    public Guid MarkId { get; init; }
    public string Name { get; init; } = string.Empty;
    public decimal? DefaultProfitMargin { get; init; }
    public int ProductCount { get; init; }
    public bool Active { get; init; }
}
