/*
 * Thin client for the delivery-note API. Each create, update, delete, get, search and conversion
 * method forwards its request to an inherited BaseApiService helper with a route under
 * "deliverynotes" and passes the cancellation token through. Only GeneratePdfAsync calls
 * HttpClient directly, and it returns raw bytes instead of a ServiceResponse.
 */
namespace Syrilix.ERP.Client.Services;

using Syrilix.Shared.Messages;
using Syrilix.ERP.Models.Sales.DeliveryNote;
using Syrilix.Shared.Models;
using System.Net.Http.Json;

public class DeliveryNoteService : BaseApiService, IDeliveryNoteService
{
    public DeliveryNoteService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService) { }

    // ✅ CREAR
    public async Task<ServiceResponse<SaveDeliveryNoteRequest>> CreateAsync(SaveDeliveryNoteRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SaveDeliveryNoteRequest>("deliverynotes", request, ct);
    }

    // ✅ ACTUALIZAR
    public async Task<ServiceResponse<SaveDeliveryNoteRequest>> UpdateAsync(SaveDeliveryNoteRequest request, CancellationToken ct = default)
    {
        return await PutAsync<SaveDeliveryNoteRequest>("deliverynotes", request, ct);
    }

    // ✅ ELIMINAR
    public async Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default)
    {
        // Calls the inherited generic DeleteAsync<bool>. The explicit type argument and the string
        // route select that overload, so this Guid method does not call itself.
        return await DeleteAsync<bool>($"deliverynotes/{id}", ct);
    }

    // ✅ OBTENER
    public async Task<ServiceResponse<GetDeliveryNoteResponse>> GetAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<GetDeliveryNoteResponse>($"deliverynotes/{id}", ct);
    }

    // ✅ BUSCAR
    public async Task<ServiceResponse<PagedResult<DeliveryNoteSummaryDto>>> SearchDeliveryNotesAsync(SearchDeliveryNoteRequest request, CancellationToken ct = default)
    {
        // The search criteria go to the inherited QueryAsync helper, and the result comes back as
        // a PagedResult of summaries.
        return await QueryAsync<PagedResult<DeliveryNoteSummaryDto>>("deliverynotes/search", request, ct);
    }

    // ✅ POST nuevo: converte un PDV en remito pre-poblado
    public async Task<ServiceResponse<SaveDeliveryNoteRequest>> CreateFromSaleOrderAsync(Guid saleOrderId, CancellationToken ct = default)
    {
        // The body is null, so the sale-order id in the route is the only input. The reply has the
        // same type that CreateAsync and UpdateAsync accept.
        return await PostAsync<SaveDeliveryNoteRequest>($"deliverynotes/from-order/{saleOrderId}", null, ct);
    }

    // ✅ GENERAR PDF
    public async Task<byte[]?> GeneratePdfAsync(Guid id, CancellationToken ct = default)
    {
        try
        {
            var response = await HttpClient.GetAsync($"deliverynotes/{id}/pdf", ct);
            // A non-success status yields null. The catch below also turns any exception,
            // including cancellation through ct, into null, so the result cannot show what went
            // wrong.
            return response.IsSuccessStatusCode
                ? await response.Content.ReadAsByteArrayAsync(ct)
                : null;
        }
        catch
        {
            return null;
        }
    }
}
