/*
 * Identifies the mark record that a delete operation should act on.
 */
namespace Syrilix.ERP.Models.Admin.Mark;
public class DeleteMarkRequest
{
    public Guid MarkId { get; set; }
}
