/*
 * Fiscal status values stored as Spanish words, so each constant differs from its field name.
 */
namespace Syrilix.Shared.AFIP
{
    public static class FiscalStatus
    {
        public const string Pending = "Pendiente";
        public const string Authorized = "Autorizado";
        public const string Rejected = "Rechazado";
    }
}
