namespace Syrilix.ERP.Desk.Helpers;

/// <summary>
/// Helper class for managing unit-specific quantity constraints (decimals vs integers).
/// </summary>
public static class UnitHelper
{
    /// <inheritdoc cref="Models.Shared.UnitHelper.IsFractional"/>
    public static bool IsFractional(string? unitAbbreviationOrName)
        => Models.Shared.UnitHelper.IsFractional(unitAbbreviationOrName);

    /// <inheritdoc cref="Models.Shared.UnitHelper.IsUnit"/>
    public static bool IsUnit(string? unitAbbreviationOrName)
        => Models.Shared.UnitHelper.IsUnit(unitAbbreviationOrName);

    /// <inheritdoc cref="Models.Shared.UnitHelper.FormatQuantity"/>
    public static string FormatQuantity(decimal quantity, string? unitAbbreviationOrName = null)
        => Models.Shared.UnitHelper.FormatQuantity(quantity, unitAbbreviationOrName);

    /// <inheritdoc cref="Models.Shared.UnitHelper.GetStep"/>
    public static decimal GetStep(string? unit)
        => Models.Shared.UnitHelper.GetStep(unit);

    /// <inheritdoc cref="Models.Shared.UnitHelper.GetMin"/>
    public static decimal GetMin(string? unit)
        => Models.Shared.UnitHelper.GetMin(unit);

    /// <inheritdoc cref="Models.Shared.UnitHelper.GetFormat"/>
    public static string GetFormat(string? unit)
        => Models.Shared.UnitHelper.GetFormat(unit);

    /// <inheritdoc cref="Models.Shared.UnitHelper.IsValidQuantity"/>
    public static bool IsValidQuantity(decimal quantity, string? unit)
        => Models.Shared.UnitHelper.IsValidQuantity(quantity, unit);
}
