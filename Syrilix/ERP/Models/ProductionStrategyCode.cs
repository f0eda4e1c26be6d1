/*
 * Two production strategy names, Direct and Staged, as string constants.
 */
namespace Syrilix.ERP.Models
{
    public static class ProductionStrategyCode
    {
        public const string Direct = "Direct";
        public const string Staged = "Staged";
    }
}
