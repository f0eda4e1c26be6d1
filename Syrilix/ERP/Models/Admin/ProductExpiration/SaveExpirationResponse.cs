/*
 * Returns the saved expiration record's identifier and its row version, held as a long.
 */
namespace Syrilix.ERP.Models.Admin.ProductExpiration;
public class SaveExpirationResponse
{
    public Guid EntityId { get; set; }

    public long RowVersion { get; set; }
}
