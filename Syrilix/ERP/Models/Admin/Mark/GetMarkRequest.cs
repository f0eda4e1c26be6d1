/*
 * Names the mark whose details a lookup should return.
 */
namespace Syrilix.ERP.Models.Admin.Mark;
public class GetMarkRequest
{
    public Guid MarkId { get; set; }
}
