/*
 * Request carrying a new tenant's name and slug, both defaulting to empty strings.
 */
namespace Syrilix.ERP.Models.Security.Tenancy;

public record CreateTenantRequest
{
    public string Name { get; init; } = string.Empty;
    public string Slug { get; init; } = string.Empty;
}
