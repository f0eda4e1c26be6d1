/*
 * Holds the tenant, and optionally the user and role, that the client is impersonating, and
 * mirrors them in secure storage under imp_ keys so they survive a reload. InitializeAsync reads
 * the keys back, StartImpersonation sets the properties and writes them, and
 * StopImpersonationAsync clears both memory and storage. OnChange is raised whenever the state is
 * set, restored or cleared. Only the tenant id decides IsImpersonating; the user and role are
 * optional detail.
 */
using Microsoft.JSInterop;

namespace Syrilix.ERP.Client.Services.Security;

public class ImpersonationService : IImpersonationService
{
    private readonly ISecureStorageService _secureStorage;

    public ImpersonationService(ISecureStorageService secureStorage)
    {
        _secureStorage = secureStorage;
    }

    public Guid? ImpersonatedTenantId { get; private set; }
    public string? ImpersonatedTenantName { get; private set; }
    
    public Guid? ImpersonatedUserId { get; private set; }
    public string? ImpersonatedUserName { get; private set; }

    public Guid? ImpersonatedRoleId { get; private set; }
    public string? ImpersonatedRoleName { get; private set; }
    
    public bool IsImpersonating => ImpersonatedTenantId.HasValue;
    
    /// <summary>
    /// Raised after start, after stop and after a successful restore so subscribers can refresh;
    /// InitializeAsync does not raise it when nothing usable was stored.
    /// </summary>
    public event Action? OnChange;

    public async Task InitializeAsync()
    {
        try 
        {
            var tenantIdStr = await _secureStorage.GetAsync("imp_tenantId");
            var tenantName = await _secureStorage.GetAsync("imp_tenantName");
            
            // Restoring needs both a parseable tenant id and a non-empty tenant name; otherwise
            // nothing is loaded and the properties keep their current values.
            if (Guid.TryParse(tenantIdStr, out var tId) && !string.IsNullOrEmpty(tenantName))
            {
                ImpersonatedTenantId = tId;
                ImpersonatedTenantName = tenantName;

                var userIdStr = await _secureStorage.GetAsync("imp_userId");
                if (Guid.TryParse(userIdStr, out var uId))
                {
                    ImpersonatedUserId = uId;
                }
                // The user name is read even when the user id is missing or fails to parse, so a
                // name can come back without an id; the role pair behaves the same way.
                ImpersonatedUserName = await _secureStorage.GetAsync("imp_userName");

                var roleIdStr = await _secureStorage.GetAsync("imp_roleId");
                if (Guid.TryParse(roleIdStr, out var rId))
                {
                    ImpersonatedRoleId = rId;
                }
                ImpersonatedRoleName = await _secureStorage.GetAsync("imp_roleName");

                OnChange?.Invoke();
            }
        }
        catch
        {
            // Any failure while reading clears every property and key, so a half-restored session
            // is left neither in memory nor in storage.
            await StopImpersonationAsync();
        }
    }

    public void StartImpersonation(Guid tenantId, string tenantName, 
        Guid? userId = null, string? userName = null, 
        Guid? roleId = null, string? roleName = null)
    {
        ImpersonatedTenantId = tenantId;
        ImpersonatedTenantName = tenantName;
        ImpersonatedUserId = userId;
        ImpersonatedUserName = userName;
        ImpersonatedRoleId = roleId;
        ImpersonatedRoleName = roleName;

        SaveToStorageAsync();
        OnChange?.Invoke();
    }

    /// <summary>
    /// Optional keys are removed when their value is absent, so a user or role from an earlier
    /// impersonation does not reappear on the next InitializeAsync; the tenant keys are only ever
    /// written here, never removed.
    /// </summary>
    private async Task SaveToStorageAsync()
    {
        if (ImpersonatedTenantId.HasValue)
            await _secureStorage.SetAsync("imp_tenantId", ImpersonatedTenantId.Value.ToString());
        
        if (!string.IsNullOrEmpty(ImpersonatedTenantName))
            await _secureStorage.SetAsync("imp_tenantName", ImpersonatedTenantName);
            
        if (ImpersonatedUserId.HasValue)
            await _secureStorage.SetAsync("imp_userId", ImpersonatedUserId.Value.ToString());
        else
            await _secureStorage.RemoveAsync("imp_userId");
            
        if (!string.IsNullOrEmpty(ImpersonatedUserName))
            await _secureStorage.SetAsync("imp_userName", ImpersonatedUserName);
        else
            await _secureStorage.RemoveAsync("imp_userName");
            
        if (ImpersonatedRoleId.HasValue)
            await _secureStorage.SetAsync("imp_roleId", ImpersonatedRoleId.Value.ToString());
        else
            await _secureStorage.RemoveAsync("imp_roleId");
            
        if (!string.IsNullOrEmpty(ImpersonatedRoleName))
            await _secureStorage.SetAsync("imp_roleName", ImpersonatedRoleName);
        else
            await _secureStorage.RemoveAsync("imp_roleName");
    }

    public async Task StopImpersonationAsync()
    {
        ImpersonatedTenantId = null;
        ImpersonatedTenantName = null;
        ImpersonatedUserId = null;
        ImpersonatedUserName = null;
        ImpersonatedRoleId = null;
        ImpersonatedRoleName = null;

        await _secureStorage.RemoveAsync("imp_tenantId");
        await _secureStorage.RemoveAsync("imp_tenantName");
        await _secureStorage.RemoveAsync("imp_userId");
        await _secureStorage.RemoveAsync("imp_userName");
        await _secureStorage.RemoveAsync("imp_roleId");
        await _secureStorage.RemoveAsync("imp_roleName");

        OnChange?.Invoke();
    }
}
