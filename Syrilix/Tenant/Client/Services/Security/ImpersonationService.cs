/*
 * Holds in memory which tenant, and optionally which user and role, is being impersonated, so
 * other client code can read the flag and the names. Start sets all five properties together and
 * Stop resets them, both completing synchronously. No server call is made. A second Start
 * overwrites the previous target.
 */
using System;
using System.Threading.Tasks;

namespace Syrilix.Tenant.Client.Services.Security
{
    public class ImpersonationService : IImpersonationService
    {
        #region DEPENDENCIES
        private readonly IAuthStateService _authStateService;
        #endregion

        public ImpersonationService(IAuthStateService authStateService)
        {
            _authStateService = authStateService;
        }

        #region PROPERTIES
        public bool IsImpersonating { get; private set; } = false;
        public Guid? ImpersonatedTenantId { get; private set; }
        public string? ImpersonatedTenantName { get; private set; }
        public string? ImpersonatedUserName { get; private set; }
        public string? ImpersonatedRoleName { get; private set; }
        #endregion

        #region METHODS
        /// <summary>
        /// userName and roleName default to null, leaving those properties null when only a tenant
        /// is impersonated.
        /// </summary>
        public Task StartImpersonationAsync(Guid tenantId, string tenantName, string userName = null, string roleName = null)
        {
            IsImpersonating = true;
            ImpersonatedTenantId = tenantId;
            ImpersonatedTenantName = tenantName;
            ImpersonatedUserName = userName;
            ImpersonatedRoleName = roleName;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns every property to its initial state: the flag false and the id and names null.
        /// </summary>
        public Task StopImpersonationAsync()
        {
            IsImpersonating = false;
            ImpersonatedTenantId = null;
            ImpersonatedTenantName = null;
            ImpersonatedUserName = null;
            ImpersonatedRoleName = null;
            return Task.CompletedTask;
        }
        #endregion
    }
}
