/*
 * Client for the email-account endpoints under "EmailAccount". Listing, fetching by id, saving,
 * deleting and sending a test message each delegate to an inherited BaseApiService helper with the
 * matching HTTP verb and route.
 */
namespace Syrilix.ERP.Client.Services;

using Syrilix.Shared.Messages;
using Syrilix.ERP.Models.Email;
using Syrilix.Shared.Models;

/// <summary>
/// Client service for managing email accounts on the API.
/// </summary>
public class EmailAccountClientService : BaseApiService, IEmailAccountClientService
{
    public EmailAccountClientService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<List<EmailAccountSummaryDto>>> GetAccountsAsync(CancellationToken ct = default)
    {
        return await GetAsync<List<EmailAccountSummaryDto>>("EmailAccount", ct);
    }

    public async Task<ServiceResponse<GetEmailAccountResponse>> GetAccountByIdAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<GetEmailAccountResponse>($"EmailAccount/{id}", ct);
    }

    /// <summary>
    /// Saving is a POST, and it returns the Guid carried in the API's reply.
    /// </summary>
    public async Task<ServiceResponse<Guid>> SaveAccountAsync(SaveEmailAccountRequest request, CancellationToken ct = default)
    {
        return await PostAsync<Guid>("EmailAccount", request, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteAccountAsync(Guid id, CancellationToken ct = default)
    {
        return await DeleteAsync<bool>($"EmailAccount/{id}", ct);
    }

    /// <summary>
    /// The test send is also a POST, to the "test" sub-route, and its result is only a success
    /// flag.
    /// </summary>
    public async Task<ServiceResponse<bool>> SendTestEmailAsync(TestEmailAccountRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>("EmailAccount/test", request, ct);
    }
}
