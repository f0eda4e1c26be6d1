/*
 * Splits a 13-digit scale label into a PLU code and a quantity. Parse rejects input that is not
 * exactly 13 digits or does not start with the configured prefix or "21". It then reads the PLU
 * right after the prefix and the next five digits as the quantity. Every failed check returns a
 * result with IsScaleBarcode false, keeping RawBarcode once the input was non-blank.
 */
using System;
using System.Linq;

namespace Syrilix.Shared.Utils.Common
{
    public class ScaleBarcodeParseResult
    {
        public bool IsScaleBarcode { get; set; }
        public string RawBarcode { get; set; } = string.Empty;
        public int PluCode { get; set; }
        public string PluString { get; set; } = string.Empty;
        public decimal Quantity { get; set; }
        public bool IsPriceBased { get; set; }
    }

    public static class ScaleBarcodeParser
    {
        public static ScaleBarcodeParseResult Parse(string? barcode, string scalePrefix = "20", int pluLength = 5)
        {
            var result = new ScaleBarcodeParseResult();

            if (string.IsNullOrWhiteSpace(barcode))
                return result;

            var clean = barcode.Trim();
            result.RawBarcode = clean;

            if (clean.Length != 13 || !clean.All(char.IsDigit))
                return result;

            string cleanPrefix = string.IsNullOrWhiteSpace(scalePrefix) ? "20" : scalePrefix.Trim();
            bool isPeso = clean.StartsWith(cleanPrefix, StringComparison.Ordinal);
            // A code starting with "21" is always treated as price-based, even when scalePrefix is
            // also "21". In that case the configured prefix length still decides where the PLU
            // starts.
            bool isPrecio = clean.StartsWith("21", StringComparison.Ordinal);

            if (!isPeso && !isPrecio)
                return result;

            int prefixLen = cleanPrefix.Length;

            // Validar longitud total del código para evitar ArgumentOutOfRangeException
            if (clean.Length < prefixLen + pluLength + 5)
                return result;

            string pluStr = clean.Substring(prefixLen, pluLength);
            if (!int.TryParse(pluStr, out int pluCode))
                return result;

            int qtyStart = prefixLen + pluLength;
            // Example with prefix "20" and PLU length 5: "2001234050007" gives PLU 1234 and
            // quantity digits "05000". The trailing digit is not read.
            string qtyStr = clean.Substring(qtyStart, 5);
            if (!decimal.TryParse(qtyStr, out decimal rawQty))
                return result;

            result.IsScaleBarcode = true;
            result.PluCode = pluCode;
            result.PluString = pluStr;
            result.IsPriceBased = isPrecio;

            // The same five digits "05000" give 50.00 for a price-based code but 5.000 for a
            // weight code, because the divisors are 100 and 1000.
            if (isPrecio)
            {
                result.Quantity = rawQty / 100m;
            }
            else
            {
                result.Quantity = rawQty / 1000m;
            }

            return result;
        }
    }
}
