/*
 * User administration client on the users route. Search posts its filter as a body, fetch and
 * delete put the user id in the route, and save chooses between create and update based on the id
 * in the request.
 */
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Security.Users;
using System.Net.Http;

namespace Syrilix.Tenant.Client.Services.Security;

public class UserService : BaseApiService, IUserService
{
    private const string ApiBase = "users";

    public UserService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<PagedResult<UserItem>>> SearchUsersAsync(SearchUserRequest rq, CancellationToken ct = default)
    {
        return await PostAsync<PagedResult<UserItem>>("users/search", rq, ct);
    }

    public async Task<ServiceResponse<GetUserResponse>> GetUserAsync(GetUserRequest rq, CancellationToken ct = default)
    {
        // Only UserId is taken from the request, and it is used as a route segment.
        return await GetAsync<GetUserResponse>($"{ApiBase}/{rq.UserId}", ct);
    }

    public async Task<ServiceResponse<SaveUserResponse>> SaveUserAsync(SaveUserRequest rq, CancellationToken ct = default)
    {
        // A null or Guid.Empty UserId marks a new user and is POSTed to users. Any other id is PUT
        // to users/{id}, with the same request body in both cases.
        if (rq.UserId is null || rq.UserId == Guid.Empty)
        {
            return await PostAsync<SaveUserResponse>(ApiBase, rq, ct);
        }
        return await PutAsync<SaveUserResponse>($"{ApiBase}/{rq.UserId}", rq, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteUserAsync(Guid userId, CancellationToken ct = default)
    {
        return await DeleteAsync<bool>($"{ApiBase}/{userId}", ct);
    }
}
