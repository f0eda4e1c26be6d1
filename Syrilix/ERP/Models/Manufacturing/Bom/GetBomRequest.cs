/*
 * Carries the single Guid that a get-by-id call for a bill of materials looks up.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.ERP.Models.Manufacturing.Bom;

public class GetBomRequest
{
    public Guid Id { get; set; }
}
