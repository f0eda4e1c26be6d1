/*
 * Decides whether a return URL given from outside is a local relative path, and
 * SanitizeLocalReturnPath turns it into a rooted path or a fallback. IsSafeLocalRelativePath trims
 * the input and runs IsCandidateSafe on both the raw text and its URL-decoded form. It then
 * requires the trimmed text to parse as a relative URI. SanitizeLocalReturnPath calls this check
 * first and adds a leading slash only when the check passes.
 */
using System;
using System.Linq;

// <nullable enable="fully" />

namespace Syrilix.ERP.Models.Store
{
    public static class StoreReturnUrlValidator
    {
        public static bool IsSafeLocalRelativePath(string? url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }

            var candidate = url.Trim();
            if (!IsCandidateSafe(candidate))
            {
                return false;
            }

            // Checking the decoded form catches encoded delimiters. For example, "%2F%2Fhost"
            // passes the raw check but decodes to "//host", which fails.
            var decoded = global::System.Net.WebUtility.UrlDecode(candidate);
            if (!string.IsNullOrEmpty(decoded) && !IsCandidateSafe(decoded))
            {
                return false;
            }

            return Uri.TryCreate(candidate, UriKind.Relative, out _);
        }

        public static string SanitizeLocalReturnPath(string? returnUrl, string fallback = "/")
        {
            if (!IsSafeLocalRelativePath(returnUrl))
            {
                return fallback;
            }

            var candidate = returnUrl!.Trim();
            // A bare relative path gains a leading slash: "products" becomes "/products", while
            // "/cart" stays as it is.
            return candidate.StartsWith('/') ? candidate : "/" + candidate;
        }

        private static bool IsCandidateSafe(string value)
        {
            if (value.Any(char.IsControl))
            {
                return false;
            }

            if (value.StartsWith("//", StringComparison.Ordinal) ||
                value.StartsWith("/\\", StringComparison.Ordinal) ||
                value.StartsWith('\\') ||
                value.Contains('\\') ||
                value.Contains("://", StringComparison.Ordinal))
            {
                return false;
            }

            var separatorIndex = value.IndexOf('/');
            var colonIndex = value.IndexOf(':');
            var queryIndex = value.IndexOf('?');
            var fragmentIndex = value.IndexOf('#');

            // Detección dinámica y segura de la primera aparición para evitar uso de enteros mágicos (-1)
            var firstDelimiterIndex = new[] { separatorIndex, queryIndex, fragmentIndex }
                .Where(i => i >= 0)
                .DefaultIfEmpty(value.Length)
                .Min();

            // A colon is allowed only at or after the first '/', '?' or '#', so it cannot start a
            // scheme. "mailto:x" has none of these, so the minimum is its length 8; the colon at
            // index 6 is below 8, and the check fails. "/a:b" has its slash at 0, and the colon at
            // 2 is not below 0, so it passes.
            return colonIndex < 0 || colonIndex >= firstDelimiterIndex;
        }
    }
}
