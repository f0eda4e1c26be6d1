/*
 * Carries the Int32 key and uint row version from an Iva save.
 */
namespace Syrilix.Admin.Models.Ivas;
using System;

public class SaveIvaResponse
{
    public Int32 EntityId { get; set; }
    public uint RowVersion { get; set; }
}
