/*
 * Searches either providers or clients by name, chosen by IsProvider, and maps each hit to a
 * shared ContactItem row for the inherited search dialog's Items list. DoSearch raises IsLoading
 * and re-renders around the service call, then refocuses the search input.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.ERP.Models.Admin.Provider;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared.Dialogs;

public partial class ContactSearchDialog : SearchDialogBase<ContactSearchDialog.ContactItem>
{
	[Parameter] public bool IsProvider { get; set; }

	[Inject] private IClientService ClientService { get; set; } = null!;
	[Inject] private IProviderService ProviderService { get; set; } = null!;

	protected override async Task DoSearch()
	{
		// A blank or whitespace term returns early, leaving IsLoading and the current Items
		// untouched.
		if (string.IsNullOrWhiteSpace(SearchTerm))
			return;

		IsLoading = true;
		// Re-renders now so the loading state shows while the awaited search runs.
		StateHasChanged();

		if (IsProvider)
		{
			var req = new SearchProviderRequest { Name = SearchTerm, OrderBy = "Name" };
			var res = await ProviderService.SearchProvidersAsync(req);
			// When Status is false, Items keeps its previous results.
			if (res.Status)
			{
				Items = res.Data.Items.Select(p => new ContactItem
				{
					Id = p.ProviderId,
					Name = p.Name,
					TaxId = p.Cuit,
					Original = p
				}).ToList();
			}
		}
		else
		{
			var req = new SearchClientRequest { Name = SearchTerm, OrderBy = "Name" };
			var res = await ClientService.SearchClientsAsync(req);
			if (res.Status)
			{
				Items = res.Data.Items.Select(c => new ContactItem
				{
					Id = c.ClientId,
					Name = c.Name,
					TaxId = c.CuitOrCuil,
					Original = c
				}).ToList();
			}
		}

		IsLoading = false;
		StateHasChanged();
		await FocusSearchInputAsync(0, false);
	}

	public class ContactItem
	{
		public Guid Id { get; set; }
		public string Name { get; set; } = "";
		public string TaxId { get; set; } = "";
		/// <summary>
		/// Keeps the source provider or client record.
		/// </summary>
		public object? Original { get; set; }
	}
}
