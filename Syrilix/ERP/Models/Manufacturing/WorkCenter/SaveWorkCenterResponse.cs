using System;

namespace Syrilix.ERP.Models.Manufacturing.WorkCenter;

/// <summary>
/// Returns the Guid of the saved work center to the caller.
/// </summary>
public class SaveWorkCenterResponse
{
    public Guid EntityId { get; set; }
}
