namespace Syrilix.ERP.Models.Email;

public class EmailAccountSummaryDto
{
}
