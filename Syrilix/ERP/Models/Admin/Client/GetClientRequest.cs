/*
 * Looks up one client by id, numeric code or tax id, each optional.
 */
namespace Syrilix.ERP.Models.Admin.Client
{
    public class GetClientRequest
    {
        public Guid? ClientId { get; set; }
        public int? ClientCode { get; set; }
        public string? CuitOrCuil { get; set; }
    }

}
