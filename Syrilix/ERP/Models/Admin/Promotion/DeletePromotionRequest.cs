using System;
namespace Syrilix.ERP.Models.Admin.Promotion;
/// <summary>
/// <para>
/// <strong>Intención:</strong> Contrato de entrada para la desactivación lógica segura de una promoción.
/// </para>
/// <para>
/// <strong>Descripción:</strong> Requiere guardar la <see cref="RowVersion"/> original obtenida durante la carga
/// en fronted para certificar que ningún otro terminal ha editado o pausado esta campaña.
/// </para>
/// </summary>
public class DeletePromotionRequest
{
    /// <summary>Identificador único del registro a inactivar.</summary>
    public Guid PromotionId { get; set; }
    /// <summary>Token de concurrencia optimista.</summary>
    public uint RowVersion { get; set; }
}
