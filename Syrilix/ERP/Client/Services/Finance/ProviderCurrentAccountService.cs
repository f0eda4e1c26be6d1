/*
 * Client calls for a provider's current account, mirroring the customer side with a balance read
 * and a paged movement search. The balance read puts the provider Guid in the route and uses
 * GetAsync, while the search passes its request to QueryAsync. Both return the helper's
 * ServiceResponse unchanged.
 */
using Syrilix.ERP.Models.Admin.Finance;
using System.Net.Http.Json;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Err = Syrilix.Shared.Messages.Err.Net;

namespace Syrilix.ERP.Client.Services.Finance;

public class ProviderCurrentAccountService : BaseApiService, IProviderCurrentAccountService
{
    public ProviderCurrentAccountService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<GetProviderCurrentAccountBalanceResponse>> GetProviderBalanceAsync(Guid providerId, CancellationToken ct = default)
    {
        return await GetAsync<GetProviderCurrentAccountBalanceResponse>($"ProviderCurrentAccount/{providerId}/balance", ct);
    }

    public async Task<ServiceResponse<PagedResult<SearchProviderCurrentAccountResponse>>> SearchProviderAccountMovementsAsync(SearchProviderCurrentAccountRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<SearchProviderCurrentAccountResponse>>("ProviderCurrentAccount/search", request, ct);
    }
}
