/*
 * Fetches application logs, statistics and categories from the backend through BaseApiService
 * helpers. SearchLogsAsync turns the client's zero-based paging request into the backend's
 * one-based request and posts it. It then maps each returned entry into a LogItem and converts the
 * page number back to zero-based. Failures come back as an error response with no data.
 */
using System.Net.Http;
using System.Net.Http.Json;
using Syrilix.ERP.Models.Log;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services;

public class LogService : BaseApiService, ILogService
{
    public LogService(HttpClient httpClient, IAuthStateService authStateService) 
        : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<PagedResult<LogItem>>> SearchLogsAsync(GetLogsRequest request, CancellationToken ct = default)
    {
        // The page index shifts by one, so index 0 becomes Page 1. Search falls back to SearchTerm
        // when Search is blank.
        var backendRequest = new Syrilix.Admin.Models.Logging.GetLogsRequest
        {
            Page = request.NormalizedPageIndex + 1,
            PageSize = request.NormalizedPageSize,
            Level = request.Level,
            Category = request.Category,
            UserId = request.UserId,
            DateFrom = request.DateFrom,
            DateTo = request.DateTo,
            Search = !string.IsNullOrWhiteSpace(request.Search) ? request.Search : request.SearchTerm
        };

        var response = await PostAsync<Syrilix.Admin.Models.Logging.GetLogsResponse>("logs/search", backendRequest, ct);
        
        // A response with no data is treated as a failure; the message is taken from Error, then
        // Message, then fixed text.
        if (!response.Status || response.Data == null)
        {
            var errorRes = new ServiceResponse<PagedResult<LogItem>>
            {
                Error = response.Error,
                Message = response.Message
            };
            return errorRes.AddError(response.Error?.ErrorMessage ?? response.Message ?? "Error loading logs.");
        }

        // A UserId that does not parse as a Guid becomes null.
        var logs = response.Data.Logs.Select(l => new LogItem
        {
            LogId = l.LogId,
            Level = l.Level,
            Message = l.Message,
            Exception = l.Exception,
            Source = l.Source,
            Category = l.Category,
            UserId = Guid.TryParse(l.UserId, out var uid) ? uid : null,
            RequestPath = l.RequestPath,
            RequestMethod = l.RequestMethod,
            IpAddress = l.IpAddress,
            CreatedAt = l.CreatedAt,
            Properties = l.Properties
        }).ToList();

        // Backend Page 3 becomes PageIndex 2, and a Page of 0 or less is clamped to 0. A PageSize
        // of 0 or less falls back to the requested size.
        var pagedResult = new PagedResult<LogItem>
        {
            Items = logs,
            TotalCount = response.Data.Total,
            PageIndex = Math.Max(0, response.Data.Page - 1),
            PageSize = response.Data.PageSize > 0 ? response.Data.PageSize : request.NormalizedPageSize
        };

        return new ServiceResponse<PagedResult<LogItem>>
        {
            Data = pagedResult
        };
    }

    public async Task<ServiceResponse<GetLogStatsResponse>> GetLogStatsAsync(CancellationToken ct = default)
    {
        return await GetAsync<GetLogStatsResponse>("logs/stats", ct);
    }

    public async Task<ServiceResponse<List<string>>> GetLogCategoriesAsync(CancellationToken ct = default)
    {
        return await GetAsync<List<string>>("logs/categories", ct);
    }
}
