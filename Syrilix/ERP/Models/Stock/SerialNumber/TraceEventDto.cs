/*
 * Traceability view of one serial number: its identity, product, status and batch, plus a list of
 * timestamped events, each with a type, a description and an optional user.
 */
namespace Syrilix.ERP.Models.Stock.SerialNumber;

public class SerialTraceabilityDto
{
    public Guid SerialNumberId { get; set; }
    public string Number { get; set; } = null!;
    public string ProductName { get; set; } = null!;
    public string StatusCode { get; set; } = null!;
    public string StatusName { get; set; } = null!;
    public string? BatchNumber { get; set; }

    /// <summary>
    /// Starts empty rather than null, so a serial with no events still has a list.
    /// </summary>
    public List<SerialEventDto> Events { get; set; } = new();
}

public class SerialEventDto
{
    public DateTime Timestamp { get; set; }
    public string EventType { get; set; } = null!;
    public string Description { get; set; } = null!;
    public string? User { get; set; }
}
