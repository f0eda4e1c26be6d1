/*
 * Declares the admin client for scheduled reports: listing them, optionally by app code, saving
 * one, toggling one by Guid, and deleting one. Every result is wrapped in ServiceResponse.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Reports;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminScheduledReportClient
{
    Task<ServiceResponse<List<ScheduledReportDto>>> GetScheduledReportsAsync(string? appCode = null, string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<ScheduledReportDto>> SaveScheduledReportAsync(ScheduledReportRequest request, string? authToken = null, CancellationToken ct = default);
    /// <summary>
    /// Toggle needs only the report's Guid and returns the resulting ScheduledReportDto.
    /// </summary>
    Task<ServiceResponse<ScheduledReportDto>> ToggleScheduledReportAsync(Guid id, string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteScheduledReportAsync(Guid id, string? authToken = null, CancellationToken ct = default);
}
