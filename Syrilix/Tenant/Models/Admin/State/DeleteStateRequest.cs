/*
 * Request naming, by Guid, the single state to delete.
 */
namespace Syrilix.Tenant.Models.Admin.State;

public class DeleteStateRequest
{
    public Guid StateId { get; set; }
}
