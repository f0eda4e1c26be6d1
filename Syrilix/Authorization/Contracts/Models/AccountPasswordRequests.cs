/*
 * Request bodies for changing a known password, asking for a reset by email and client URL, and
 * resetting with a token; password and token fields carry the Sensitive attribute.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Authorization.Contracts.Models
{
    public class AccountChangePasswordRequest
    {
        [Sensitive]
        public string CurrentPassword { get; set; } = string.Empty;

        [Sensitive]
        public string NewPassword { get; set; } = string.Empty;

        /// <summary>
        /// Declaring the two-argument constructor removes the implicit parameterless one, so this
        /// keeps argument-free creation possible.
        /// </summary>
        public AccountChangePasswordRequest()
        {
        }

        public AccountChangePasswordRequest(string currentPassword, string newPassword)
        {
            CurrentPassword = currentPassword;
            NewPassword = newPassword;
        }
    }

    public class AccountForgotPasswordRequest
    {
        public string Email { get; set; } = string.Empty;
        public string ClientUrl { get; set; } = string.Empty;
    }

    public class AccountResetPasswordRequest
    {
        public string Email { get; set; } = string.Empty;
        [Sensitive]
        public string Token { get; set; } = string.Empty;
        [Sensitive]
        public string NewPassword { get; set; } = string.Empty;
    }
}
