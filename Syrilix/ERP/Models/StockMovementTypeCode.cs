namespace Syrilix.ERP.Models
{
    /// <summary>Codigos canonicos de MovementType. Usas las constantes en nuevo codigo en vez de strings magicos.</summary>
    public static class StockMovementTypeCode
    {
        /// <summary>
        /// Compared as exact strings, so case and spelling must match.
        /// </summary>
        public const string ManualAdjustment = "ManualAdjustment";
        public const string Purchase = "Purchase";
        public const string Sale = "Sale";
        public const string Ticket = "Ticket";
        public const string Budget = "Budget";
        /// <summary>
        /// TransferIn and TransferOut are distinct codes, so filtering on one leaves out the other.
        /// </summary>
        public const string TransferIn = "TransferIn";
        public const string TransferOut = "TransferOut";
        public const string Production = "Production";
        public const string PhysicalInventory = "PhysicalInventory";
        public const string KitExplosion = "KitExplosion";
        public const string Expiration = "Expiration";
    }
}
