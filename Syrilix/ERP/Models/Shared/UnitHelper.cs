namespace Syrilix.ERP.Models.Shared;

/// <summary>
/// Helpers para tratar unidades de medida del producto (u, kg, L, etc.) y su
/// paso/mínimo/formato para la cantidad en factura / remito / presupuesto.
/// </summary>
public static class UnitHelper
{
    /// <summary>Set de unidades consideradas fraccionarias (paso 0,001).</summary>
    private static readonly HashSet<string> FractionalUnits = new(StringComparer.OrdinalIgnoreCase)
    {
        "kg", "kilo", "kilogramo", "kilogramos",
        "tn", "tonelada", "toneladas",
        "lt", "l", "litro", "litros",
        "gr", "g", "gramo", "gramos",
        "ml", "mililitro", "mililitros", "cc",
        "km", "kilometro", "kilómetro", "kilometros", "kilómetros",
        "mt", "m", "metro", "metros",
        "cm", "centimetro", "centímetro", "centimetros", "centímetros",
        "mm", "milimetro", "milímetro", "milimetros", "milímetros",
        "m2", "m3", "dm3", "cm3",
    };

    /// <summary>Set de unidades enteras (paso 1): se venden como pieza o caja.</summary>
    private static readonly HashSet<string> IntegerUnits = new(StringComparer.OrdinalIgnoreCase)
    {
        "u", "un", "und", "uni", "unidad", "unidades",
        "unit", "units",
    };

    /// <summary>Devuelve true si la unidad informada no es una unidad entera (kg, L, m, etc.).</summary>
    public static bool IsFractional(string? unit)
    {
        // A blank unit counts as whole pieces. Any other unit not in IntegerUnits is fractional,
        // including abbreviations listed in neither set.
        if (string.IsNullOrWhiteSpace(unit)) return false;
        return !IsUnit(unit);
    }

    /// <summary>Devuelve true si la unidad es estrictamente entera (u, un, und...) o no se informó.</summary>
    public static bool IsUnit(string? unit)
    {
        if (string.IsNullOrWhiteSpace(unit)) return true;
        // Trimmed and case-insensitive, so " UN " matches.
        return IntegerUnits.Contains(unit.Trim());
    }

    /// <summary>
    /// Formatea la cantidad para impresión: enteros sin decimales ("3"),
    /// fraccionarios con 3 decimales ("1,250").
    /// </summary>
    public static string FormatQuantity(decimal quantity, string? unitAbbreviationOrName = null)
    {
        // Si la unidad indica fraccionaria, forzamos 3 decimales aunque el valor sea entero
        // ("1" kg se ve como "1,000").
        if (IsFractional(unitAbbreviationOrName) || (string.IsNullOrWhiteSpace(unitAbbreviationOrName) && quantity % 1 != 0))
        {
            // N3 follows the current culture and adds group separators, e.g. 1234.5 kg prints
            // "1,234.500" in en-US. GetFormat's "0.000" adds none.
            return quantity.ToString("N3");
        }
        // N0 shows no decimals, so 2.5 with unit "u" loses its fraction in print.
        return quantity.ToString("N0");
    }

    /// <summary>
    /// Devuelve el "step" apropiado para un quantity input cuando la unidad es fraccionaria.
    /// 0.001 para kg/L/m, 1 para u/caja/pallet.
    /// </summary>
    public static decimal GetStep(string? unit) => IsFractional(unit) ? 0.001m : 1m;

    /// <summary>
    /// Devuelve el "min" apropiado para el quantity input. 0.001 para
    /// fraccionarias, 1 para unidades enteras (las piezas no se "fraccionan").
    /// </summary>
    public static decimal GetMin(string? unit) => IsFractional(unit) ? 0.001m : 1m;

    /// <summary>Format string estándar de Syrilix ("0.000" o "N0").</summary>
    public static string GetFormat(string? unit) => IsFractional(unit) ? "0.000" : "N0";

    /// <summary>
    /// Valida que la cantidad no tenga decimales si la unidad no es fraccionaria.
    /// </summary>
    public static bool IsValidQuantity(decimal quantity, string? unit)
    {
        // Only the fractional part is checked; zero and negative quantities pass.
        if (!IsFractional(unit) && quantity % 1 != 0) return false;
        return true;
    }
}
