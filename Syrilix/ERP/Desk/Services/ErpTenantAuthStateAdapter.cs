/*
 * Exposes the ERP authentication state through the Tenant authentication interface so Tenant
 * components can use it. The token, the authentication flag and both change events pass straight
 * through to the wrapped ERP service. Everything else is fixed or does nothing.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.Security.Authentication;

namespace Syrilix.ERP.Desk.Services
{
    /// <summary>
    /// Adaptador que mapea el IAuthStateService global de ERP al IAuthStateService de Tenant requerido por los compilados estáticos Tenant.UI.
    /// </summary>
    public class ErpTenantAuthStateAdapter : Syrilix.Tenant.Client.Services.Security.IAuthStateService
    {
        private readonly Syrilix.ERP.Client.Services.IAuthStateService _erpAuthState;

        public ErpTenantAuthStateAdapter(Syrilix.ERP.Client.Services.IAuthStateService erpAuthState)
        {
            _erpAuthState = erpAuthState;
        }

        /// <summary>
        /// No user object is exposed, and the session always reports itself as initialized and
        /// unlocked.
        /// </summary>
        public Syrilix.Tenant.Models.Security.Authentication.LoginResponse? CurrentUser => null;
        public string? Token => _erpAuthState.Token;
        public bool IsAuthenticated => _erpAuthState.IsAuthenticated;
        public bool IsInitialized => true;
        public bool IsLocked => false;

        /// <summary>
        /// Handlers attach directly to the ERP service's event, so removing one needs the same
        /// delegate instance that was added.
        /// </summary>
        public event Action? OnUserChanged
        {
            add => _erpAuthState.OnUserChanged += value;
            remove => _erpAuthState.OnUserChanged -= value;
        }

        public event Action? OnTokenChanged
        {
            add => _erpAuthState.OnTokenChanged += value;
            remove => _erpAuthState.OnTokenChanged -= value;
        }

        /// <summary>
        /// These complete at once and change nothing; login, logout and locking have to go through
        /// the ERP service.
        /// </summary>
        public Task InitializeAsync() => Task.CompletedTask;
        public Task SetUserAsync(Syrilix.Tenant.Models.Security.Authentication.LoginResponse user, string token) => Task.CompletedTask;
        public Task ClearUserAsync() => Task.CompletedTask;
        public Task SetLockedAsync(bool locked) => Task.CompletedTask;
    }
}
