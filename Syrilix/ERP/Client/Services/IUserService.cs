/*
 * Declares the client contract for users: paged search, fetch by id, save, create, update and
 * delete.
 */
using Syrilix.ERP.Models.Security.Users;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

public interface IUserService
{
    Task<ServiceResponse<PagedResult<UserItem>>> SearchUsersAsync(SearchUserRequest rq, CancellationToken ct = default);
    Task<ServiceResponse<GetUserResponse>> GetUserAsync(Guid id, CancellationToken ct = default);
    /// <summary>
    /// Save, Create and Update all take SaveUserRequest and return SaveUserResponse.
    /// </summary>
    Task<ServiceResponse<SaveUserResponse>> SaveUserAsync(SaveUserRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SaveUserResponse>> CreateAsync(SaveUserRequest request, CancellationToken ct = default);
    /// <summary>
    /// Update has no separate id parameter, so the user being changed is identified only inside the
    /// request.
    /// </summary>
    Task<ServiceResponse<SaveUserResponse>> UpdateAsync(SaveUserRequest request, CancellationToken ct = default);
    Task<ServiceResponse<object>> DeleteAsync(Guid id, CancellationToken ct = default);

}
