/*
 * Describes one company of a community tenant: its names, CUIT, contact data, an optional numeric
 * Industry value and whether it is the headquarters.
 */
namespace Syrilix.Tenant.Models.Integration;

public class CommunityTenantCompanyDto
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? BusinessName { get; set; }
    public string? CUIT { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? MobilPhone { get; set; }
    public string? Address { get; set; }
    public string? Website { get; set; }
    /// <summary>
    /// Nullable int, and no set of allowed values is defined here.
    /// </summary>
    public int? Industry { get; set; }
    public bool IsHeadquarters { get; set; }
}
