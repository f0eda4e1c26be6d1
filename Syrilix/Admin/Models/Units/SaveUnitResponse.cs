/*
 * Carries the Guid key and uint row version from a unit save.
 */
namespace Syrilix.Admin.Models.Units;
using System;

public class SaveUnitResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
