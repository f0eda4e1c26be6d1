/*
 * Declares the admin client for import history. It lists entries, optionally filtered by an app
 * code, fetches the detail of one job by its Guid, and records a new entry. Each result is wrapped
 * in ServiceResponse.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Imports;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminImportHistoryClient
{
    Task<ServiceResponse<List<AdminImportHistoryItem>>> GetHistoryAsync(string? appCode = null, string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<AdminImportHistoryDetailDto>> GetDetailAsync(Guid jobId, string? authToken = null, CancellationToken ct = default);
    /// <summary>
    /// Create returns the stored entry as an AdminImportHistoryItem, the same type the history list
    /// holds.
    /// </summary>
    Task<ServiceResponse<AdminImportHistoryItem>> CreateAsync(CreateImportHistoryRequest request, string? authToken = null, CancellationToken ct = default);
}
