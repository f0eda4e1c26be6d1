/*
 * Loads every sold product for the given date range, document type and company once, when the
 * dialog initializes, then filters that list in memory by product name as the search term changes.
 * The load turns the optional dates into UTC start and end bounds, passes the local UTC offset
 * with them, and shows a snackbar if the load fails.
 */
using Syrilix.ERP.Client.Services.Analytics;
using Syrilix.ERP.Models.Analytics;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Shared.Utils.Extensions;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Analytics;

public partial class AllSoldProductsDialog : ComponentBase
{
	/// <summary>
	/// Captured once, when the component is created, from the machine's current offset. For
	/// example, UTC-3 gives -180.
	/// </summary>
	private readonly int _timezoneOffsetMinutes = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes;
	private List<TopProductData> _allProducts = [];
	private bool _loading = true;
	private string _searchTerm = string.Empty;

	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
	[Parameter] public DateTime? StartDate { get; set; }
	[Parameter] public DateTime? EndDate { get; set; }
	[Parameter] public int? DocType { get; set; }
	[Parameter] public Guid? CompanyId { get; set; }
	[Inject] private ITrendsAnalysisService TrendsService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;

	private IEnumerable<TopProductData> FilteredProducts
	{
		get
		{
			// A blank or whitespace-only term returns the whole list. Otherwise the match is a
			// case-insensitive substring of the product name.
			if (!string.IsNullOrWhiteSpace(_searchTerm))
				return _allProducts.Where(p => p.ProductName.Contains(_searchTerm, StringComparison.OrdinalIgnoreCase));
			return _allProducts;
		}
	}

	protected override async Task OnInitializedAsync()
	{
		await LoadAllProductsAsync();
	}

	private async Task LoadAllProductsAsync()
	{
		_loading = true;
		try
		{
			ServiceResponse<TopProductsResponse> response = await TrendsService.GetTopProductsAsync(new TopProductsRequest
			{
				StartDate = StartDate?.ToLocalUtcStart(),
				EndDate = EndDate?.ToLocalUtcEndInclusive(),
				TopCount = 0, // 0 = all products
				DocType = DocType,
				CompanyId = CompanyId,
				TimezoneOffsetMinutes = _timezoneOffsetMinutes
			});

			// If the status is false or there is no data, _allProducts keeps its previous value,
			// which is an empty list on the first load.
			if (response is { Status: true, Data: not null })
				_allProducts = response.Data.Products;
			else
				Snackbar.Add($"Error al cargar productos: {response.Error?.ErrorMessage}", Severity.Error);
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Runs after success, failure or an exception, so the loading state always clears.
			_loading = false;
		}
	}

	private void Close() => MudDialog.Cancel();
}
