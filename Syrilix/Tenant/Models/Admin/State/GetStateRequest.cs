/*
 * Request naming, by Guid, the single state to fetch.
 */
namespace Syrilix.Tenant.Models.Admin.State;

public class GetStateRequest
{
    public Guid StateId { get; set; }
}
