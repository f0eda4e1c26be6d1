/*
 * Declares admin operations on users. Listing can cover all users or one tenant, and fetching
 * returns a nullable UserDetailDto. Create, update and delete each come in two forms: a
 * bool-returning method, and a WithResult method that returns ServiceResponse and accepts an
 * optional tenant id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Users;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminUserClient
{
    Task<List<UserDto>> GetUsersAsync(string? authToken = null, CancellationToken ct = default);
    /// <summary>
    /// tenantId is nullable but has no default, so callers must pass it explicitly.
    /// </summary>
    Task<List<UserDto>> GetUsersByTenantAsync(Guid? tenantId, string? authToken = null, CancellationToken ct = default);
    Task<UserDetailDto?> GetUserByIdAsync(Guid id, string? authToken = null, CancellationToken ct = default);
    Task<bool> CreateUserAsync(CreateUserRequest request, string? authToken = null, CancellationToken ct = default);
    /// <summary>
    /// Unlike CreateUserAsync, this returns the created UserDto inside a ServiceResponse. Its
    /// tenantId parameter follows authToken and defaults to null.
    /// </summary>
    Task<ServiceResponse<UserDto>> CreateUserWithResultAsync(CreateUserRequest request, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default);
    Task<bool> UpdateUserAsync(Guid id, UpdateUserRequest request, string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<UserDto>> UpdateUserWithResultAsync(Guid id, UpdateUserRequest request, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default);
    Task<bool> DeleteUserAsync(Guid id, string? authToken = null, CancellationToken ct = default);
    /// <summary>
    /// DeleteUserWithResultAsync wraps its bool in ServiceResponse and takes the same optional
    /// tenantId as the other WithResult methods.
    /// </summary>
    Task<ServiceResponse<bool>> DeleteUserWithResultAsync(Guid id, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default);
}
