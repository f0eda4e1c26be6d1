/*
 * Three duplicate detection kinds numbered 1 to 3, so the default value 0 names none of them.
 */
namespace Syrilix.ERP.Models.Admin.Product
{
    public enum DuplicateDetectionType
    {
        Barcode = 1,
        ExactName = 2,
        NormalizedName = 3
    }
}
