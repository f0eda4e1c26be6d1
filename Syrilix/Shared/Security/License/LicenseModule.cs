/*
 * Licensed modules as bit flags, each on its own bit, so several combine into one value.
 */
using System;

namespace Syrilix.Shared.Security.License
{
    [Flags]
    public enum LicenseModule
    {
        None = 0,
        Erp = 1,
        Pos = 2,
        Reports = 4,
        Inventory = 8,
        Purchases = 16,
        Sales = 32,
        Production = 64,
        Crm = 128,
        /// <summary>
        /// 255 is the sum of every flag from 1 to 128, so All sets all eight module bits.
        /// </summary>
        All = 255
    }
}
