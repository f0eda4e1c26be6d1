namespace Syrilix.ERP.Client.Services.Security;

using Shared.Models;

/// <summary>
/// Provides the contract for managing administrative account impersonation state within the ERP WebAssembly client.
/// </summary>
public interface IImpersonationService
{
    /// <summary>
    /// Gets the ID of the tenant currently being administratively impersonated, or null if none.
    /// </summary>
    Guid? ImpersonatedTenantId { get; }

    /// <summary>
    /// Gets the display name of the tenant currently being administratively impersonated, or null if none.
    /// </summary>
    string? ImpersonatedTenantName { get; }

    /// <summary>
    /// Gets the ID of the specific internal user currently being impersonated, or null if none.
    /// </summary>
    Guid? ImpersonatedUserId { get; }

    /// <summary>
    /// Gets the display name of the specific internal user currently being impersonated, or null if none.
    /// </summary>
    string? ImpersonatedUserName { get; }

    /// <summary>
    /// Gets the ID of the custom or base role currently being impersonated, or null if none.
    /// </summary>
    Guid? ImpersonatedRoleId { get; }

    /// <summary>
    /// Gets the name of the custom or base role currently being impersonated, or null if none.
    /// </summary>
    string? ImpersonatedRoleName { get; }

    /// <summary>
    /// Gets a boolean value indicating whether an administrative user is currently in an active impersonation session.
    /// </summary>
    bool IsImpersonating { get; }

    /// <summary>
    /// Occurs when the impersonation state transitions on or off.
    /// </summary>
    event Action? OnChange;

    /// <summary>
    /// Restores the active impersonation session tenant, user, and role context from local storage on startup.
    /// </summary>
    /// <returns>A task representing the asynchronous initialization.</returns>
    Task InitializeAsync();

    /// <summary>
    /// Enables administrative impersonation context for the specified tenant, with optional user and role filters.
    /// </summary>
    /// <param name="tenantId">The unique identifier of the target tenant context to impersonate.</param>
    /// <param name="tenantName">The display name of the target tenant for UI presentation.</param>
    /// <param name="userId">The optional ID of a specific internal user to impersonate.</param>
    /// <param name="userName">The optional name of the target user for UI presentation.</param>
    /// <param name="roleId">The optional ID of a specific role to impersonate.</param>
    /// <param name="roleName">The optional name of the target role for UI presentation.</param>
    void StartImpersonation(Guid tenantId, string tenantName, Guid? userId = null, string? userName = null, Guid? roleId = null, string? roleName = null);

    /// <summary>
    /// Clears the active impersonation session and restores the administrative user's default security context.
    /// </summary>
    /// <returns>A task representing the asynchronous stop operation.</returns>
    Task StopImpersonationAsync();
}
