/*
 * The email address for a forgotten-password request and the client URL sent with it.
 */
namespace Syrilix.ERP.Models.Security.Authentication;

public class ForgotPasswordRequest
{
    public string Email { get; set; } = string.Empty;
    public string ClientUrl { get; set; } = string.Empty;
}
