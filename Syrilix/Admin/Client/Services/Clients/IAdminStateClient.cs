/*
 * Declares the admin client contract for states: paged search, lookup list, fetch by Guid, create,
 * update and delete, each returning ServiceResponse. Every method takes an auth token that
 * defaults to null and a cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.States;
using StateItem = Syrilix.Tenant.Models.Admin.State.StateItem;
using GetStateResponse = Syrilix.Tenant.Models.Admin.State.GetStateResponse;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminStateClient
{
    Task<ServiceResponse<PagedResult<StateItem>>> SearchStatesAsync(
        SearchStateRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    /// <summary>
    /// The lookup request is optional and take defaults to 50.
    /// </summary>
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetStateLookupAsync(
        LookupRequest? request = null, 
        int? take = 50,
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<GetStateResponse>> GetStateAsync(
        Guid id, 
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<SaveStateResponse>> CreateStateAsync(
        SaveStateRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    /// <summary>
    /// Update takes the Guid separately from the SaveStateRequest body and returns the same
    /// SaveStateResponse type as create.
    /// </summary>
    Task<ServiceResponse<SaveStateResponse>> UpdateStateAsync(
        Guid id,
        SaveStateRequest request, 
        string? authToken = null, 
        CancellationToken ct = default);

    Task<ServiceResponse<DeleteStateResponse>> DeleteStateAsync(
        Guid id, 
        string? authToken = null, 
        CancellationToken ct = default);
}
