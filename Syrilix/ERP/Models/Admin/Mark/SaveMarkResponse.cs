/*
 * Returns the saved mark's identifier together with its row version value.
 */
namespace Syrilix.ERP.Models.Admin.Mark;
public class SaveMarkResponse
{
    public Guid EntityId { get; set; }

    public uint RowVersion { get; set; }
}
