/*
 * Two production strategies, Direct and Staged, numbered 1 and 2; 0 names neither.
 */
namespace Syrilix.ERP.Models.Production
{
    public enum ProductionStrategy
    {
        Direct = 1,
        Staged = 2
    }
}
