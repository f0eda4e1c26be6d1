using System.Security.Claims;
namespace Syrilix.Authorization.Contracts;
/// <summary>
/// Builds the current user from a ClaimsPrincipal; the load is asynchronous and cancellable.
/// </summary>
public interface IActiveUserLoader
{
    /// <summary>
    /// تحميل المستخدم الحالي من الـ ClaimsPrincipal
    /// </summary>
    Task LoadAsync(ClaimsPrincipal principal, CancellationToken ct = default);
}
