/*
 * Client calls for cash register movements: paged search, manual entries, the list of payment ways
 * and a PDF of the searched movements. Search goes through QueryAsync, writes and the download go
 * through POST helpers, and the lookup goes through GetAsync.
 */
using Syrilix.ERP.Models.Admin.Finance;
using System.Net.Http.Json;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Err = Syrilix.Shared.Messages.Err.Net;

namespace Syrilix.ERP.Client.Services.Finance;

public class CashRegisterService : BaseApiService, ICashRegisterService
{
    public CashRegisterService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<PagedResult<SearchCashRegisterResponse>>> SearchCashMovementsAsync(SearchCashRegisterRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<SearchCashRegisterResponse>>("CashRegister/search", request, ct);
    }

    public async Task<ServiceResponse<bool>> SaveManualCashMovementAsync(SaveManualCashMovementRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>("CashRegister/manual", request, ct);
    }

    public async Task<ServiceResponse<List<PaymentWayDto>>> GetPaymentWaysAsync(bool? allowCustomer = null, bool? allowProvider = null, CancellationToken ct = default)
    {
        var url = "CashRegister/payment-ways";
        var queryParams = new List<string>();
        // Each filter is appended only when set, and a bool formats as True or False. For example,
        // allowCustomer true with allowProvider null gives
        // CashRegister/payment-ways?allowCustomer=True.
        if (allowCustomer.HasValue) queryParams.Add($"allowCustomer={allowCustomer.Value}");
        if (allowProvider.HasValue) queryParams.Add($"allowProvider={allowProvider.Value}");
        
        // With both filters null, no question mark is added.
        if (queryParams.Any()) url += "?" + string.Join("&", queryParams);
        
        return await GetAsync<List<PaymentWayDto>>(url, ct);
    }

    public async Task<byte[]?> GetMovementsPdfAsync(SearchCashRegisterRequest request, CancellationToken ct = default)
    {
        // Any exception from the download becomes null, so null is the only failure signal callers
        // get and it carries no reason.
        try {
            return await PostAndDownloadAsync("CashRegister/movements/pdf", request, ct);
        } catch {
            return null;
        }
    }
}
