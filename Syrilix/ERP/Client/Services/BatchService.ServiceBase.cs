/*
 * Client-side HTTP wrapper for the batch endpoints. Each method builds a URL under GetApiPrefix()
 * + "/batch", sends one request through the _http client held by ServiceBase, and passes the reply
 * to the inherited HandleResponse<T> to produce the ServiceResponse. Any exception thrown while
 * building the URL, sending or reading the reply, including a cancellation through ct, is caught.
 * It comes back as a failed response titled as a connection error with code "500" instead of
 * propagating. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Stock.Batch;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Configuration;

namespace Syrilix.ERP.Client.Services
{
    public class BatchService : ServiceBase, IBatchService
    {
        /// <summary>
        /// Both dependencies go straight to ServiceBase; this class adds no fields of its own.
        /// </summary>
        public BatchService(HttpClient http, IConfiguration config) : base(http, config) { }

        public async Task<ServiceResponse<PagedResult<BatchSummaryItem>>> SearchBatchesAsync(SearchBatchRequest request, System.Threading.CancellationToken ct = default)
        {
            try
            {
                // Page and PageSize are always sent, even when zero; the other filters follow only
                // when set. Example: Page=2, PageSize=20, Filter="a b" gives
                // "…/batch?Page=2&PageSize=20&Filter=a%20b".
                var query = new StringBuilder($"{GetApiPrefix()}/batch?Page={request.Page}&PageSize={request.PageSize}");
                // Filter and OrderBy go through Uri.EscapeDataString, so spaces, '&' or '=' inside
                // them stay within their own parameter instead of splitting the query.
                if (!string.IsNullOrEmpty(request.Filter)) query.Append($"&Filter={Uri.EscapeDataString(request.Filter)}");
                if (!string.IsNullOrEmpty(request.OrderBy)) query.Append($"&OrderBy={Uri.EscapeDataString(request.OrderBy)}");
                // The bool prints as "True" or "False"; a null OrderDescending leaves the
                // parameter out altogether.
                if (request.OrderDescending.HasValue) query.Append($"&OrderDescending={request.OrderDescending.Value}");

                var response = await _http.GetAsync(query.ToString(), ct);
                return await HandleResponse<PagedResult<BatchSummaryItem>>(response, ct);
            }
            catch (Exception ex)
            {
                // A null request also ends up here, since reading request.Page throws inside the
                // try.
                return new ServiceResponse<PagedResult<BatchSummaryItem>>(success: false, title: "Error de Conexión", message: ex.Message, code: "500");
            }
        }

        public async Task<ServiceResponse<GetBatchResponse>> GetBatchAsync(Guid id, System.Threading.CancellationToken ct = default)
        {
            try
            {
                var response = await _http.GetAsync($"{GetApiPrefix()}/batch/{id}", ct);
                return await HandleResponse<GetBatchResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<GetBatchResponse>(success: false, title: "Error de Conexión", message: ex.Message, code: "500");
            }
        }

        public async Task<ServiceResponse<SaveBatchResponse>> CreateAsync(SaveBatchRequest request, System.Threading.CancellationToken ct = default)
        {
            try
            {
                var response = await _http.PostAsJsonAsync($"{GetApiPrefix()}/batch", request, ct);
                return await HandleResponse<SaveBatchResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<SaveBatchResponse>(success: false, title: "Error de Conexión", message: ex.Message, code: "500");
            }
        }

        public async Task<ServiceResponse<SaveBatchResponse>> UpdateAsync(Guid id, SaveBatchRequest request, System.Threading.CancellationToken ct = default)
        {
            try
            {
                var response = await _http.PutAsJsonAsync($"{GetApiPrefix()}/batch/{id}", request, ct);
                return await HandleResponse<SaveBatchResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<SaveBatchResponse>(success: false, title: "Error de Conexión", message: ex.Message, code: "500");
            }
        }

        public async Task<ServiceResponse<object>> DeleteAsync(Guid id, System.Threading.CancellationToken ct = default)
        {
            try
            {
                var response = await _http.DeleteAsync($"{GetApiPrefix()}/batch/{id}", ct);
                return await HandleResponse<object>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<object>(success: false, title: "Error de Conexión", message: ex.Message, code: "500");
            }
        }
        /// <summary>
        /// The default of 30 also appears on IBatchService. A call made through the interface uses
        /// the interface's default, so the two values have to change together.
        /// </summary>
        public async Task<ServiceResponse<List<BatchSummaryItem>>> GetExpiringBatchesAsync(int days = 30, System.Threading.CancellationToken ct = default)
        {
            try
            {
                // days is sent as given; no range check happens on the client.
                var response = await _http.GetAsync($"{GetApiPrefix()}/batch/expiring?days={days}", ct);
                return await HandleResponse<List<BatchSummaryItem>>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<List<BatchSummaryItem>>(success: false, title: "Error de Conexión", message: ex.Message, code: "500");
            }
        }

        public async Task<ServiceResponse<List<BatchSummaryItem>>> GetBatchesByProductAsync(Guid productId, System.Threading.CancellationToken ct = default)
        {
            try
            {
                // Unlike SearchBatchesAsync there is no paging here: the whole list for the
                // product comes back in one response.
                var response = await _http.GetAsync($"{GetApiPrefix()}/batch/by-product/{productId}", ct);
                return await HandleResponse<List<BatchSummaryItem>>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<List<BatchSummaryItem>>(success: false, title: "Error de Conexión", message: ex.Message, code: "500");
            }
        }
    }
}
