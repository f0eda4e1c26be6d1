using System;
namespace Syrilix.ERP.Models.Admin.Promotion;
/// <summary>
/// <para><strong>Intención:</strong> Contiene la confirmación backend exitosa tras consolidar una promoción en BD.</para>
/// </summary>
public class SavePromotionResponse
{
    /// <inheritdoc/>
    public Guid EntityId { get; set; } = Guid.Empty;
    /// <inheritdoc/>
    public uint RowVersion { get; set; } = 0;
}
