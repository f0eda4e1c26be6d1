/*
 * Defines client authentication: password login with an optional two-factor step, logout in
 * awaitable and fire-and-forget forms, setting and checking the bearer token, password recovery
 * and change, and two-factor enrollment and removal. Most calls return ServiceResponse wrappers,
 * while ValidateTokenAsync and CheckTokenValidity return a plain bool.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Security.Authentication;

namespace Syrilix.Tenant.Client.Services.Auth
{
    public interface IAuthService
    {
        /// <summary>
        /// When the returned data has RequiresTwoFactor set, the implementation stores no token;
        /// VerifyTwoFactorAsync completes the sign-in.
        /// </summary>
        Task<ServiceResponse<LoginResponse>> LoginAsync(LoginRequest request);
        Task LogoutAsync();
        void Logout();
        void SetToken(string token);
        bool CheckTokenValidity();
        Task<bool> ValidateTokenAsync();
        Task<ServiceResponse<bool>> ForgotPasswordAsync(ForgotPasswordRequest request, CancellationToken ct = default);
        Task<ServiceResponse<bool>> ResetPasswordAsync(ResetPasswordRequest request, CancellationToken ct = default);
        Task<ServiceResponse<bool>> ChangePasswordAsync(ChangePasswordRequest request, CancellationToken ct = default);
        Task<ServiceResponse<LoginResponse>> VerifyTwoFactorAsync(VerifyTwoFactorRequest request);
        Task<ServiceResponse<TwoFactorSetupResponse>> SetupTwoFactorAsync();
        Task<ServiceResponse<bool>> VerifyTwoFactorSetupAsync(VerifyTwoFactorSetupRequest request);
        Task<ServiceResponse<bool>> DisableTwoFactorAsync(DisableTwoFactorRequest request);
    }
}
