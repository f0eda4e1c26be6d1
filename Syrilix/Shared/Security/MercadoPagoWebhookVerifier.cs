/*
 * Checks a Mercado Pago webhook HMAC-SHA256 signature. It parses ts and v1 from the x-signature
 * header, rejects timestamps more than five minutes from server time, rebuilds the signed manifest
 * from the data id, request id and ts, and compares the result with v1. Missing or malformed input
 * returns false instead of throwing.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Syrilix.Shared.Security;

public static class MercadoPagoWebhookVerifier
{
    public static bool VerifyWebhookSignature(string? xSignatureHeader, string? xRequestIdHeader, string? dataId, string? webhookSecret)
    {
        // Placeholder secrets count as unconfigured, so every webhook fails verification until a
        // real secret is set.
        if (string.IsNullOrWhiteSpace(webhookSecret) ||
            string.Equals(webhookSecret.Trim(), "OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(webhookSecret.Trim(), "OVERRIDE_VIA_ENV_VAR_OR_DB", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        if (string.IsNullOrWhiteSpace(xSignatureHeader) || string.IsNullOrWhiteSpace(dataId))
        {
            return false;
        }

        // Extraer ts y v1
        string? ts = null;
        string? v1 = null;
        // Example header "ts=1700000000,v1=ab12". Parts that are not recognised are ignored, and a
        // repeated ts or v1 overwrites the earlier one.
        var parts = xSignatureHeader.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        foreach (var part in parts)
        {
            if (part.StartsWith("ts=", StringComparison.OrdinalIgnoreCase))
            {
                ts = part.Substring(3).Trim();
            }
            else if (part.StartsWith("v1=", StringComparison.OrdinalIgnoreCase))
            {
                v1 = part.Substring(3).Trim();
            }
        }

        if (string.IsNullOrWhiteSpace(ts) || string.IsNullOrWhiteSpace(v1) || !long.TryParse(ts, out var timestamp))
        {
            return false;
        }

        // Prevención de Replay Attack: Rango de ±300 segundos (5 minutos)
        var timestampSeconds = timestamp > 10000000000L ? timestamp / 1000L : timestamp;
        var serverNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if (Math.Abs(serverNow - timestampSeconds) > 300L)
        {
            return false;
        }

        // Construir manifest: id en minúsculas, request-id omitido si está vacío
        var sb = new StringBuilder();
        // Example: dataId "ABC123", request id "r-1", ts "1700000000" gives
        // "id:abc123;request-id:r-1;ts:1700000000;". ts is copied as received, not the seconds
        // value computed above.
        sb.Append($"id:{dataId.Trim().ToLowerInvariant()};");
        if (!string.IsNullOrWhiteSpace(xRequestIdHeader))
        {
            sb.Append($"request-id:{xRequestIdHeader.Trim()};");
        }
        sb.Append($"ts:{ts};");

        var secretBytes = Encoding.UTF8.GetBytes(webhookSecret.Trim());
        var manifestBytes = Encoding.UTF8.GetBytes(sb.ToString());

        var hash = HMACSHA256.HashData(secretBytes, manifestBytes);
        // Produces 64 lowercase hex characters.
        var computedHmac = Convert.ToHexString(hash).ToLowerInvariant();

        // Compares in fixed time. v1 is lowercased so uppercase hex still matches, and a length
        // mismatch returns false.
        return CryptographicOperations.FixedTimeEquals(
            Encoding.UTF8.GetBytes(computedHmac),
            Encoding.UTF8.GetBytes(v1.ToLowerInvariant())
        );
    }
}
