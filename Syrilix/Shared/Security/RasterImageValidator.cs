/*
 * Accepts uploaded images only when the file name has a JPEG, PNG, WEBP or GIF extension and the
 * first bytes match one of those formats. It also checks a content type against a short
 * inline-safe list. The detected type comes from the bytes alone, so a .png name holding JPEG
 * bytes is reported as image/jpeg.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Syrilix.Shared.Security;

public static class RasterImageValidator
{
    /// <summary>
    /// Includes the leading dot because Path.GetExtension returns ".jpg"; matching ignores case.
    /// </summary>
    private static readonly HashSet<string> AllowedExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".jpg",
        ".jpeg",
        ".png",
        ".webp",
        ".gif"
    };

    private static readonly HashSet<string> SafeInlineMimeTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        "image/jpeg",
        "image/png",
        "image/webp",
        "image/gif"
    };

    public static bool IsSafeInlineRasterMimeType(string? contentType)
    {
        // The match is exact after trimming, so "image/png; charset=x" is rejected.
        return !string.IsNullOrWhiteSpace(contentType) &&
               SafeInlineMimeTypes.Contains(contentType.Trim());
    }

    public static bool TryValidateRasterSignature(Stream stream, string? originalFileName, out string detectedMimeType, out string errorMessage)
    {
        detectedMimeType = string.Empty;
        errorMessage = string.Empty;

        if (stream == null || !stream.CanRead)
        {
            errorMessage = "El flujo de archivo no es válido.";
            return false;
        }

        // "photo.JPG" gives ".JPG" and is accepted; a name with no dot, or a null name, gives ""
        // and is rejected.
        var extension = Path.GetExtension(originalFileName ?? string.Empty);
        if (string.IsNullOrWhiteSpace(extension) || !AllowedExtensions.Contains(extension))
        {
            errorMessage = $"Extensión de archivo no permitida ({extension}). Solo se admiten imágenes raster (JPG, PNG, WEBP, GIF).";
            return false;
        }

        if (!stream.CanSeek)
        {
            errorMessage = "El flujo de imagen debe permitir posicionamiento para verificar su firma binaria.";
            return false;
        }

        // The caller's position is restored in finally, even if a read throws.
        var originalPosition = stream.Position;
        Span<byte> header = stackalloc byte[12];
        var totalRead = 0;

        try
        {
            // Always reads the header from the start of the stream, whatever the current position
            // is.
            stream.Position = 0;
            // Read can return fewer bytes than asked for, so it loops until 12 bytes are read or
            // the stream ends. For short files totalRead stays below 12.
            while (totalRead < header.Length)
            {
                var read = stream.Read(header[totalRead..]);
                if (read == 0)
                {
                    break;
                }

                totalRead += read;
            }
        }
        finally
        {
            stream.Position = originalPosition;
        }

        // JPEG: FF D8 FF
        if (totalRead >= 3 && header[0] == 0xFF && header[1] == 0xD8 && header[2] == 0xFF)
        {
            detectedMimeType = "image/jpeg";
            return true;
        }

        // PNG: 89 50 4E 47 0D 0A 1A 0A
        if (totalRead >= 8 &&
            header[0] == 0x89 && header[1] == 0x50 && header[2] == 0x4E && header[3] == 0x47 &&
            header[4] == 0x0D && header[5] == 0x0A && header[6] == 0x1A && header[7] == 0x0A)
        {
            detectedMimeType = "image/png";
            return true;
        }

        // GIF: 47 49 46 38 37 61 ("GIF87a") o 47 49 46 38 39 61 ("GIF89a")
        if (totalRead >= 6 &&
            header[0] == 0x47 && header[1] == 0x49 && header[2] == 0x46 && header[3] == 0x38 &&
            (header[4] == 0x37 || header[4] == 0x39) && header[5] == 0x61)
        {
            detectedMimeType = "image/gif";
            return true;
        }

        // WEBP: RIFF ???? WEBP
        if (totalRead >= 12 &&
            header[0] == 0x52 && header[1] == 0x49 && header[2] == 0x46 && header[3] == 0x46 &&
            header[8] == 0x57 && header[9] == 0x45 && header[10] == 0x42 && header[11] == 0x50)
        {
            detectedMimeType = "image/webp";
            return true;
        }

        errorMessage = "La firma binaria del archivo no corresponde a una imagen raster válida (JPG, PNG, WEBP o GIF).";
        return false;
    }
}
