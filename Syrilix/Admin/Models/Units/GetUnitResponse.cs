/*
 * One unit with its Guid id, name, abbreviation and active flag.
 */
namespace Syrilix.Admin.Models.Units;
using System;

public class GetUnitResponse
{
    public Guid UnitId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Abbreviation { get; set; } = string.Empty;
    public bool Active { get; set; }
}
