/*
 * Carries the Int32 key reported back by a document type delete.
 */
namespace Syrilix.Admin.Models.DocTypes;
using System;

public class DeleteDocTypeResponse
{
    public Int32 EntityId { get; set; }
}
