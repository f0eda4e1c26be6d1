/*
 * Product type names kept as string constants whose values equal their names, avoiding repeated
 * literals.
 */
namespace Syrilix.ERP.Models
{
    public static class ProductTypeCode
    {
        public const string RawMaterial = "RawMaterial";
        public const string SemiFinished = "SemiFinished";
        public const string FinishedProduct = "FinishedProduct";
        public const string Kit = "Kit";
        public const string Service = "Service";
    }
}
