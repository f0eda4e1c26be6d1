using System;
namespace Syrilix.ERP.Models.Admin.Provider;
/// <summary>Solicitud para obtener un proveedor específico por su identificador.</summary>
public class GetProviderRequest
{
    /// <summary>Identificador único del proveedor a consultar.</summary>
    public Guid? ProviderId { get; set; }
}
