using Syrilix.ERP.Client.Services.Finance;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Admin.Finance;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Markdig;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Finance;
public class DynamicPosRevenueSummary
{
	public decimal TotalAmount { get; set; }
	public int Count { get; set; }
	public string PosName { get; set; } = string.Empty;
	public Dictionary<Guid, decimal> AmountsByPaymentWay { get; set; } = new();
}
