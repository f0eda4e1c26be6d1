/*
 * Unit row for lists: Guid id, name and active flag, with no abbreviation.
 */
namespace Syrilix.Admin.Models.Units;
using System;

public class UnitItem
{
    public Guid UnitId { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool Active { get; set; }
}
