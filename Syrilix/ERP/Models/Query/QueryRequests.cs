using System.Text.Json;

namespace Syrilix.ERP.Models.Query;

/// <summary>
/// Id is object, so any JSON value can bind to it.
/// </summary>
public class QueryModelRequest
{
    // Search criteria
    public object? Id { get; set; }
}

public class QueryModelResponse
{
    public List<Item>? List { get; set; }

    public class Item
    {
        public object? Value { get; set; }
        public string? Text { get; set; }

        /// <summary>
        /// Extrae el Value como Guid manejando strings, guids nativos y JsonElement.
        /// Elimina el patrón repetido: Guid.Parse(item.Value?.ToString() ?? "")
        /// </summary>
        public Guid AsGuid()
        {
            // A JsonElement that is neither a GUID nor a GUID string throws from GetString or
            // Guid.Parse. Any other non-Guid type fails the cast.
            return Value switch
            {
                Guid g => g,
                JsonElement je => je.TryGetGuid(out var g) ? g : Guid.Parse(je.GetString()!),
                string s => Guid.Parse(s),
                _ => (Guid)Value!
            };
        }

        /// <summary>
        /// Extrae el Value como int manejando strings, ints nativos y JsonElement.
        /// </summary>
        public int AsInt()
        {
            // A long is narrowed by a plain cast. A numeric JsonElement outside int range reaches
            // GetString, which throws for numbers.
            return Value switch
            {
                int i => i,
                JsonElement je => je.ValueKind == JsonValueKind.Number && je.TryGetInt32(out var i) ? i : int.Parse(je.GetString()!),
                long l => (int)l,
                string s => int.Parse(s),
                _ => (int)Value!
            };
        }
    }
}
