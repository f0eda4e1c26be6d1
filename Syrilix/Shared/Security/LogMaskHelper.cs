using System;

namespace Syrilix.Shared.Security;

/// <summary>Utilidad para enmascarar identificadores sensibles en registros estructurados (p. ej. access_tokens).</summary>
public static class LogMaskHelper
{
    /// <summary>
    /// Trims, then keeps only the last visibleTail characters, and values no longer than that are
    /// fully hidden: "abcdefgh" becomes "***cdefgh".
    /// </summary>
    public static string Mask(string value, int visibleTail = 6)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return "***";
        }

        var t = value.Trim();
        return t.Length <= visibleTail ? "***" : "***" + t[^visibleTail..];
    }
}
