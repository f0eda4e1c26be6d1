// Stands in for ESCPOS_NET's emitters (ESCPOS_NET.Emitters), which are not served here. Only the members
// the ticket printer calls. EPSON builds the ESC/POS command bytes of the Epson command set: ESC @ (init),
// ESC = (enable), ESC a (align), ESC ! (print mode: font B, bold, double height/width, underline),
// GS V (feed and cut), GS ( k (QR code) and GS v 0 (raster image from a BMP).
using System.Text;

namespace ESCPOS_NET.Emitters;

[Flags]
public enum PrintStyle
{
    None = 0,
    FontB = 1,
    Bold = 1 << 3,
    DoubleHeight = 1 << 4,
    DoubleWidth = 1 << 5,
    Italic = 1 << 6,
    Underline = 1 << 7
}

public enum TwoDimensionCodeType
{
    QRCODE_MODEL1 = 49,
    QRCODE_MODEL2 = 50
}

/// <summary>Module size (dots per QR module) of GS ( k fn 167.</summary>
public enum Size2DCode
{
    TINY = 2,
    SMALL = 3,
    NORMAL = 4,
    LARGE = 6,
    EXTRA = 8
}

/// <summary>Error correction level of GS ( k fn 169 (48 = L ... 51 = H).</summary>
public enum CorrectionLevel2DCode
{
    PERCENT_7 = 48,
    PERCENT_15 = 49,
    PERCENT_25 = 50,
    PERCENT_30 = 51
}

public interface ICommandEmitter
{
    byte[] Initialize();
    byte[] Enable();
    byte[] PrintLine(string? line);
    byte[] LeftAlign();
    byte[] CenterAlign();
    byte[] RightAlign();
    byte[] SetStyles(PrintStyle style);
    byte[] FullCutAfterFeed(int lineCount);
    byte[] PrintImage(byte[] image, bool isHiDPI, bool isLegacy = false, int maxWidth = -1, int color = 1);
    byte[] PrintQRCode(string data, TwoDimensionCodeType type = TwoDimensionCodeType.QRCODE_MODEL2, Size2DCode size = Size2DCode.NORMAL, CorrectionLevel2DCode correction = CorrectionLevel2DCode.PERCENT_7);
}

public class EPSON : ICommandEmitter
{
    private const byte ESC = 0x1B;
    private const byte GS = 0x1D;
    private const byte LF = 0x0A;

    /// <summary>ESC @: clears the buffer and resets the print modes.</summary>
    public virtual byte[] Initialize() => [ESC, (byte)'@'];

    /// <summary>ESC = 1: selects the printer as the peripheral device.</summary>
    public virtual byte[] Enable() => [ESC, (byte)'=', 1];

    /// <summary>The text in the printer's single-byte code page (Latin-1 for what it holds, '?' otherwise), then LF.</summary>
    public virtual byte[] PrintLine(string? line)
    {
        var text = (line ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n');
        var bytes = new byte[text.Length + 1];
        for (var i = 0; i < text.Length; i++)
        {
            bytes[i] = text[i] <= 0xFF ? (byte)text[i] : (byte)'?';
        }
        bytes[^1] = LF;
        return bytes;
    }

    /// <summary>ESC a n: 0 left, 1 center, 2 right.</summary>
    public virtual byte[] LeftAlign() => [ESC, (byte)'a', 0];

    public virtual byte[] CenterAlign() => [ESC, (byte)'a', 1];

    public virtual byte[] RightAlign() => [ESC, (byte)'a', 2];

    /// <summary>ESC ! n: bit 0 font B, bit 3 emphasized, bit 4 double height, bit 5 double width, bit 7 underline (bit 6 is undefined, so italic is not sent).</summary>
    public virtual byte[] SetStyles(PrintStyle style) => [ESC, (byte)'!', (byte)((int)style & ~(int)PrintStyle.Italic)];

    /// <summary>GS V 65 n: feeds n lines and cuts the paper fully.</summary>
    public virtual byte[] FullCutAfterFeed(int lineCount) => [GS, (byte)'V', 65, (byte)Math.Clamp(lineCount, 0, 255)];

    /// <summary>GS ( k: model, module size, correction level, store the data, print it.</summary>
    public virtual byte[] PrintQRCode(string data, TwoDimensionCodeType type = TwoDimensionCodeType.QRCODE_MODEL2, Size2DCode size = Size2DCode.NORMAL, CorrectionLevel2DCode correction = CorrectionLevel2DCode.PERCENT_7)
    {
        var payload = Encoding.UTF8.GetBytes(data ?? string.Empty);
        if (payload.Length + 3 > 7092)
        {
            throw new ArgumentException("QR data is too long for GS ( k.", nameof(data));
        }

        var storeLength = payload.Length + 3;
        var bytes = new List<byte>();
        bytes.AddRange([GS, (byte)'(', (byte)'k', 4, 0, 49, 65, (byte)type, 0]);
        bytes.AddRange([GS, (byte)'(', (byte)'k', 3, 0, 49, 67, (byte)size]);
        bytes.AddRange([GS, (byte)'(', (byte)'k', 3, 0, 49, 69, (byte)correction]);
        bytes.AddRange([GS, (byte)'(', (byte)'k', (byte)(storeLength % 256), (byte)(storeLength / 256), 49, 80, 48]);
        bytes.AddRange(payload);
        bytes.AddRange([GS, (byte)'(', (byte)'k', 3, 0, 49, 81, 48]);
        return bytes.ToArray();
    }

    /// <summary>
    /// GS v 0 m xL xH yL yH d1...dk: an uncompressed BMP (1, 8, 24 or 32 bits per pixel) turned into a
    /// 1-bit raster (dark pixels print); normal density when isHiDPI, double width and height otherwise;
    /// narrowed to maxWidth dots when it is positive.
    /// </summary>
    public virtual byte[] PrintImage(byte[] image, bool isHiDPI, bool isLegacy = false, int maxWidth = -1, int color = 1)
    {
        var (width, height, dark) = Bitmap.ReadDarkPixels(image);
        var targetWidth = maxWidth > 0 && width > maxWidth ? maxWidth : width;
        var targetHeight = targetWidth == width ? height : Math.Max(1, height * targetWidth / width);
        var bytesPerRow = (targetWidth + 7) / 8;

        var bytes = new List<byte>(8 + bytesPerRow * targetHeight)
        {
            GS, (byte)'v', (byte)'0', (byte)(isHiDPI ? 0 : 3),
            (byte)(bytesPerRow % 256), (byte)(bytesPerRow / 256),
            (byte)(targetHeight % 256), (byte)(targetHeight / 256)
        };
        for (var y = 0; y < targetHeight; y++)
        {
            var sourceY = y * height / targetHeight;
            for (var column = 0; column < bytesPerRow; column++)
            {
                byte packed = 0;
                for (var bit = 0; bit < 8; bit++)
                {
                    var x = column * 8 + bit;
                    if (x < targetWidth && dark[sourceY, x * width / targetWidth])
                    {
                        packed |= (byte)(0x80 >> bit);
                    }
                }
                bytes.Add(packed);
            }
        }
        return bytes.ToArray();
    }
}

/// <summary>Reads the pixels of an uncompressed Windows BMP.</summary>
internal static class Bitmap
{
    public static (int Width, int Height, bool[,] Dark) ReadDarkPixels(byte[] bmp)
    {
        if (bmp.Length < 54 || bmp[0] != 'B' || bmp[1] != 'M')
        {
            throw new ArgumentException("The image is not a BMP.", nameof(bmp));
        }

        var pixelOffset = BitConverter.ToInt32(bmp, 10);
        var headerSize = BitConverter.ToInt32(bmp, 14);
        var width = BitConverter.ToInt32(bmp, 18);
        var rawHeight = BitConverter.ToInt32(bmp, 22);
        var bitsPerPixel = BitConverter.ToInt16(bmp, 28);
        var compression = BitConverter.ToInt32(bmp, 30);
        if (compression != 0 && compression != 3 || bitsPerPixel is not (1 or 8 or 24 or 32) || width <= 0 || rawHeight == 0)
        {
            throw new NotSupportedException($"BMP with {bitsPerPixel} bits per pixel and compression {compression} is not supported.");
        }

        var height = Math.Abs(rawHeight);
        var paletteOffset = 14 + headerSize;
        var rowSize = (bitsPerPixel * width + 31) / 32 * 4;
        var dark = new bool[height, width];
        for (var row = 0; row < height; row++)
        {
            var y = rawHeight > 0 ? height - 1 - row : row;
            var rowStart = pixelOffset + row * rowSize;
            for (var x = 0; x < width; x++)
            {
                int b, g, r;
                if (bitsPerPixel is 1 or 8)
                {
                    var index = bitsPerPixel == 1 ? (bmp[rowStart + x / 8] >> (7 - x % 8)) & 1 : bmp[rowStart + x];
                    var entry = paletteOffset + index * 4;
                    (b, g, r) = (bmp[entry], bmp[entry + 1], bmp[entry + 2]);
                }
                else
                {
                    var pixel = rowStart + x * (bitsPerPixel / 8);
                    (b, g, r) = (bmp[pixel], bmp[pixel + 1], bmp[pixel + 2]);
                }
                dark[y, x] = (r * 299 + g * 587 + b * 114) / 1000 < 128;
            }
        }
        return (width, height, dark);
    }
}
