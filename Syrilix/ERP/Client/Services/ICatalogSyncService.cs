using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Service for catalog sync (Products and Clients) from the Server
    /// to the client's local persistence.
    /// </summary>
    public interface ICatalogSyncService
    {
        /// <summary>Gets a value indicating whether a catalog synchronization is currently in progress.</summary>
        bool IsSyncing { get; }

        /// <summary>
        /// Executes data synchronization for all entities (Company, Products, Clients).
        /// </summary>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>ServiceResponse indicating success.</returns>
        Task<ServiceResponse<bool>> SyncAllAsync(CancellationToken ct = default);

        /// <summary>
        /// Forces reload and cache of the product catalog from the server.
        /// </summary>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>ServiceResponse indicating success.</returns>
        Task<ServiceResponse<bool>> SyncProductsAsync(CancellationToken ct = default);

        /// <summary>
        /// Forces reload and cache of the client catalog from the server.
        /// </summary>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>ServiceResponse indicating success.</returns>
        Task<ServiceResponse<bool>> SyncClientsAsync(CancellationToken ct = default);

        /// <summary>
        /// Forces reload and cache of the company/business data from the server.
        /// </summary>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>ServiceResponse indicating success.</returns>
        Task<ServiceResponse<bool>> SyncCompanyAsync(CancellationToken ct = default);
    }
}
