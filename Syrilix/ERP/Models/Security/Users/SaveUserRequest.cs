/*
 * Payload for saving a user, with the same fields as GetUserResponse plus CurrentPassword; UserId
 * is nullable, and the row version travels with the edited data.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Security.Users;

public class SaveUserRequest
{
    public Guid? UserId { get; set; }

    public string UserName { get; set; } = null!;

    [Sensitive]
    public string? Password { get; set; }

    /// <summary>
    /// The second Sensitive-marked field next to Password; both are nullable, so a save can leave
    /// them out.
    /// </summary>
    [Sensitive]
    public string? CurrentPassword { get; set; }

    public string FirstName { get; set; } = null!;

    public string LastName { get; set; } = null!;

    public DateTime? StartDate { get; set; }

    public bool Active { get; set; }

    public string? Email { get; set; }

    public string? PhoneNumber { get; set; }

    public string? CellNumber { get; set; }

    public bool IsSystems { get; set; }

    public string? AvatarUrl { get; set; }

    public decimal MonthlySalesTarget { get; set; }

    public string CultureCode { get; set; } = null!;

    public bool TwoFactorEnabled { get; set; }

    public bool PasswordChangeRequired { get; set; }

    public uint RowVersion { get; set; }

    /// <summary>
    /// Defaults to an empty list rather than null.
    /// </summary>
    public List<Guid> RoleIds { get; set; } = [];
}
