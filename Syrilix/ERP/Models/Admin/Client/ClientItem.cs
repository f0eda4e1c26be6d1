/*
 * Read-only client row for listings; init-only properties fix each value once the object
 * initializer finishes, and the price list name may be null.
 */
namespace Syrilix.ERP.Models.Admin.Client
{
    public class ClientItem
    {
        public Guid ClientId { get; init; }
        public int ClientCode { get; init; }
        public string Name { get; init; } = string.Empty;
        public string CuitOrCuil { get; init; } = string.Empty;
        public string IvaName { get; init; } = string.Empty;
        public string? Email { get; init; }
        public string? PriceListName { get; init; }
        public bool Active { get; init; }
        public int RowVersion { get; init; }
    }
}
