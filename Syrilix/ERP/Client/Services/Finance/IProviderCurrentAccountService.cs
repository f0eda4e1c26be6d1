/*
 * Declares the client contract for provider current accounts. It covers the balance for one
 * provider and paged search of account movements, each wrapped in a ServiceResponse.
 */
using Syrilix.ERP.Models.Admin.Finance;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Finance;

public interface IProviderCurrentAccountService
{
    Task<ServiceResponse<GetProviderCurrentAccountBalanceResponse>> GetProviderBalanceAsync(Guid providerId, CancellationToken ct = default);
    Task<ServiceResponse<PagedResult<SearchProviderCurrentAccountResponse>>> SearchProviderAccountMovementsAsync(SearchProviderCurrentAccountRequest request, CancellationToken ct = default);
}
