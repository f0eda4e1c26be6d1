/*
 * Declares the draft summary response type; it has no members.
 */
namespace Syrilix.ERP.Models.Draft;

public class DraftSummaryResponse
{
}
