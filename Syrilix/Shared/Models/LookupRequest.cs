/*
 * Carries a lookup search term and an optional active filter.
 */
namespace Syrilix.Shared.Models;

public class LookupRequest
{
    public string? SearchTerm { get; set; }

    public bool? Active { get; set; }
}
