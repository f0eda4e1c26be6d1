/*
 * Result of recording a cash movement: the new movement id, its session, and the stored type,
 * amount, concept and creation time.
 */
namespace Syrilix.ERP.Models.Finance;

public class CreateCashMovementResponse
{
    public Guid MovementId { get; set; }

    public Guid SessionId { get; set; }

    public string Type { get; set; } = string.Empty;

    public decimal Amount { get; set; }

    public string Concept { get; set; } = string.Empty;

    public DateTime CreatedAt { get; set; }
}
