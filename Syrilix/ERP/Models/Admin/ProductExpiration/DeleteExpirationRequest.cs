/*
 * Identifies an expiration record by its product and lot so it can be deleted.
 */
namespace Syrilix.ERP.Models.Admin.ProductExpiration;
public class DeleteExpirationRequest
{
    public Guid ProductId { get; set; }
    public string Lot { get; set; } = string.Empty;
}
