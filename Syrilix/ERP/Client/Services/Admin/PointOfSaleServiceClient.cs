/*
 * Calls the admin point-of-sale routes under one base path to list points of sale, find one by
 * hardware id, save one and delete one. It keeps no state beyond what the base class holds.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Shared.Models;
using Syrilix.Shared.Models.Admin;

namespace Syrilix.ERP.Client.Services.Admin
{
    public class PointOfSaleServiceClient : BaseApiService, IPointOfSaleServiceClient
    {
        private const string BaseUrl = "admin/point-of-sale";

        public PointOfSaleServiceClient(HttpClient httpClient, IAuthStateService authStateService)
            : base(httpClient, authStateService)
        {
        }

        public async Task<ServiceResponse<List<PointOfSaleItem>>> GetPointOfSalesAsync(CancellationToken ct = default)
        {
            return await GetAsync<List<PointOfSaleItem>>(BaseUrl, ct);
        }

        /// <summary>
        /// A null hardwareId becomes an empty segment. The id is percent-escaped so that characters
        /// such as '/' stay inside a single path segment. The result type is nullable, which allows
        /// a response with no matching point of sale.
        /// </summary>
        public async Task<ServiceResponse<PointOfSaleItem?>> GetPointOfSaleByHardwareIdAsync(string hardwareId, CancellationToken ct = default)
        {
            return await GetAsync<PointOfSaleItem?>($"{BaseUrl}/by-hardware/{Uri.EscapeDataString(hardwareId ?? string.Empty)}", ct);
        }

        /// <summary>
        /// Saving posts the request to the base path, and the response carries a Guid. Create and
        /// update both use this one call.
        /// </summary>
        public async Task<ServiceResponse<Guid>> SavePointOfSaleAsync(SavePointOfSaleRequest request, CancellationToken ct = default)
        {
            return await PostAsync<Guid>(BaseUrl, request, ct);
        }

        public async Task<ServiceResponse<bool>> DeletePointOfSaleAsync(Guid id, CancellationToken ct = default)
        {
            return await DeleteAsync<bool>($"{BaseUrl}/{id}", ct);
        }
    }
}
