/*
 * Data-only response with a company's shipping settings: store pickup, default cost and package
 * size, and the Zipnova-prefixed integration fields. Its defaults repeat those of StoreConfig and
 * SaveStoreShippingConfigRequest as separate literals, so changing a default in one class does not
 * change it in the others.
 */
using System;
using Syrilix.ERP.Models.Store;
using Syrilix.Shared.Serialization;

// <nullable enable="fully" />

namespace Syrilix.ERP.Models.Store.StoreShippingConfig
{
    /// <summary>
    /// Local shipping configuration data response.
    /// </summary>
    public class GetStoreShippingConfigResponse
    {
        public Guid CompanyId { get; set; }
        public bool AllowStorePickup { get; set; } = true;
        public string PickupReadyLeadTime { get; set; } = "Disponible 1 hora después de confirmado el pedido";
        public string ScheduleTimeSlots { get; set; } = "Retirar 1 hora después de confirmado, Mañana (09:00 a 13:00 hs), Tarde (14:00 a 18:00 hs), Coordinar horario con el vendedor";
        public decimal? FreeShippingThreshold { get; set; }
        /// <summary>
        /// This property has no initializer, so it starts at 0, while the package defaults beside
        /// it start at 1000 g and 15 cm.
        /// </summary>
        public decimal DefaultShippingCost { get; set; }
        public bool AllowCoordinateShipping { get; set; } = true;
        public decimal DefaultPackageWeightGrams { get; set; } = 1000m;
        public decimal DefaultPackageHeightCm { get; set; } = 15m;
        public decimal DefaultPackageWidthCm { get; set; } = 15m;
        public decimal DefaultPackageLengthCm { get; set; } = 15m;

        public bool ZipnovaEnabled { get; set; }
        public string? ZipnovaAccountId { get; set; }
        public string? ZipnovaOriginId { get; set; }
        public string? ZipnovaOriginZipCode { get; set; }
        [Sensitive]
        public string? ZipnovaApiToken { get; set; }

        [Sensitive]
        public string? ZipnovaApiSecret { get; set; }
        /// <summary>
        /// A separate flag. Nothing in this class ties it to ZipnovaApiSecret, so whoever fills the
        /// response must set each one.
        /// </summary>
        public bool HasZipnovaApiSecret { get; set; }
        public decimal? ZipnovaFreeShippingThreshold { get; set; }
    }
}
