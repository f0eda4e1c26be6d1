namespace Syrilix.Tenant.Models.Admin.State;

public class GetStateResponse
{
    public Guid StateId { get; set; }
    /// <summary>
    /// Defaults to empty, so it is never null unless explicitly set.
    /// </summary>
    public string Name { get; set; } = string.Empty;
}
