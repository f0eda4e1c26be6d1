namespace Syrilix.ERP.Models.Email;

public class GetEmailAccountResponse
{
}
