/*
 * Declares the admin client contract for units of measure records: paged search, lookup list,
 * fetch by Guid, create, update and delete, all returning ServiceResponse. Each method accepts an
 * optional auth token and a cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Units;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminUnitClient
{
    Task<ServiceResponse<PagedResult<UnitItem>>> SearchUnitsAsync(
        SearchUnitRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    /// <summary>
    /// The useAbbreviation flag defaults to false. The lookup request is optional and take defaults
    /// to 50.
    /// </summary>
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetUnitLookupAsync(
        LookupRequest? request = null, 
        bool useAbbreviation = false, 
        int? take = 50,
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<GetUnitResponse>> GetUnitAsync(
        Guid id, 
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<SaveUnitResponse>> CreateUnitAsync(
        SaveUnitRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    /// <summary>
    /// Update takes the Guid separately from the SaveUnitRequest body and returns the same
    /// SaveUnitResponse type as create.
    /// </summary>
    Task<ServiceResponse<SaveUnitResponse>> UpdateUnitAsync(
        Guid id,
        SaveUnitRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<DeleteUnitResponse>> DeleteUnitAsync(
        Guid id, 
        string? authToken = null, 
        CancellationToken ct = default);
}
