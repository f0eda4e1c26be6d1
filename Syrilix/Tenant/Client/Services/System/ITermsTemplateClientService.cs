/*
 * Client contract for terms templates: paged search, fetch by id, save returning a Guid, delete,
 * and fetching the latest active terms for an application.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Terms;

namespace Syrilix.Tenant.Client.Services.System;

public interface ITermsTemplateClientService
{
    Task<ServiceResponse<PagedResult<TermsTemplateItem>>> SearchTermsTemplatesAsync(SearchTermsTemplateRequest request, CancellationToken ct = default);
    Task<ServiceResponse<TermsTemplateItem>> GetTermsTemplateAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<Guid>> SaveTermsTemplateAsync(SaveTermsTemplateRequest request, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteTermsTemplateAsync(Guid id, CancellationToken ct = default);

    /// <summary>
    /// The plan id is nullable, so this lookup can be made with the application code alone.
    /// </summary>
    Task<ServiceResponse<TermsTemplateItem>> GetLatestActiveTermsAsync(string appCode, Guid? planId, CancellationToken ct = default);
}
