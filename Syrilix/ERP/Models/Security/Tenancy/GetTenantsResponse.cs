/*
 * A tenant row as an init-only record: id, name, slug, inactive flag and creation time.
 */
namespace Syrilix.ERP.Models.Security.Tenancy;

public record GetTenantsResponse
{
    public Guid Id { get; init; }
    public string Name { get; init; } = string.Empty;
    public string Slug { get; init; } = string.Empty;
    public bool Inactive { get; init; }
    public DateTime CreatedAt { get; init; }
}
