/*
 * Builds the two dashboard GET routes from a timezone offset and an optional document type, then
 * passes them to the inherited GetAsync.
 */
using Syrilix.ERP.Models.Query;
using Syrilix.Shared.Models;


namespace Syrilix.ERP.Client.Services
{
    public class QueryService : BaseApiService, IQueryService
    {
        public QueryService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
        {
        }

        public Task<ServiceResponse<DashboardDataResponse>> GetDashboardDataAsync(int timezoneOffset = 0, int? docType = null, CancellationToken ct = default)
        {
            // The offset is always written, even at its default of 0, while docType is added only
            // when it has a value: offset -180 with no docType gives
            // query/dashboard?timezoneOffset=-180, and with docType 2 it ends in &docType=2.
            return GetAsync<DashboardDataResponse>($"query/dashboard?timezoneOffset={timezoneOffset}{(docType.HasValue ? $"&docType={docType.Value}" : "")}", ct);
        }

        public Task<ServiceResponse<HomeDashboardResponse>> GetHomeDashboardAsync(int timezoneOffset = 0, int? docType = null, CancellationToken ct = default)
        {
            return GetAsync<HomeDashboardResponse>($"query/dashboard/home?timezoneOffset={timezoneOffset}{(docType.HasValue ? $"&docType={docType.Value}" : "")}", ct);
        }
    }
}
