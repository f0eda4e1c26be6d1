/*
 * Declares admin operations on roles: list, fetch by Guid as a nullable RoleDto, create, update
 * and delete. The write methods return a plain bool rather than a ServiceResponse.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Roles;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminRoleClient
{
    Task<List<RoleDto>> GetRolesAsync(string? authToken = null, CancellationToken ct = default);
    Task<RoleDto?> GetRoleByIdAsync(Guid id, string? authToken = null, CancellationToken ct = default);
    Task<bool> CreateRoleAsync(CreateRoleRequest request, string? authToken = null, CancellationToken ct = default);
    /// <summary>
    /// Create and update take distinct request types, CreateRoleRequest and UpdateRoleRequest.
    /// </summary>
    Task<bool> UpdateRoleAsync(Guid id, UpdateRoleRequest request, string? authToken = null, CancellationToken ct = default);
    Task<bool> DeleteRoleAsync(Guid id, string? authToken = null, CancellationToken ct = default);
}
