/*
 * Defines PermissionFlags, a bit set with one bit per action.
 */
using System;

namespace Syrilix.Authorization.Contracts;

/// <summary>
/// Combined flags OR their bits, so AllowRead | AllowEdit = 1 | 4 = 5.
/// </summary>
[Flags]
public enum PermissionFlags
{
    NotAllow = 0,
    AllowRead = 1 << 0,
    AllowCreate = 1 << 1,
    AllowEdit = 1 << 2,
    AllowDelete = 1 << 3,
    AllowExport = 1 << 4
}
