/*
 * Client calls for a customer's current account: balance, paged movement search, pending invoices
 * and payment registration. The per-customer reads put the client Guid in the route and use
 * GetAsync. Search passes its request object to QueryAsync. The payment posts its request and gets
 * back only a bool flag inside the ServiceResponse.
 */
using Syrilix.ERP.Models.Admin.Finance;
using System.Net.Http.Json;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Err = Syrilix.Shared.Messages.Err.Net;

namespace Syrilix.ERP.Client.Services.Finance;

public class CustomerAccountService : BaseApiService, ICustomerAccountService
{
    public CustomerAccountService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<GetCustomerAccountBalanceResponse>> GetCustomerBalanceAsync(Guid clientId, CancellationToken ct = default)
    {
        return await GetAsync<GetCustomerAccountBalanceResponse>($"CustomerAccount/{clientId}/balance", ct);
    }

    public async Task<ServiceResponse<PagedResult<SearchCustomerAccountResponse>>> SearchCustomerAccountMovementsAsync(SearchCustomerAccountRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<SearchCustomerAccountResponse>>("CustomerAccount/search", request, ct);
    }

    public async Task<ServiceResponse<List<GetPendingInvoicesResponse>>> GetPendingInvoicesAsync(Guid clientId, CancellationToken ct = default)
    {
        // The result is a List rather than a PagedResult, so this call takes no paging parameters.
        return await GetAsync<List<GetPendingInvoicesResponse>>($"CustomerAccount/{clientId}/pending-invoices", ct);
    }

    public async Task<ServiceResponse<bool>> RegisterPaymentAsync(RegisterCustomerPaymentRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>("CustomerAccount/payment", request, ct);
    }
}
