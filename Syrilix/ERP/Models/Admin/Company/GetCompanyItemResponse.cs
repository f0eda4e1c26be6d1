/*
 * Company row for listings; most properties are init-only, while the default warehouse id and name
 * are settable and can be assigned after construction.
 */
namespace Syrilix.ERP.Models.Admin.Company
{
    public class CompanyItem
    {
        public Guid CompanyId { get; init; }
        public string Name { get; init; } = string.Empty;
        public string CUIT { get; init; } = string.Empty;
        public string Phone { get; init; }
        public string Email { get; init; }
        public string City { get; init; } = string.Empty;
        public string State { get; init; } = string.Empty;
        public bool Active { get; init; }
        public bool IsHeadquarters { get; init; }
        public Guid? DefaultWarehouseId { get; set; }
        public string DefaultWarehouseName { get; set; }
    }
}
