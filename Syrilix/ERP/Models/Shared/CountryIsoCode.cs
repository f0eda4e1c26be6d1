namespace Syrilix.ERP.Models.Shared
{
    /// <summary>
    /// Canonical ISO 3166-1 alpha-2 country codes.
    /// Explicit integer values ensure stable serialization. DO NOT reorder without a DB migration.
    /// </summary>
    public enum CountryIsoCode
    {
        /// <summary>
        /// AR is zero, so an unset or defaulted country reads as Argentina.
        /// </summary>
        AR = 0,
        UY = 1,
        CL = 2,
        BR = 3,
        PY = 4,
        BO = 5,
        PE = 6,
        EC = 7,
        CO = 8,
        VE = 9,
        MX = 10,
        ES = 11
    }
}
