/*
 * Second-factor input: challenge token and code, both tagged Sensitive, plus the user id and an
 * optional hardware id.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Admin.Models.Auth;

public class Verify2FaRequest
{
    [Sensitive]
    public string ChallengeToken { get; set; } = string.Empty;
    [Sensitive]
    public string Code { get; set; } = string.Empty;
    public Guid UserId { get; set; }
    public string? HardwareId { get; set; }
}
