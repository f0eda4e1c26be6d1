namespace Syrilix.ERP.Models.Pricing;

/// <summary>
/// Agrupación consolidada y resumida de los descuentos promocionales aplicados a lo largo de todos los ítems del ticket,
/// utilizada por el POS para mostrar los ahorros por campaña.
/// </summary>
/// <param name="PromotionName">Nombre de la promoción o descripción de la campaña.</param>
/// <param name="TotalDiscount">Ahorro financiero total obtenido en dicha campaña.</param>
/// <param name="ItemsCount">Sumatoria de unidades que participaron en dicha campaña.</param>
/// <param name="TotalGrossAmount">Importe bruto total de las líneas de dicha campaña.</param>
public record PromotionSummaryGroup(
    string PromotionName,
    decimal TotalDiscount,
    decimal ItemsCount,
    decimal TotalGrossAmount
);
