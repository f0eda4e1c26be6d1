/*
 * Read-only state row with init-only id, name and active flag.
 */
namespace Syrilix.Tenant.Models.Admin.State;

public class StateItem
{
    public Guid StateId { get; init; }
    public string Name { get; init; } = string.Empty;
    public bool Active { get; init; }
}
