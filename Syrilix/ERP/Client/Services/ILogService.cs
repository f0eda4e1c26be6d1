using Syrilix.ERP.Models.Log;
using Syrilix.Shared.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Client service contract for querying the central audit log records.
    /// </summary>
    public interface ILogService
    {
        /// <summary>
        /// Searches central audit logs with pagination and filters.
        /// </summary>
        /// <param name="request">Search criteria.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>ServiceResponse with paginated log list.</returns>
        Task<ServiceResponse<PagedResult<LogItem>>> SearchLogsAsync(GetLogsRequest request, CancellationToken ct = default);

        /// <summary>
        /// Gets aggregate statistics for the central audit logs.
        /// </summary>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>ServiceResponse with statistics dashboard.</returns>
        Task<ServiceResponse<GetLogStatsResponse>> GetLogStatsAsync(CancellationToken ct = default);

        /// <summary>
        /// Gets the available log categories for filter selection.
        /// </summary>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>ServiceResponse with distinct categories list.</returns>
        Task<ServiceResponse<List<string>>> GetLogCategoriesAsync(CancellationToken ct = default);
    }
}
