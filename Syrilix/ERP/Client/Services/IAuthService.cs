/*
 * Client contract for authentication: login, logout in asynchronous and synchronous forms, and
 * token access, setting, validity checks and refresh. It also covers screen unlock, password
 * change and reset, active modules, per-user session listing and revocation, and two-factor
 * verification.
 */
using Syrilix.ERP.Models.Security.Authentication;
using Syrilix.Shared.Models;


namespace Syrilix.ERP.Client.Services
{
    public interface IAuthService
    {
        Task<ServiceResponse<LoginResponse>> LoginAsync(LoginRequest request);
        Task LogoutAsync();
        void Logout();
        Task<string?> GetTokenAsync();
        void SetToken(string token);
        bool CheckTokenValidity();
        Task<bool> ValidateTokenAsync();
        Task<ServiceResponse<ISet<string>>> GetActiveModulesAsync();
        Task<ServiceResponse<RefreshTokenResponse>> RefreshTokenAsync(CancellationToken ct = default);
        Task<ServiceResponse<bool>> UnlockAsync(string password, CancellationToken ct = default);
        Task<ServiceResponse<bool>> ChangePasswordAsync(ChangePasswordRequest request, CancellationToken ct = default);

        // Gestión de Sesiones
        Task<ServiceResponse<List<UserSessionItem>>> GetUserSessionsAsync(Guid userId, CancellationToken ct = default);
        Task<ServiceResponse<bool>> RevokeSessionAsync(Guid sessionId, CancellationToken ct = default);
        Task<ServiceResponse<bool>> RevokeAllOtherSessionsAsync(Guid userId, CancellationToken ct = default);
        /// <summary>
        /// Takes a challenge token and code together with the user id and returns a LoginResponse,
        /// the same type LoginAsync returns. The hardware id is optional.
        /// </summary>
        Task<ServiceResponse<LoginResponse>> VerifyTwoFactorAsync(Guid userId, string challengeToken, string code, string? hardwareId = null, CancellationToken ct = default);

        // Recuperacion de clave
        Task<ServiceResponse<bool>> ForgotPasswordAsync(string email, string? clientUrl = null, Guid? tenantId = null,
            string deliveryMode = "Code", string appCode = "ERP", CancellationToken ct = default);
        /// <summary>
        /// Reset takes the email and a single codeOrToken value and, like ForgotPasswordAsync,
        /// accepts an optional tenant id.
        /// </summary>
        Task<ServiceResponse<bool>> ResetPasswordAsync(string email, string codeOrToken, string newPassword,
            Guid? tenantId = null, CancellationToken ct = default);
    }
}
