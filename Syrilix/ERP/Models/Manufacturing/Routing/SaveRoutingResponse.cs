using System;

namespace Syrilix.ERP.Models.Manufacturing.Routing;

/// <summary>
/// Returns the Guid of the saved routing to the caller.
/// </summary>
public class SaveRoutingResponse
{
    public Guid EntityId { get; set; }
}
