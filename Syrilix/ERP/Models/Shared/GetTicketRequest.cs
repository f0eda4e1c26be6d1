/*
 * Asks for one ticket by identifier.
 */
namespace Syrilix.ERP.Models.Shared;

public class GetTicketRequest
{
    public Guid TicketId { get; set; }
}
