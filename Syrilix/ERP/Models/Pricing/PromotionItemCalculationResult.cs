using System;

namespace Syrilix.ERP.Models.Pricing;

/// <summary>
/// Resultado inmutable del cálculo financiero de una promoción comercial aplicada a una línea de producto débito/venta.
/// Expresa el importe bruto, el descuento comercial absoluto, el total neto facturable y la descripción formateada.
/// </summary>
/// <param name="ProductId">ID del producto participante.</param>
/// <param name="Quantity">Cantidad adquirida.</param>
/// <param name="UnitPrice">Precio unitario bruto sin descuentos.</param>
/// <param name="GrossTotal">Importe bruto total sin descuentos aplicados (UnitPrice * Quantity).</param>
/// <param name="DiscountAmount">Monto del descuento comercial concedido.</param>
/// <param name="NetTotal">Total neto final de la línea luego de descontar promociones.</param>
/// <param name="HasExclusivePromotion">Indica si la promoción generó un descuento mayor a cero.</param>
/// <param name="PromotionDescription">Nombre descriptivo comercial generado (ej. "Promo 30%", "Lleve 3 Pague 2").</param>
public record PromotionItemCalculationResult(
    Guid ProductId,
    decimal Quantity,
    decimal UnitPrice,
    decimal GrossTotal,
    decimal DiscountAmount,
    decimal NetTotal,
    bool HasExclusivePromotion,
    string? PromotionDescription
);
