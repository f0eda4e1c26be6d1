/*
 * Adds an optional, init-only name filter to PagedRequest.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Models.States;

public class SearchStateRequest : PagedRequest
{
    public string? Name { get; init; }
}
