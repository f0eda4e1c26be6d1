using Syrilix.Authorization.Contracts;
using System;
using System.Security.Cryptography;
using System.Text;
using OtpNet;
using QRCoder;

namespace Syrilix.Authorization.Core
{
    /// <summary>
    /// 2FA Service implementation using TOTP (Time-Based One-Time Password)
    /// </summary>
    public class TwoFactorService : ITwoFactorService
    {
        /// <summary>
        /// Generates a random Base32 secret key for TOTP
        /// </summary>
        public string GenerateSecretKey()
        {
            var keyBytes = new byte[20]; // 160 bits (Standard for Google Authenticator)
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(keyBytes);
            }
            // 20 bytes are 160 bits, which encode to 32 Base32 characters with no padding.
            return Base32Encoding.ToString(keyBytes);
        }

        /// <summary>
        /// Generates an otpauth:// URI to use with QR code or authenticator apps
        /// </summary>
        public string GetQrCodeUri(string issuer, string username, string secretBase32)
        {
            var encodedIssuer = Uri.EscapeDataString(issuer);
            var encodedUsername = Uri.EscapeDataString(username);
            // The secret goes in unescaped because Base32 output needs no escaping. Digits and
            // period match the Totp defaults used in ValidateCode.
            return $"otpauth://totp/{encodedIssuer}:{encodedUsername}?secret={secretBase32}&issuer={encodedIssuer}&digits=6&period=30";
        }

        /// <summary>
        /// Validates a TOTP code against the secret
        /// </summary>
        public bool ValidateCode(string secretBase32, string code)
        {
            // Rejects codes that are not six characters parsing as an int before the secret is
            // decoded.
            if (string.IsNullOrWhiteSpace(code) || code.Length != 6 || !int.TryParse(code, out _))
                return false;

            try
            {
                var secretBytes = Base32Encoding.ToBytes(secretBase32);
                var totp = new Totp(secretBytes); // Defaults to 30s period and 6 digits
                
                long timeStepMatched;
                // The window accepts the previous, current and next 30-second step, so one code
                // can pass for up to about 90 seconds.
                return totp.VerifyTotp(code, out timeStepMatched, new VerificationWindow(1, 1)); // Window of 1 before/after for clock drift
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Generates a Base64 encoded PNG image of the QR Code directly from the given string
        /// </summary>
        public string GenerateQrCodePngBase64(string qrCodeText)
        {
            using var qrGenerator = new QRCodeGenerator();
            using var qrCodeData = qrGenerator.CreateQrCode(qrCodeText, QRCodeGenerator.ECCLevel.Q);
            using var qrCode = new PngByteQRCode(qrCodeData);
            // Each QR module is drawn 20 pixels square, so the image grows with the payload
            // length.
            var qrCodeBytes = qrCode.GetGraphic(20);
            return Convert.ToBase64String(qrCodeBytes);
        }
    }
}
