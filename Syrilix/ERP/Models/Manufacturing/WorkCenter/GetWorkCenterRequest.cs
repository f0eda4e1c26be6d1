using System;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.ERP.Models.Manufacturing.WorkCenter;

/// <summary>
/// Carries the single Guid that a get-by-id call for a work center looks up.
/// </summary>
public class GetWorkCenterRequest
{
    public Guid Id { get; set; }
}
