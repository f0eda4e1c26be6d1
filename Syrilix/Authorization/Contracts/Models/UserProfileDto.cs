/*
 * A user's profile as read, with role ids and a two-factor flag, and the request that updates its
 * editable fields, where the two password fields are optional and marked Sensitive.
 */
using System;
using System.Collections.Generic;
using Syrilix.Shared.Serialization;

namespace Syrilix.Authorization.Contracts.Models
{
    public class UserProfileDto
    {
        public Guid UserId { get; set; }
        public string UserName { get; set; } = string.Empty;
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string PhoneNumber { get; set; } = string.Empty;
        public string CellNumber { get; set; } = string.Empty;
        public DateTime StartDate { get; set; }
        public string? AvatarUrl { get; set; }
        public string? CultureCode { get; set; }
        /// <summary>
        /// Starts as an empty list, so a freshly created profile has no null role collection.
        /// </summary>
        public List<Guid> RoleIds { get; set; } = new List<Guid>();
        public bool TwoFactorEnabled { get; set; }
        public uint RowVersion { get; set; }
    }

    public class UpdateUserProfileRequest
    {
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string PhoneNumber { get; set; } = string.Empty;
        public string CellNumber { get; set; } = string.Empty;
        public string? AvatarUrl { get; set; }
        public string? CultureCode { get; set; }
        [Sensitive]
        public string? CurrentPassword { get; set; }
        [Sensitive]
        public string? NewPassword { get; set; }
        /// <summary>
        /// Matches the uint RowVersion of UserProfileDto, so a client can send back the value it
        /// read along with its update.
        /// </summary>
        public uint RowVersion { get; set; }
    }
}
