/*
 * Declares the admin client contract for cities: a paged search, a lookup list, fetch by Guid,
 * create, update and delete. Every method returns a ServiceResponse wrapper and takes an auth
 * token that defaults to null, plus a cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Cities;
using CityItem = Syrilix.Tenant.Models.Admin.City.CityItem;
using GetCityResponse = Syrilix.Tenant.Models.Admin.City.GetCityResponse;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminCityClient
{
    Task<ServiceResponse<PagedResult<CityItem>>> SearchCitiesAsync(
        SearchCityRequest request,
        string? authToken = null,
        CancellationToken ct = default);

    /// <summary>
    /// The lookup can be narrowed by a stateId. The request and stateId both default to null, and
    /// take defaults to 50.
    /// </summary>
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetCityLookupAsync(
        LookupRequest? request = null,
        Guid? stateId = null,
        int? take = 50,
        string? authToken = null,
        CancellationToken ct = default);

    Task<ServiceResponse<GetCityResponse>> GetCityAsync(
        Guid id,
        string? authToken = null,
        CancellationToken ct = default);

    Task<ServiceResponse<SaveCityResponse>> CreateCityAsync(
        SaveCityRequest request,
        string? authToken = null,
        CancellationToken ct = default);

    Task<ServiceResponse<SaveCityResponse>> UpdateCityAsync(
        Guid id,
        SaveCityRequest request,
        string? authToken = null,
        CancellationToken ct = default);

    Task<ServiceResponse<DeleteCityResponse>> DeleteCityAsync(
        Guid id,
        string? authToken = null,
        CancellationToken ct = default);
}
