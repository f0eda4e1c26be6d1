/*
 * Client for terms templates. It offers search, get, save and delete under terms-template, plus a
 * lookup of the latest active template for an app code with an optional plan filter.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.Terms;

namespace Syrilix.Tenant.Client.Services.System;

public class TermsTemplateClientService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), ITermsTemplateClientService
{
    private const string ApiBase = "terms-template";

    public async Task<ServiceResponse<PagedResult<TermsTemplateItem>>> SearchTermsTemplatesAsync(SearchTermsTemplateRequest request, CancellationToken ct = default)
        => await PostAsync<PagedResult<TermsTemplateItem>>($"{ApiBase}/search", request, ct);

    public async Task<ServiceResponse<TermsTemplateItem>> GetTermsTemplateAsync(Guid id, CancellationToken ct = default)
        => await GetAsync<TermsTemplateItem>($"{ApiBase}/{id}", ct);

    /// <summary>
    /// Create and update share one POST to the base route, which returns the template's Guid.
    /// </summary>
    public async Task<ServiceResponse<Guid>> SaveTermsTemplateAsync(SaveTermsTemplateRequest request, CancellationToken ct = default)
        => await PostAsync<Guid>(ApiBase, request, ct);

    public async Task<ServiceResponse<bool>> DeleteTermsTemplateAsync(Guid id, CancellationToken ct = default)
        => await DeleteAsync<bool>($"{ApiBase}/{id}", ct);

    /// <summary>
    /// For appCode "sales" with no plan the route is terms-template/latest/sales. With a plan,
    /// ?planId= and the Guid are appended, and a Guid needs no escaping. appCode goes into the path
    /// as given.
    /// </summary>
    public async Task<ServiceResponse<TermsTemplateItem>> GetLatestActiveTermsAsync(string appCode, Guid? planId, CancellationToken ct = default)
    {
        var url = $"{ApiBase}/latest/{appCode}";
        if (planId.HasValue) url += $"?planId={planId.Value}";
        return await GetAsync<TermsTemplateItem>(url, ct);
    }
}
