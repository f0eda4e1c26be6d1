/*
 * Seven sync transform kinds numbered 0 to 6; Direct is zero, so it is the default value.
 */
namespace Syrilix.ERP.Models.Sync.LegacyBridge
{
    public enum SyncTransformType
    {
        Direct = 0,
        PrimaryKeyCorrelation = 1,
        ForeignKeyLookup = 2,
        PercentageScale = 3,
        ComputedCostWithoutIva = 4,
        InvoiceNumberD8 = 5,
        DefaultValue = 6
    }
}
