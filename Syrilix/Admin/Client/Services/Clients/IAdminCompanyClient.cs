/*
 * Declares admin operations on companies. Most methods return plain values rather than a
 * ServiceResponse: a list, a nullable CompanyDto when fetching by Guid, and a bool for create,
 * update and delete.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Companies;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminCompanyClient
{
    Task<List<CompanyDto>> GetCompaniesAsync(string? authToken = null, CancellationToken ct = default);
    Task<CompanyDto?> GetCompanyByIdAsync(Guid id, string? authToken = null, CancellationToken ct = default);
    /// <summary>
    /// This is the only member here wrapped in ServiceResponse, and the only one that takes an
    /// optional tenant id instead of an auth token.
    /// </summary>
    Task<ServiceResponse<string?>> GetPublicNameAsync(Guid? tenantId = null, CancellationToken ct = default);
    Task<bool> CreateCompanyAsync(SaveCompanyRequest request, string? authToken = null, CancellationToken ct = default);
    Task<bool> UpdateCompanyAsync(Guid id, SaveCompanyRequest request, string? authToken = null, CancellationToken ct = default);
    Task<bool> DeleteCompanyAsync(Guid id, string? authToken = null, CancellationToken ct = default);
}
