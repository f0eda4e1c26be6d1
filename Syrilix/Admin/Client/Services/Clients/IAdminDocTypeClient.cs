/*
 * Declares the admin client contract for document types: paged search, lookup list, fetch, create,
 * update and delete, each wrapped in ServiceResponse. Records are keyed by int, unlike the
 * Guid-keyed city, state and unit clients.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.DocTypes;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminDocTypeClient
{
    Task<ServiceResponse<PagedResult<DocTypeItem>>> SearchDocTypesAsync(
        SearchDocTypeRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    /// <summary>
    /// The lookup request is optional and take defaults to 50. Unlike the city lookup, there is no
    /// parent filter.
    /// </summary>
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetDocTypeLookupAsync(
        LookupRequest? request = null, 
        int? take = 50,
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<GetDocTypeResponse>> GetDocTypeAsync(
        int id, 
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<SaveDocTypeResponse>> CreateDocTypeAsync(
        SaveDocTypeRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    /// <summary>
    /// Update takes the int id separately from the SaveDocTypeRequest body and returns the same
    /// SaveDocTypeResponse type as create.
    /// </summary>
    Task<ServiceResponse<SaveDocTypeResponse>> UpdateDocTypeAsync(
        int id,
        SaveDocTypeRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<DeleteDocTypeResponse>> DeleteDocTypeAsync(
        int id, 
        string? authToken = null, 
        CancellationToken ct = default);
}
