using System;

namespace Syrilix.Shared.Pricing
{
    /// <summary>
    /// Utilidades para calcular precios de venta e impuestos con máxima precisión financiera.
    /// </summary>
    public static class ProductPricingCalculator
    {
        /// <summary>
        /// Calcula el precio de venta final basándose en el costo con IVA, el IVA, el margen de ganancia y las percepciones/retenciones/IIBB.
        /// </summary>
        /// <param name="costWithIva">Costo del producto (incluyendo IVA).</param>
        /// <param name="ivaDecimal">Tasa de IVA en formato decimal (ej: 0.21).</param>
        /// <param name="profitMarginDecimal">Margen de ganancia bruto rentable en formato decimal (ej: 0.30).</param>
        /// <param name="iibbRateDecimal">Tasa consolidada de impuestos igual/sobre ingresos brutos o percepciones en formato decimal.</param>
        /// <returns>Precio de venta redondeado con IVA incluido.</returns>
        public static decimal CalculateSellingPrice(decimal costWithIva, decimal ivaDecimal, decimal profitMarginDecimal, decimal iibbRateDecimal)
        {
            // Zero or negative cost short-circuits to 0 before any division.
            if (costWithIva <= 0m) return 0m;

            // Asegurar tasas no negativas
            decimal iva = Math.Max(0m, ivaDecimal);
            decimal margin = Math.Max(0m, profitMarginDecimal);
            decimal iibb = Math.Max(0m, iibbRateDecimal);

            // 1. Desglosar IVA del costo para obtener el costo neto real
            decimal netCost = costWithIva / (1m + iva);

            // 2. Calcular divisor combinado de margen e impuestos (IIBB) en formato decimal
            decimal divisor = 1m - margin - iibb;
            decimal netSellingPrice;

            // The threshold keeps the divisor from reaching zero or going negative once margin
            // plus IIBB reaches 0.99. Example: cost 121 with IVA 0.21 gives net 100. Margin 0.30
            // plus IIBB 0.035 gives divisor 0.665, so 100 / 0.665 = 150.376. Multiplied by 1.21
            // that is 181.9549, which rounds to 181.95.
            if (divisor > 0.01m)
            {
                netSellingPrice = netCost / divisor;
            }
            else
            {
                // Protección extrema: usar multiplicador de ganancia directa
                netSellingPrice = netCost * (1m + margin);
            }

            // 3. Aplicar el IVA sobre el precio neto de venta
            decimal finalPrice = netSellingPrice * (1m + iva);

            // Redondeo final a 2 decimales
            decimal finalPriceRounded = Math.Round(finalPrice, 2, MidpointRounding.ToEven);

            // VALIDACIÓN DE LÍMITES MÁXIMOS
            return Math.Clamp(finalPriceRounded, 0m, 999999999.99m);
        }

        /// <summary>
        /// Calcula el costo con IVA máximo permitido basándose en un precio objetivo final y márgenes de impuestos.
        /// </summary>
        public static decimal CalculateCostFromSellingPrice(decimal sellingPriceWithIva, decimal profitMarginDecimal, decimal iibbRateDecimal)
        {
            // Zero or negative price short-circuits to 0.
            if (sellingPriceWithIva <= 0m) return 0m;

            decimal margin = Math.Max(0m, profitMarginDecimal);
            decimal iibb = Math.Max(0m, iibbRateDecimal);
            // Unlike CalculateSellingPrice, this takes no IVA rate and multiplies by the factor.
            // Example: price 100, margin 0.30, IIBB 0.035 gives 100 × 0.665 = 66.50.
            decimal taxedMargin = 1m - (margin + iibb);

            // At or below 0.01 it divides instead. Example: margin 0.8 with IIBB 0.2 gives 100 /
            // 2.0 = 50.
            decimal targetCost = taxedMargin > 0.01m
                ? sellingPriceWithIva * taxedMargin
                : sellingPriceWithIva / (1m + margin + iibb);

            // Rounding is to even, so 10.125 becomes 10.12, not 10.13. The result is capped at
            // 999999999.99.
            return Math.Clamp(Math.Round(targetCost, 2, MidpointRounding.ToEven), 0m, 999999999.99m);
        }

        /// <summary>
        /// Calcula el margen de ganancia efectivo en porcentaje basándose en el costo neto, el precio de venta y las percepciones/IIBB.
        /// </summary>
        /// <returns>Margen de ganancia decimal (ej: 0.25 para 25%).</returns>
        public static decimal CalculateProfitMargin(decimal costWithIva, decimal sellingPriceWithIva, decimal ivaDecimal, decimal iibbRateDecimal)
        {
            // Either non-positive input yields 0, which also keeps the later divisions away from
            // zero.
            if (costWithIva <= 0m || sellingPriceWithIva <= 0m) return 0m;

            decimal iva = Math.Max(0m, ivaDecimal);
            decimal iibb = Math.Max(0m, iibbRateDecimal);

            decimal netCost = costWithIva / (1m + iva);
            decimal netSellingPrice = sellingPriceWithIva / (1m + iva);

            // Guards the cost/price ratio against a near-zero net selling price.
            if (netSellingPrice <= 0.0001m) return 0m;

            // Margen = 1 - IIBB - (Costo Neto / Precio Neto de Venta)
            decimal margin = 1m - iibb - (netCost / netSellingPrice);

            // A price below cost plus IIBB gives a negative margin, which the clamp reports as 0.
            // Example: cost 121, price 181.95, IVA 0.21, IIBB 0.035 gives 0.965 − 100 / 150.372 =
            // 0.29998, which rounds to 0.3000.
            return Math.Clamp(Math.Round(margin, 4, MidpointRounding.ToEven), 0m, 100m);
        }
    }
}
