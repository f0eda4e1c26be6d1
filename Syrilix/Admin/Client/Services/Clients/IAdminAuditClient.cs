using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Audit;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

/// <summary>
/// Cliente para consultar el rastro de auditoría.
/// </summary>
public interface IAdminAuditClient
{
    /// <summary>
    /// Lee eventos de auditoría filtrables por módulo.
    /// </summary>
    Task<ServiceResponse<GetAuditTrailResponse>> GetAuditTrailAsync(GetAuditTrailRequest request, string? authToken = null, CancellationToken ct = default);

    /// <summary>
    /// Lee eventos de auditoría filtrables para búsquedas administrativas.
    /// </summary>
    Task<ServiceResponse<GetAuditTrailResponse>> SearchAuditTrailAsync(GetAuditTrailRequest request, string? authToken = null, CancellationToken ct = default);

    /// <summary>
    /// Obtiene catálogos compactos e indexados para filtros de auditoría.
    /// </summary>
    Task<ServiceResponse<GetAuditLookupsResponse>> GetAuditLookupsAsync(string? authToken = null, CancellationToken ct = default);
}
