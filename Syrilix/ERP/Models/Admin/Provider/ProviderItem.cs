using System;
namespace Syrilix.ERP.Models.Admin.Provider;
/// <summary>Item de proveedor para el listado (resultado de consulta).</summary>
public class ProviderItem
{
    /// <summary>
    /// Every property is init-only, so an item cannot change after creation.
    /// </summary>
    public Guid ProviderId { get; init; }
    public string Name { get; init; } = string.Empty;
    public string Cuit { get; init; } = string.Empty;
    public string? Phone { get; init; }
    public bool Active { get; init; }
    public decimal Balance { get; init; }
}
