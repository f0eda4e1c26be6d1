using System;
namespace Syrilix.ERP.Models.Admin.Product;
/// <summary>Request para solicitar el borrado lógico (desactivación) de un artículo específico.</summary>
public class DeleteProductRequest
{
    /// <summary>Identificador único del artículo especificado en el catálogo interno mediante su GUID.</summary>
    public Guid ProductId { get; set; }
}
/// <summary>Response consolidado que retorna los identificadores y la concurrencia de un artículo en operaciones de baja.</summary>
public class DeleteProductResponse
{
    /// <summary>Identificador único del artículo especificado.</summary>
    public Guid EntityId { get; set; } = Guid.Empty;
    /// <summary>Token de concurrencia que alerta de colisiones concurrentes en el registro del artículo.</summary>
    public uint RowVersion { get; set; } = 0;
}
