/*
 * Returns the Guid of the saved record to the caller.
 */
using System;

namespace Syrilix.ERP.Models.Manufacturing.Bom;

public class SaveBomResponse
{
    public Guid EntityId { get; set; }
}
