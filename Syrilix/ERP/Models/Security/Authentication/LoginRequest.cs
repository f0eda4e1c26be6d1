/*
 * Username and password for logging in, plus a hardware id and the remember-me and force flags.
 */
namespace Syrilix.ERP.Models.Security.Authentication;

public class LoginRequest
{
    public string? UserName { get; set; }
    public string? Password { get; set; }
    public string? HardwareId { get; set; }
    public bool RememberMe { get; set; }
    public bool Force { get; set; }
}
