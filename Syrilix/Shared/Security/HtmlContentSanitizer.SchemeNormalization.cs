using System.Net;
using System.Text;

namespace Syrilix.Shared.Security
{
    public static partial class HtmlContentSanitizer
    {
        /// <summary>
        /// Decodifica entidades HTML (&amp;#106;avascript:) y quita espacios y caracteres de control
        /// (java&#9;script:), como hace el navegador antes de interpretar el esquema.
        /// </summary>
        private static string NormalizeForSchemeInspection(string value)
        {
            // Decoding first means entity-encoded tabs and newlines are stripped too. The result
            // is used only for inspection; the original value is what stays in the output.
            var decoded = WebUtility.HtmlDecode(value);
            var sb = new StringBuilder(decoded.Length);
            foreach (var c in decoded)
            {
                if (!char.IsWhiteSpace(c) && !char.IsControl(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
