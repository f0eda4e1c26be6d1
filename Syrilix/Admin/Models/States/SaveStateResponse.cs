/*
 * Carries the Guid key and uint row version from a state save.
 */
namespace Syrilix.Admin.Models.States;
using System;

public class SaveStateResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
