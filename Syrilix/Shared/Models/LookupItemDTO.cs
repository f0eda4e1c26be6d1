/*
 * Holds a lookup pair whose Id may be a typed value or a raw JsonElement, and converts it to a
 * Guid or an int on demand.
 */
using System.Text.Json;

namespace Syrilix.Shared.Models;

/// <summary>Par id/nombre de los combos de búsqueda.</summary>
public class LookupItemDTO
{
    public object? Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public Guid AsGuid() => Id switch
    {
        Guid g => g,
        JsonElement je => je.TryGetGuid(out var g) ? g : Guid.Parse(je.ToString()),
        _ => Guid.Parse(Id?.ToString() ?? string.Empty)
    };

    /// <summary>
    /// A JSON number is read directly, and any other JsonElement is parsed from its string, so "42"
    /// gives 42.
    /// </summary>
    public int AsInt() => Id switch
    {
        int i => i,
        JsonElement je when je.ValueKind == JsonValueKind.Number => je.GetInt32(),
        JsonElement je => int.Parse(je.GetString()!),
        _ => Convert.ToInt32(Id)
    };
}
