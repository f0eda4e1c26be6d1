namespace Syrilix.ERP.Models.Production.PastryOrder;

public class GetPastryOrderResponse
{
}
