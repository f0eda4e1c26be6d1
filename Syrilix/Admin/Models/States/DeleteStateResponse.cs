/*
 * Carries the Guid key reported back by a state delete.
 */
namespace Syrilix.Admin.Models.States;
using System;

public class DeleteStateResponse
{
    public Guid EntityId { get; set; }
}
