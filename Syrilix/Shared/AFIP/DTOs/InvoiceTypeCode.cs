/*
 * Invoice type codes declared out of numeric order; the values, from 1 to 53 with gaps, are what
 * count, and 0 names none.
 */
namespace Syrilix.Shared.AFIP.DTOs
{
    public enum InvoiceTypeCode
    {
        C = 11,
        NDC = 12,
        NCC = 13,
        RC = 15,
        A = 1,
        NDA = 2,
        NCA = 3,
        B = 6,
        NDB = 7,
        NCB = 8,
        E = 19,
        M = 51,
        NCM = 53
    }
}
