/*
 * Defines client calls for user management: paged search, fetching a user through a request
 * object, saving with a SaveUserResponse result, and deleting by id. The user models come from the
 * ERP security namespace, not the tenant models.
 */
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Security.Users;

namespace Syrilix.Tenant.Client.Services.Security
{
    public interface IUserService
    {
        Task<ServiceResponse<PagedResult<UserItem>>> SearchUsersAsync(SearchUserRequest rq, CancellationToken ct = default);
        Task<ServiceResponse<GetUserResponse>> GetUserAsync(GetUserRequest rq, CancellationToken ct = default);
        Task<ServiceResponse<SaveUserResponse>> SaveUserAsync(SaveUserRequest rq, CancellationToken ct = default);
        Task<ServiceResponse<bool>> DeleteUserAsync(Guid userId, CancellationToken ct = default);
    }
}
