/*
 * Carries the Int32 key and uint row version from a document type save.
 */
namespace Syrilix.Admin.Models.DocTypes;
using System;

public class SaveDocTypeResponse
{
    public Int32 EntityId { get; set; }
    public uint RowVersion { get; set; }
}
