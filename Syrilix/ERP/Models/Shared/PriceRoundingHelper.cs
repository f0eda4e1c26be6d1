using System;

namespace Syrilix.ERP.Models.Shared;

/// <summary>
/// Utilidad para redondear precios a múltiplos del paso elegido.
/// </summary>
public static class PriceRoundingHelper
{
    /// <summary>Pasos comunes que el operador puede elegir en el editor (en pesos).</summary>
    public static readonly decimal[] CommonSteps = [10m, 50m, 100m, 500m, 1000m];

    /// <summary>
    /// Detecta si el precio no es múltiplo del paso o tiene decimales.
    /// Ej. 4237 → true; 4200 / 4300 / 4000 → false.
    /// </summary>
    public static bool NeedsRounding(decimal price, decimal step = 100m)
    {
        // Zero or negative prices never need rounding, and a non-positive step turns the check
        // off.
        if (price <= 0 || step <= 0) return false;
        // The second test matters only with fractional steps, e.g. step 0.5 and price 4.5 gives
        // true.
        return price % step != 0 || price % 1 != 0;
    }

    /// <summary>
    /// Round-up a múltiplo de <paramref name="step"/>.
    /// <c>RoundUp(4237) = 4300</c>, <c>RoundUp(4200) = 4200</c>.
    /// </summary>
    public static decimal RoundUp(decimal price, decimal step = 100m)
    {
        // A non-positive step returns the price unchanged instead of dividing by zero.
        if (step <= 0) return price;
        // Negative prices move toward zero, e.g. RoundUp(-4237) is -4200.
        return Math.Ceiling(price / step) * step;
    }

    /// <summary>
    /// Round-down a múltiplo de <paramref name="step"/>.
    /// <c>RoundDown(7650) = 7600</c>, <c>RoundDown(7600) = 7600</c>.
    /// </summary>
    public static decimal RoundDown(decimal price, decimal step = 100m)
    {
        if (step <= 0) return price;
        // E.g. Floor(42.37) is 42, so 4237 becomes 4200, while negatives move away from zero.
        return Math.Floor(price / step) * step;
    }

    /// <summary>
    /// Round-to-nearest a múltiplo de <paramref name="step"/>.
    /// Empates se alejan de cero.
    /// <c>RoundNearest(7650, 100) = 7700</c>, <c>RoundNearest(7649, 100) = 7600</c>.
    /// </summary>
    public static decimal RoundNearest(decimal price, decimal step = 100m)
    {
        if (step <= 0) return price;
        // Without AwayFromZero, Math.Round uses banker's rounding, which would send 7650 to 7600.
        return Math.Round(price / step, MidpointRounding.AwayFromZero) * step;
    }

    /// <summary>Aplica el modo apropiado en un solo paso.</summary>
    public static decimal Apply(decimal price, RoundingMode mode, decimal step = 100m) => mode switch
    {
        RoundingMode.Up => RoundUp(price, step),
        RoundingMode.Down => RoundDown(price, step),
        RoundingMode.Nearest => RoundNearest(price, step),
        _ => price
    };
}
