/*
 * Declares the admin client contract for IVA records: paged search, lookup list, fetch, create,
 * update and delete, all returning ServiceResponse. Records are keyed by int, and every method
 * accepts an optional auth token and a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Ivas;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminIvaClient
{
    Task<ServiceResponse<PagedResult<IvaItem>>> SearchIvasAsync(
        SearchIvaRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    /// <summary>
    /// forClient and forProvider are independent nullable flags that default to null. They sit
    /// alongside an optional lookup request and a take that defaults to 50.
    /// </summary>
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetIvaLookupAsync(
        LookupRequest? request = null, 
        bool? forClient = null,
        bool? forProvider = null,
        int? take = 50,
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<GetIvaResponse>> GetIvaAsync(
        int id, 
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<SaveIvaResponse>> CreateIvaAsync(
        SaveIvaRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    /// <summary>
    /// Update takes the int id separately from the SaveIvaRequest body and returns the same
    /// SaveIvaResponse type as create.
    /// </summary>
    Task<ServiceResponse<SaveIvaResponse>> UpdateIvaAsync(
        int id,
        SaveIvaRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<DeleteIvaResponse>> DeleteIvaAsync(
        int id, 
        string? authToken = null, 
        CancellationToken ct = default);
}
