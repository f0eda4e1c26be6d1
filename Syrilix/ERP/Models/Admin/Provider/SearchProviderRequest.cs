using System;
using Syrilix.Shared.Models;
namespace Syrilix.ERP.Models.Admin.Provider;
/// <summary>Solicitud para búsqueda paginada y filtrada de proveedores.</summary>
public class SearchProviderRequest : PagedRequest
{
    /// <summary>Filtro por nombre (coincidencia parcial).</summary>
    public string? Name { get; init; }
    /// <summary>Filtro por CUIT o CUIL.</summary>
    public string? Cuit { get; init; }
    /// <summary>Filtro por identificador de ciudad.</summary>
    public Guid? CityId { get; init; }
    /// <summary>Filtro por identificador de provincia/estado.</summary>
    public Guid? StateId { get; init; }
    /// <summary>Filtro para mostrar solo activos o inactivos.</summary>
    public bool? Active { get; init; }
    /// <summary>
    /// Nullable and init-only like the other filters. It stays unset unless the caller gives a
    /// value.
    /// </summary>
    public bool? OnlyDebtors { get; init; }
}
