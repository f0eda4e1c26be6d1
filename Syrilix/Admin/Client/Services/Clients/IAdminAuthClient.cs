/*
 * Declares the authentication calls the admin client uses: login (plain or with details),
 * two-factor verification, token refresh, tenant resolution and validation, password recovery and
 * change, profile read and update, and unlock. Methods returning a nullable AuthResponse or
 * ResolveTenantResponse give only a result, while those returning ServiceResponse also carry a
 * status. Only password change, the profile calls and unlock take an auth token and tenant id.
 * Login, verification, refresh, the tenant calls and the forgot and reset password calls take
 * neither.
 */
using Syrilix.Admin.Models.Auth;
using Syrilix.Authorization.Contracts.Models;
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Tenant;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminAuthClient
{
    Task<AuthResponse?> LoginAsync(AuthRequest request, CancellationToken ct = default);

    Task<ServiceResponse<AuthResponse>> LoginWithDetailsAsync(AuthRequest request, CancellationToken ct = default);

    Task<AuthResponse?> Verify2FaAsync(Verify2FaRequest request, CancellationToken ct = default);

    Task<AuthResponse?> RefreshTokenAsync(RefreshTokenRequest request, CancellationToken ct = default);

    Task<ResolveTenantResponse?> ResolveTenantAsync(string slug, CancellationToken ct = default);

    Task<ServiceResponse<bool>> ValidateTenantAsync(
        Guid tenantId,
        string? appCode = "ERP",
        CancellationToken ct = default);

    Task<ServiceResponse<bool>> ForgotPasswordAsync(AdminForgotPasswordRequest request, CancellationToken ct = default);

    Task<ServiceResponse<bool>> ResetPasswordAsync(AdminResetPasswordRequest request, CancellationToken ct = default);

    Task<ServiceResponse<bool>> ChangePasswordAsync(AccountChangePasswordRequest request, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default);

    Task<ServiceResponse<UserProfileDto>> GetProfileAsync(string? authToken = null, Guid? tenantId = null, CancellationToken ct = default);

    Task<ServiceResponse<UserProfileDto>> UpdateProfileAsync(UpdateUserProfileRequest request, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default);

    Task<ServiceResponse<bool>> UnlockAsync(string password, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default);
}
