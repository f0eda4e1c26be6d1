using System;
namespace Syrilix.ERP.Models.Admin.Provider;
/// <summary>Solicitud para eliminación lógica (baja) de un proveedor.</summary>
public class DeleteProviderRequest
{
    /// <summary>Identificador único del proveedor a eliminar.</summary>
    public Guid? ProviderId { get; set; }
}
/// <summary>Respuesta de la eliminación lógica de proveedor.</summary>
public class DeleteProviderResponse
{
    /// <summary>
    /// EntityId starts as Guid.Empty and RowVersion as 0 when they are not set.
    /// </summary>
    public Guid EntityId { get; set; } = Guid.Empty;
    public uint RowVersion { get; set; } = 0;
}
