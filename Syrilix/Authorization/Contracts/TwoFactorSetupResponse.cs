/*
 * Two-factor payloads: setup returns the Sensitive secret key with a QR code URI and base64 image;
 * requests confirm setup with a code or disable it with password plus code.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Authorization.Contracts
{
    public class TwoFactorSetupResponse
    {
        [Sensitive]
        public string SecretKey { get; set; } = string.Empty;
        public string QrCodeUri { get; set; } = string.Empty;
        public string QrCodeImageBase64 { get; set; } = string.Empty;
    }

    public class VerifyTwoFactorSetupRequest
    {
        public string Code { get; set; } = string.Empty;
    }

    public class DisableTwoFactorRequest
    {
        [Sensitive]
        public string Password { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
    }
}
