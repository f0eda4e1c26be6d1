/*
 * Client for the audit trail: searching posts a GetAuditTrailRequest to audit/search, and listing
 * entity types is a plain GET. The AuditItem alias makes results use the ERP audit model.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Admin.Models.Audit;
using AuditItem = Syrilix.ERP.Models.Audit.AuditItem;
using System.Net.Http.Json;

namespace Syrilix.Tenant.Client.Services.System;

public class AuditService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), IAuditService
{
    private const string ApiBase = "audit";

    public async Task<ServiceResponse<PagedResult<AuditItem>>> SearchAuditAsync(GetAuditTrailRequest request, CancellationToken ct = default)
        => await PostAsync<PagedResult<AuditItem>>("audit/search", request, ct);

    /// <summary>
    /// Returns the entity type names that can be used to filter an audit search.
    /// </summary>
    public async Task<ServiceResponse<List<string>>> GetEntityTypesAsync(CancellationToken ct = default)
        => await GetAsync<List<string>>("audit/entities", ct);
}
