/*
 * Maps user search, detail, save and delete calls onto ERP API routes through the inherited
 * GetAsync, PostAsync and DeleteAsync helpers; SaveUserAsync picks between the create and update
 * routes from the request's UserId.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Security.Users;
using Syrilix.Shared.Models;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Service for user management operations via the ERP API.
/// </summary>
public class UserService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), IUserService
{
  /// <inheritdoc />
  public async Task<ServiceResponse<PagedResult<UserItem>>> SearchUsersAsync(SearchUserRequest rq, CancellationToken ct = default)
  {
    // Search posts the filter request as the body and gets back one page of users.
    return await PostAsync<PagedResult<UserItem>>("users/search", rq, ct);
  }

  /// <inheritdoc />
  public async Task<ServiceResponse<GetUserResponse>> GetUserAsync(Guid id, CancellationToken ct = default)
  {
    return await GetAsync<GetUserResponse>($"users/detail/{id}", ct);
  }

  /// <inheritdoc />
  public async Task<ServiceResponse<SaveUserResponse>> SaveUserAsync(SaveUserRequest request, CancellationToken ct = default)
  {
    // A null or empty UserId marks a new user, so Guid.Empty posts to users/save while any other
    // id posts to users/update.
    if (request.UserId == null || request.UserId == Guid.Empty)
    {
      return await CreateAsync(request, ct);
    }
    else
    {
      return await UpdateAsync(request, ct);
    }
  }

  /// <inheritdoc />
  public async Task<ServiceResponse<SaveUserResponse>> CreateAsync(SaveUserRequest request, CancellationToken ct = default)
  {
    return await PostAsync<SaveUserResponse>("users/save", request, ct);
  }

  /// <inheritdoc />
  public async Task<ServiceResponse<SaveUserResponse>> UpdateAsync(SaveUserRequest request, CancellationToken ct = default)
  {
    return await PostAsync<SaveUserResponse>("users/update", request, ct);
  }

  /// <inheritdoc />
  public async Task<ServiceResponse<object>> DeleteAsync(Guid id, CancellationToken ct = default)
  {
    // The explicit type argument makes this call the inherited generic DeleteAsync helper rather
    // than this non-generic method itself.
    return await DeleteAsync<object>($"users/remove/{id}", ct);
  }
}
