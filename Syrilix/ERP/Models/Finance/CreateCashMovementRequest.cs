/*
 * Input for recording a manual cash income or expense in a session, tied to a payment way.
 */
namespace Syrilix.ERP.Models.Finance;

public class CreateCashMovementRequest
{
    public Guid SessionId { get; set; }

    public string Type { get; set; } = "Income"; // Income | Expense

    public decimal Amount { get; set; }

    public string Concept { get; set; } = string.Empty;

    public Guid PaymentWayId { get; set; }
}
