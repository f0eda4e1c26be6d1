/*
 * Shows a client ranking from data supplied by the parent component, formatting each last-purchase
 * time from UTC into local time.
 */
using Syrilix.ERP.Models.Analytics;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Analytics;

public partial class ClientRankingTab : ComponentBase
{
	private readonly int _timezoneOffsetMinutes = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes;
	[Parameter] public List<ClientSalesData> Clients { get; set; } = [];
	[Parameter] public bool Loading { get; set; }

	private string FormatLastPurchase(DateTime? utcDate)
	{
		if (!utcDate.HasValue)
			return "-";

		// Convert UTC to local timezone
		DateTime localDate = DateTime.SpecifyKind(utcDate.Value, DateTimeKind.Utc);
		// Applies the offset captured at construction to every date. For example, 15:00 UTC with
		// -180 becomes 12:00.
		localDate = localDate.AddMinutes(_timezoneOffsetMinutes);
		return localDate.ToString("dd/MM/yyyy HH:mm");
	}
}
