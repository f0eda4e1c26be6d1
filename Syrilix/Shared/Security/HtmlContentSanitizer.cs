using System;
using System.Text.RegularExpressions;

namespace Syrilix.Shared.Security
{
    public static partial class HtmlContentSanitizer
    {
        // Static compiled regexes to remove block tags (script, style, iframe, form, svg, math, etc.) along with their contents
        private static readonly Regex DangerousBlockTagsRegex = new(
            @"<\s*(script|iframe|frame|frameset|object|embed|applet|form|svg|math|style)\b[^>]*>[\s\S]*?<\s*/\s*\1\s*>",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // Void or standalone dangerous tags (meta, base, link)
        private static readonly Regex DangerousVoidOrStandaloneTagsRegex = new(
            @"<\s*/?\s*(script|iframe|frame|frameset|object|embed|applet|meta|base|link|form|input|button|textarea|select|svg|math|style)\b[^>]*>",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // Event handler attributes (onclick, onerror, onload, etc.)
        private static readonly Regex EventHandlerAttributesRegex = new(
            @"[\s/]+on[a-zA-Z0-9_-]+\s*=\s*(?:""[^""]*""|'[^']*'|[^\s>]+)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // srcdoc attribute
        private static readonly Regex SrcDocAttributeRegex = new(
            @"[\s/]+srcdoc\s*=\s*(?:""[^""]*""|'[^']*'|[^\s>]+)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // Attributes that contain URIs: href, src, action, formaction, xlink:href, poster
        private static readonly Regex UriAttributesRegex = new(
            @"\b(?<attr>href|src|action|formaction|xlink:href|poster)\s*=\s*(?<val>""[^""]*""|'[^']*'|[^\s>]+)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // Style attributes that contain expressions, javascript URIs, or malicious bindings
        private static readonly Regex StyleAttributeRegex = new(
            @"\s+style\s*=\s*(?<val>""[^""]*""|'[^']*'|[^\s>]+)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Scanner sin dependencias externas para sanitación de HTML.
        /// Elimina bloques de script/iframe completos (etiqueta y contenido), etiquetas peligrosas,
        /// atributos de eventos on* y desinfecta valores de atributos URI respetando una allowlist
        /// de esquemas seguros (data: solo para imágenes raster en base64).
        /// </summary>
        public static string Sanitize(string html)
        {
            // Null, empty or whitespace-only input returns an empty string.
            if (string.IsNullOrWhiteSpace(html)) return string.Empty;

            string sanitized = html;

            // Pasada recursiva de limpieza para tolerar anidamientos y descubrir tags dobles (ej. <scrip<script></script>t>)
            while (true)
            {
                // A removal can join fragments into a new tag, so passes repeat until one changes
                // nothing. Every replacement deletes text, so each changing pass shortens the
                // string and the loop ends. A block tag with no matching closing tag is not
                // matched by step 1; step 2 then removes only its tags, and the inner text stays.
                string previous = sanitized;
                
                // 1. Remove block containers and their contents
                sanitized = DangerousBlockTagsRegex.Replace(sanitized, string.Empty);
                
                // 2. Remove void and standalone tags
                sanitized = DangerousVoidOrStandaloneTagsRegex.Replace(sanitized, string.Empty);
                
                // 3. Remove event handler attributes (onclick, onload, onerror, onmouseover, etc.)
                sanitized = EventHandlerAttributesRegex.Replace(sanitized, string.Empty);
                
                // 4. Remove srcdoc attribute
                sanitized = SrcDocAttributeRegex.Replace(sanitized, string.Empty);
                
                if (string.Equals(previous, sanitized, StringComparison.Ordinal))
                {
                    break;
                }
            }

            // 5. Sanitize URI protocol attributes (href, src, action, etc.)
            sanitized = UriAttributesRegex.Replace(sanitized, match =>
            {
                string attrName = match.Groups["attr"].Value;
                string valRaw = match.Groups["val"].Value.Trim();
                // Matching quotes are stripped before inspection; unquoted values are inspected as
                // they are.
                string cleanVal = TrimMatchingQuotes(valRaw);

                string normalizedVal = NormalizeForSchemeInspection(cleanVal);

                // Rewritten values are always double-quoted, whatever the original quoting.
                if (IsDangerousUriScheme(normalizedVal))
                {
                    // Dangerous URI scheme found (javascript:, data:text/html, vbscript:, file:, etc.).
                    // For compatibility, reset it to a safe placeholder '#' for href, or empty string for others.
                    if (string.Equals(attrName, "href", StringComparison.OrdinalIgnoreCase))
                    {
                        return $"{attrName}=\"#\"";
                    }
                    return $"{attrName}=\"\"";
                }

                // Allowed values keep their original text, entities and quoting.
                return match.Value;
            });

            // 6. Sanitize style attributes with dangerous expressions (e.g. expression(), javascript, vbscript, -moz-binding, @import)
            sanitized = StyleAttributeRegex.Replace(sanitized, match =>
            {
                // The match includes the leading whitespace, so removing the attribute leaves no
                // extra gap.
                string valRaw = match.Groups["val"].Value.Trim();
                string cleanVal = TrimMatchingQuotes(valRaw);

                // Normalizing first lets spaced or encoded forms match, e.g. "expression ("
                // becomes "expression(".
                string normalizedVal = NormalizeForSchemeInspection(cleanVal);

                if (normalizedVal.Contains("expression(", StringComparison.OrdinalIgnoreCase) ||
                    normalizedVal.Contains("javascript:", StringComparison.OrdinalIgnoreCase) ||
                    normalizedVal.Contains("vbscript:", StringComparison.OrdinalIgnoreCase) ||
                    normalizedVal.Contains("-moz-binding", StringComparison.OrdinalIgnoreCase) ||
                    normalizedVal.Contains("@import", StringComparison.OrdinalIgnoreCase))
                {
                    return string.Empty; // Completely remove dangerous style attribute
                }

                return match.Value;
            });

            return sanitized;
        }

        private static string TrimMatchingQuotes(string value)
        {
            // Quotes are removed only when both ends match; a single character or mismatched
            // quotes stay as they are.
            if (value.Length >= 2)
            {
                if ((value[0] == '"' && value[^1] == '"') || (value[0] == '\'' && value[^1] == '\''))
                {
                    return value[1..^1];
                }
            }
            return value;
        }

        private static bool IsDangerousUriScheme(string normalizedUri)
        {
            // Empty values, relative URLs and any scheme not listed here, http and https included,
            // are allowed.
            if (string.IsNullOrEmpty(normalizedUri)) return false;

            // Disallowed URI schemes
            if (normalizedUri.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) ||
                normalizedUri.StartsWith("vbscript:", StringComparison.OrdinalIgnoreCase) ||
                normalizedUri.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // Check data: scheme
            if (normalizedUri.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                // Allow secure raster images only (prevent data:text/html XSS, data:image/svg+xml XSS)
                bool isSecureImage = normalizedUri.StartsWith("data:image/png;base64,", StringComparison.OrdinalIgnoreCase) ||
                                    normalizedUri.StartsWith("data:image/jpeg;base64,", StringComparison.OrdinalIgnoreCase) ||
                                    normalizedUri.StartsWith("data:image/jpg;base64,", StringComparison.OrdinalIgnoreCase) ||
                                    normalizedUri.StartsWith("data:image/webp;base64,", StringComparison.OrdinalIgnoreCase) ||
                                    normalizedUri.StartsWith("data:image/gif;base64,", StringComparison.OrdinalIgnoreCase);

                // Only these five base64 raster prefixes pass; data:image/svg+xml and non-base64
                // images are rejected.
                return !isSecureImage;
            }

            return false;
        }
    }
}
