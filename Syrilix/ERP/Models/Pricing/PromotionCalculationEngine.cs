using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.ERP.Models.Pricing;

/// <summary>
/// Motor centralizado para la evaluación y cálculo financiero de reglas promocionales comerciales.
/// Calcula totales y descuentos de productos de manera independiente de la persistencia de datos.
/// </summary>
public static class PromotionCalculationEngine
{
    /// <summary>
    /// Evalúa los parámetros de una línea de producto y devuelve el objeto inmutable de cálculo del descuento promocional resultante.
    /// Maneja:
    /// - Descuento porcentual sobre la segunda unidad (SecondUnitDiscount).
    /// - Combos comerciales (Lleve X Pague Y) (BuyXPayY).
    /// - Descuento por porcentaje general para los demás tipos de promoción.
    /// </summary>
    public static PromotionItemCalculationResult Evaluate(PromotionItemEvaluationContext ctx)
    {
        decimal grossTotal = ctx.Quantity * ctx.UnitPrice;

        if (!ctx.IsPromo || ctx.Quantity <= 0 || ctx.UnitPrice <= 0)
        {
            return new PromotionItemCalculationResult(
                ctx.ProductId,
                ctx.Quantity,
                ctx.UnitPrice,
                grossTotal,
                0m,
                grossTotal,
                false,
                null
            );
        }

        decimal rawDiscountPercent = ctx.DiscountPercent ?? 0m;
        decimal discountRate = rawDiscountPercent / 100m;

        PromotionType promoType = ctx.PromotionType ?? PromotionType.Percentage;

        var (rawDiscountAmount, descriptiveName) = promoType switch
        {
            PromotionType.SecondUnitDiscount => CalculateSecondUnitDiscount(ctx.Quantity, ctx.UnitPrice, discountRate, ctx.PromotionName),
            PromotionType.BuyXPayY => CalculateBuyXPayYDiscount(ctx.Quantity, ctx.UnitPrice, ctx.BuyQuantity, ctx.PayQuantity, ctx.PromotionName),
            _ => (grossTotal * discountRate, !string.IsNullOrWhiteSpace(ctx.PromotionName) ? ctx.PromotionName : $"Promo {(discountRate * 100m):G29}%")
        };

        decimal finalDiscountAmount = Math.Round(Math.Max(0m, Math.Min(grossTotal, rawDiscountAmount)), 2, MidpointRounding.ToEven);
        decimal netTotal = grossTotal - finalDiscountAmount;

        return new PromotionItemCalculationResult(
            ctx.ProductId,
            ctx.Quantity,
            ctx.UnitPrice,
            grossTotal,
            finalDiscountAmount,
            netTotal,
            finalDiscountAmount > 0m,
            descriptiveName
        );
    }

    /// <summary>
    /// Aplica la promoción comercial sobre una fila mutable de detalle de producto.
    /// Recalcula el monto del descuento y propaga el nombre descriptivo utilizado.
    /// </summary>
    public static void ApplyPromotion(ProductModel item)
    {
        if (item == null) return;

        if (!item.IsPromo)
        {
            item.PromoDiscountAmount = 0m;
            item.PromoDescription = null;
            return;
        }

        var context = new PromotionItemEvaluationContext(
            item.ProductId,
            item.Quantity,
            item.Price,
            item.IsPromo,
            item.PromotionType,
            item.PromotionDiscountPercent,
            item.PromotionBuyQuantity,
            item.PromotionPayQuantity,
            item.PromotionName
        );

        PromotionItemCalculationResult result = Evaluate(context);

        item.PromoDiscountAmount = result.DiscountAmount;
        item.PromoDescription = result.PromotionDescription;

        // Si la línea no tiene nombre de promoción, se toma la descripción calculada
        if (string.IsNullOrWhiteSpace(item.PromotionName) && !string.IsNullOrWhiteSpace(result.PromotionDescription))
        {
            item.PromotionName = result.PromotionDescription;
        }
    }

    /// <summary>
    /// Agrupa y consolida promociones de productos para generar el bloque resumen financiero del POS.
    /// </summary>
    public static List<PromotionSummaryGroup> SummarizePromotions(IEnumerable<ProductModel> items)
    {
        if (items == null) return new List<PromotionSummaryGroup>();

        return items
            .Where(x => (x.IsPromo || !string.IsNullOrWhiteSpace(x.PromotionName)) && x.PromoDiscountAmount > 0)
            .GroupBy(x => !string.IsNullOrWhiteSpace(x.PromotionName) ? x.PromotionName : (!string.IsNullOrWhiteSpace(x.PromoDescription) ? x.PromoDescription! : "Promoción Comercial"))
            .Select(g => new PromotionSummaryGroup(
                g.Key,
                Math.Round(g.Sum(x => x.PromoDiscountAmount), 2, MidpointRounding.ToEven),
                g.Sum(x => x.Quantity),
                Math.Round(g.Sum(x => x.Price * x.Quantity), 2, MidpointRounding.ToEven)
            ))
            .Where(g => g.TotalDiscount > 0)
            .OrderByDescending(g => g.TotalDiscount)
            .ToList();
    }

    /// <summary>
    /// Calcula el descuento porcentual aplicado a cada segunda unidad.
    /// Ejemplo: comprar 2 unidades bonifica la segunda con el porcentaje indicado.
    /// </summary>
    private static (decimal Discount, string Description) CalculateSecondUnitDiscount(decimal quantity, decimal unitPrice, decimal discountRate, string? promoName)
    {
        int bonifiedUnits = (int)(quantity / 2m);

        if (bonifiedUnits <= 0)
        {
            decimal pctNoUnits = discountRate * 100m;
            return (0m, !string.IsNullOrWhiteSpace(promoName) ? promoName! : $"2da unidad al {pctNoUnits:G29}% (falta 1 unidad)");
        }

        decimal totalDiscount = bonifiedUnits * (unitPrice * discountRate);

        string name = string.IsNullOrWhiteSpace(promoName)
            ? $"2da unidad al {(discountRate * 100m):G29}% ({bonifiedUnits} {(bonifiedUnits == 1 ? "unidad bonificada" : "unidades bonificadas")})"
            : promoName!;

        return (totalDiscount, name);
    }

    /// <summary>
    /// Calcula descuentos tipo Combo o N x M preestablecidos comercialmente (ej: Lleve 3 Pague 2).
    /// </summary>
    private static (decimal Discount, string Description) CalculateBuyXPayYDiscount(decimal quantity, decimal unitPrice, int? buyQty, int? payQty, string? promoName)
    {
        int b = buyQty ?? 0;
        int p = payQty ?? 0;

        if (b <= 0 || p <= 0 || b <= p)
        {
            return (0m, promoName ?? "Promoción NxM");
        }

        int bundles = (int)(quantity / b);
        if (bundles <= 0)
        {
            return (0m, !string.IsNullOrWhiteSpace(promoName) ? promoName! : $"Lleve {b} Pague {p} (faltan {b - (int)quantity} unidades)");
        }

        int freeUnitsPerBundle = b - p;
        int totalFreeUnits = bundles * freeUnitsPerBundle;
        decimal totalDiscount = totalFreeUnits * unitPrice;

        string name = string.IsNullOrWhiteSpace(promoName)
            ? $"Lleve {b} Pague {p} ({totalFreeUnits} {(totalFreeUnits == 1 ? "unidad gratis" : "unidades gratis")})"
            : promoName!;

        return (totalDiscount, name);
    }
}
