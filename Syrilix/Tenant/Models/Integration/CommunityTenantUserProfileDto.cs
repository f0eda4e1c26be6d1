namespace Syrilix.Tenant.Models.Integration;

public class CommunityTenantUserProfileDto
{
    public Guid UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
    public string? Email { get; set; }
    /// <summary>
    /// Starts empty rather than null; Email, unlike UserName, may be null.
    /// </summary>
    public List<CommunityTenantCompanyDto> Companies { get; set; } = new();
}
