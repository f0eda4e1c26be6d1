/*
 * Credit note status names held as string constants, each equal to its field name.
 */
namespace Syrilix.ERP.Models.CreditNote
{
    public static class CreditNoteStatus
    {
        public const string None = "None";
        public const string Partial = "Partial";
        public const string Total = "Total";
    }
}
