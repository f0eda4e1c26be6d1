using System;
namespace Syrilix.ERP.Models.Admin.Provider;
/// <summary>Respuesta tras guardar un proveedor.</summary>
public class SaveProviderResponse
{
    /// <inheritdoc/>
    public Guid EntityId { get; set; } = Guid.Empty;
    /// <inheritdoc/>
    public uint RowVersion { get; set; } = 0;
}
