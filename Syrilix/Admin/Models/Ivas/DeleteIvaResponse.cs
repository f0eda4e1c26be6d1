/*
 * Carries the Int32 key reported back by an Iva delete.
 */
namespace Syrilix.Admin.Models.Ivas;
using System;

public class DeleteIvaResponse
{
    public Int32 EntityId { get; set; }
}
