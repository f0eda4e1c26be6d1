/*
 * Client for payment provider records on the PaymentProvider routes: paged search through
 * QueryAsync, read by id, save and delete. Each returns the server's typed response wrapped in
 * ServiceResponse. Save posts to the collection route with no id in the path, so the request body
 * alone describes the record.
 */
using Syrilix.ERP.Models.Admin.PaymentProvider;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{

public class PaymentProviderService : BaseApiService, IPaymentProviderService
{
    public PaymentProviderService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<PagedResult<PaymentProviderSummaryDto>>> SearchPaymentProvidersAsync(SearchPaymentProviderRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<PaymentProviderSummaryDto>>("PaymentProvider/search", request, ct);
    }

    public async Task<ServiceResponse<GetPaymentProviderResponse>> GetPaymentProviderAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<GetPaymentProviderResponse>($"PaymentProvider/{id}", ct);
    }

    public async Task<ServiceResponse<SavePaymentProviderResponse>> SavePaymentProviderAsync(SavePaymentProviderRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SavePaymentProviderResponse>("PaymentProvider", request, ct);
    }

    /// <summary>
    /// Delete returns a typed response object, unlike the delete calls in these clients that return
    /// a bool or object.
    /// </summary>
    public async Task<ServiceResponse<DeletePaymentProviderResponse>> DeletePaymentProviderAsync(Guid id, CancellationToken ct = default)
    {
        return await DeleteAsync<DeletePaymentProviderResponse>($"PaymentProvider/{id}", ct);
    }
}
}
