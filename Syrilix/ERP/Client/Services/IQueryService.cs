/*
 * Declares the calls that fetch dashboard data. Each takes a timezone offset that defaults to 0
 * and an optional document type that stays null when not given.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Query;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services;

public interface IQueryService
{
    Task<ServiceResponse<DashboardDataResponse>> GetDashboardDataAsync(int timezoneOffset = 0, int? docType = null, CancellationToken ct = default);
    Task<ServiceResponse<HomeDashboardResponse>> GetHomeDashboardAsync(int timezoneOffset = 0, int? docType = null, CancellationToken ct = default);
}
