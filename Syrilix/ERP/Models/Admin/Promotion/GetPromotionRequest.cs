using System;
namespace Syrilix.ERP.Models.Admin.Promotion;
/// <summary>
/// <para><strong>Intención:</strong> Contrato de entrada para solicitar los detalles completos de un cupón promocional.</para>
/// </summary>
public class GetPromotionRequest
{
    /// <summary>Identificador único del registro de promoción.</summary>
    public Guid PromotionId { get; set; }
}
