/*
 * Declares the product image transfer type; it has no members.
 */
namespace Syrilix.ERP.Models.Admin.Product;

public class ProductImageDto
{
}
