/*
 * Carries the single Guid that a get-by-id call for a routing looks up.
 */
using System;

namespace Syrilix.ERP.Models.Manufacturing.Routing;

public class GetRoutingRequest
{
    public Guid Id { get; set; }
}
