using System;
using System.Collections.Generic;
using Syrilix.Shared.Entities;

namespace Syrilix.ERP.Models.Shared
{
    public class ProductModel
    {
        public Guid ProductId { get; set; }
        public Guid? SaleOrderProductId { get; set; }
        public int ProductCode { get; set; }
        public String Description { get; set; } = null!;
        public String Size { get; set; } = null!;
        public String Color { get; set; } = null!;
        public string Barcode { get; set; } = string.Empty;
        public int Seq { get; set; }
        public decimal Quantity { get; set; }
        public decimal TaxRate { get; set; }
        public decimal Price { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal SurchargePercent { get; set; }
        public bool IsExempt { get; set; }
        public bool IsPromo { get; set; }
        public PromotionType? PromotionType { get; set; }
        public decimal? PromotionDiscountPercent { get; set; }
        public int? PromotionBuyQuantity { get; set; }
        public int? PromotionPayQuantity { get; set; }
        public string UnitAbbreviation { get; set; } = string.Empty;
        public string? PromotionName { get; set; }
        public decimal PromoDiscountAmount { get; set; }
        public string? PromoDescription { get; set; }
        public bool IsService { get; set; }
        public List<Guid> SerialNumberIds { get; set; } = [];
        public Guid? BatchId { get; set; }

        /// <summary>
        /// IVA del renglón: <see cref="NetAmount"/> × tasa%; cero si el renglón es exento.
        /// </summary>
        public decimal TaxAmount
            => IsExempt ? 0m : NetAmount * (TaxRate / 100m);

        /// <summary>
        /// Total del renglón = neto + IVA,
        /// con redondeo bancario a 2 decimales.
        /// </summary>
        public decimal TotalLine => decimal.Round(NetAmount + TaxAmount, 2, MidpointRounding.ToEven);

        /// <summary>
        /// Strips tax from a tax-included promo amount: 12.10 at 21% becomes 10.
        /// </summary>
        private decimal PromoNetDiscount =>
            !IsExempt && TaxRate != 0
                ? PromoDiscountAmount / (1 + (TaxRate / 100m))
                : PromoDiscountAmount;
        /// <summary>
        /// Descuento del renglón calculado sobre el bruto sin IVA:
        /// (precio × cantidad sin IVA) × (descuento / 100). Si hay descuento de
        /// promoción se usa su parte sin IVA; en renglones de promoción sin monto es cero.
        /// </summary>
        private decimal DiscountAmount =>
            PromoDiscountAmount > 0
                ? PromoNetDiscount
                : IsPromo
                    ? 0
                    : RawNetTotal * (DiscountPercent / 100m);


        /// <summary>
        /// Treats Price as tax-included. Exempt or zero-rate lines take it as net, e.g. 121 × 2 at
        /// 21% gives 200.
        /// </summary>
        private decimal RawNetTotal
            => (IsExempt || TaxRate == 0)
                ? Price * Quantity
                : (Price * Quantity) / (1 + (TaxRate / 100m));

        /// <summary>
        /// Applied on the net before discount, even on promo lines.
        /// </summary>
        private decimal SurchargeAmount => RawNetTotal * (SurchargePercent / 100);

        /// <summary>
        /// Descuento del renglón calculado sobre el precio con IVA:
        /// (precio × cantidad) × (descuento / 100), o el monto de promoción si lo hay.
        /// </summary>
        public decimal DiscountAmountWhitTax =>
            PromoDiscountAmount > 0
                ? PromoDiscountAmount
                : IsPromo
                    ? 0
                    : (Price * Quantity) * (DiscountPercent / 100m);

        /// <summary>
        /// Computed on the tax-included gross: 242 at 5% gives 12.10. It ignores IsPromo.
        /// </summary>
        public decimal SurchargeAmountWhitTax => (Price * Quantity) * (SurchargePercent / 100);
        /// <summary>
        /// Example: Price 121, Quantity 2, TaxRate 21, DiscountPercent 10 gives RawNetTotal 200,
        /// discount 20, NetAmount 180, TaxAmount 37.80 and TotalLine 217.80. Only TotalLine is
        /// rounded.
        /// </summary>
        public decimal NetAmount => RawNetTotal - DiscountAmount + SurchargeAmount;
    }
}
