/*
 * Contract for the client's shared login state: current user, token and lock flag, with
 * asynchronous setters and OnUserChanged and OnTokenChanged events for subscribers.
 */
using Syrilix.ERP.Models.Security.Authentication;

namespace Syrilix.ERP.Client.Services
{
    public interface IAuthStateService
    {
        LoginResponse? CurrentUser { get; }
        string? Token { get; }
        bool IsAuthenticated { get; }
        event Action OnUserChanged;
        event Action OnTokenChanged;
        Task InitializeAsync();
        Task SetUserAsync(LoginResponse user, string token);
        Task UpdateTokenAsync(string newToken, string newRefreshToken);
        Task ClearUserAsync();
        bool IsLocked { get; }
        Task SetLockedAsync(bool locked);
    }
}
