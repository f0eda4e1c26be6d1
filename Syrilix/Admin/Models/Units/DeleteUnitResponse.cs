/*
 * Carries the Guid key reported back by a unit delete.
 */
namespace Syrilix.Admin.Models.Units;
using System;

public class DeleteUnitResponse
{
    public Guid EntityId { get; set; }
}
