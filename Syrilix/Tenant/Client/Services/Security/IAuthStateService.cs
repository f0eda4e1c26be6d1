/*
 * Holds the signed-in user and token, raises events when either changes, and tracks initialization
 * and a locked flag. AuthService writes to it through SetUserAsync and ClearUserAsync and reads
 * Token for local expiry checks.
 */
using Syrilix.Tenant.Models.Security.Authentication;

namespace Syrilix.Tenant.Client.Services.Security
{
    public interface IAuthStateService
    {
        LoginResponse? CurrentUser { get; }
        string? Token { get; }
        bool IsAuthenticated { get; }
        bool IsInitialized { get; }
        bool IsLocked { get; }

        event Action OnUserChanged;
        event Action OnTokenChanged;

        Task InitializeAsync();
        Task SetUserAsync(LoginResponse user, string token);
        Task ClearUserAsync();
        Task SetLockedAsync(bool locked);
    }
}
