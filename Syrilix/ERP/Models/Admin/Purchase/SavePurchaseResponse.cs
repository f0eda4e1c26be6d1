using System;
namespace Syrilix.ERP.Models.Admin.Purchase;
/// <summary>
/// <para><strong>Intención:</strong> Contiene los resultados retornados gracias a la grabación de una factura.</para>
/// </summary>
public class SavePurchaseResponse
{
    /// <inheritdoc/>
    public Guid EntityId { get; set; } = Guid.Empty;
    /// <inheritdoc/>
    public uint RowVersion { get; set; } = 0;
}
