/*
 * Lets the user pick a warehouse by typing into a MudBlazor autocomplete, while the parent binds
 * only the warehouse's Guid. The autocomplete works with LookupItemDTO objects, so a dictionary
 * keyed by id keeps every item seen through searches, selections or a direct fetch. The displayed
 * value is looked up there from SelectedWarehouseId. When the parent passes an id that is not
 * cached, OnParametersSetAsync fetches that warehouse first.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared
{
	public class WarehouseAutocomplete : ComponentBase
	{
		[Parameter]
		public Guid? SelectedWarehouseId { get; set; }

		[Parameter]
		public EventCallback<Guid?> SelectedWarehouseIdChanged { get; set; }

		[Parameter]
		public EventCallback<Guid?> OnWarehouseSelected { get; set; }

		[Parameter]
		public string Label { get; set; } = "Almacén";

		[Parameter]
		public bool Dense { get; set; } = false;

		[Parameter]
		public bool Required { get; set; } = false;

		[Parameter]
		public bool Disabled { get; set; } = false;

		[Parameter]
		public bool Clearable { get; set; } = false;

		[Parameter]
		public Variant Variant { get; set; } = Variant.Outlined;

		/// <summary>
		/// An explicit Margin wins; otherwise Dense selects Margin.Dense, and the default is
		/// Margin.None.
		/// </summary>
		[Parameter]
		public Margin? Margin { get; set; }

		[Parameter]
		public string RequiredError { get; set; } = "El almacén es requerido";
		[Parameter]
		public string Style { get; set; } = "";

		[Parameter]
		public string Class { get; set; } = "";

		[Parameter]
		public bool OnlyActive { get; set; } = true;

		[Inject]
		private IWarehouseService WarehouseService { get; set; } = null!;

		[Inject]
		private ISnackbar Snackbar { get; set; } = null!;

		/// <summary>
		/// Entries are only added or overwritten, never removed, so an id once seen keeps resolving
		/// to the last item stored for it.
		/// </summary>
		private readonly Dictionary<Guid, LookupItemDTO> _warehouseCache = new();

		private LookupItemDTO? SelectedWarehouse
		{
			get
			{
				// Returns null both for no id and for an id not yet cached, so the field shows
				// empty until LoadWarehouseAsync fills the cache.
				if (!SelectedWarehouseId.HasValue) return null;
				return _warehouseCache.GetValueOrDefault(SelectedWarehouseId.Value);
			}
		}

		private async Task<IEnumerable<LookupItemDTO>> SearchWarehouses(string value, CancellationToken cancellationToken)
		{
			// Blank input returns no suggestions without calling the service.
			if (string.IsNullOrWhiteSpace(value))
				return Enumerable.Empty<LookupItemDTO>();

			try
			{
				var request = new LookupRequest { SearchTerm = value };
				var result = await WarehouseService.GetWarehouseLookupAsync(request, cancellationToken);

				// If a newer keystroke cancelled this search while the call was in flight, the
				// stale result is discarded here. The catch below then returns an empty list
				// without a snackbar.
				cancellationToken.ThrowIfCancellationRequested();

				if (result != null && result.Status && result.Data != null)
				{
					var warehouses = result.Data;
					foreach (var w in warehouses)
						_warehouseCache[w.AsGuid()] = w;
					return warehouses;
				}
				else if (!cancellationToken.IsCancellationRequested)
				{
					Snackbar.Add(result!.Error.ErrorMessage, Severity.Error);
				}
				return Enumerable.Empty<LookupItemDTO>();
			}
			catch (OperationCanceledException)
			{
				return Enumerable.Empty<LookupItemDTO>();
			}
			catch (Exception ex)
			{
				// Errors are shown only when the search was not cancelled, so abandoned queries
				// stay silent.
				if (!cancellationToken.IsCancellationRequested)
					Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
				return Enumerable.Empty<LookupItemDTO>();
			}
		}

		private async Task OnValueChanged(LookupItemDTO? warehouse)
		{
			if (warehouse != null)
			{
				// The local id is set before raising SelectedWarehouseIdChanged, so the field
				// shows the new pick even when the parent does not bind the value back.
				SelectedWarehouseId = warehouse.AsGuid();
				_warehouseCache[warehouse.AsGuid()] = warehouse;
				await SelectedWarehouseIdChanged.InvokeAsync(warehouse.AsGuid());
				if (OnWarehouseSelected.HasDelegate)
					await OnWarehouseSelected.InvokeAsync(warehouse.AsGuid());
			}
			else
			{
				SelectedWarehouseId = null;
				await SelectedWarehouseIdChanged.InvokeAsync(null);
				if (OnWarehouseSelected.HasDelegate)
					await OnWarehouseSelected.InvokeAsync(null);
			}
		}

		private async Task LoadWarehouseAsync(Guid warehouseId)
		{
			try
			{
				var response = await WarehouseService.GetWarehouseAsync(warehouseId);
				// Only a successful response with data is cached. On a failed response or an
				// exception the id stays uncached, so the field remains empty.
				if (response != null && response.Status && response.Data != null)
				{
					var item = new LookupItemDTO
					{
						Id = response.Data.WarehouseId,
						Name = response.Data.Name
					};
					_warehouseCache[warehouseId] = item;
					StateHasChanged();
				}
			}
			catch
			{
			}
		}

		protected override async Task OnParametersSetAsync()
		{
			// Only ids missing from the cache trigger a fetch, so a re-render with a known id
			// makes no service call. An id whose load failed is fetched again on the next
			// parameter update.
			if (SelectedWarehouseId.HasValue)
			{
				if (!_warehouseCache.ContainsKey(SelectedWarehouseId.Value))
					await LoadWarehouseAsync(SelectedWarehouseId.Value);
			}
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudAutocomplete<LookupItemDTO>>(0);
			builder.AddComponentParameter(1, "Value", SelectedWarehouse);
			builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<LookupItemDTO>(this, OnValueChanged));
			builder.AddComponentParameter(3, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<LookupItemDTO>>>(SearchWarehouses));
			builder.AddComponentParameter(4, "ToStringFunc", new Func<LookupItemDTO, string>(item => item?.Name ?? string.Empty));
			builder.AddComponentParameter(5, "Label", Label);
			builder.AddComponentParameter(6, "Variant", Variant);
			builder.AddComponentParameter(7, "Margin", Margin ?? (Dense ? MudBlazor.Margin.Dense : MudBlazor.Margin.None));
			builder.AddComponentParameter(8, "Required", Required);
			builder.AddComponentParameter(9, "RequiredError", RequiredError);
			builder.AddComponentParameter(10, "Disabled", Disabled);
			// At most 50 suggestions appear, and a search starts from the first character only
			// after 300 ms without typing.
			builder.AddComponentParameter(11, "MaxItems", (int?)50);
			builder.AddComponentParameter(12, "MinCharacters", 1);
			builder.AddComponentParameter(13, "DebounceInterval", 300);
			// Emptying the text resets the value, which reaches OnValueChanged with null and
			// clears the bound id.
			builder.AddComponentParameter(14, "ResetValueOnEmptyText", true);
			builder.AddComponentParameter(15, "CoerceText", true);
			builder.AddComponentParameter(16, "CoerceValue", true);
			builder.AddComponentParameter(17, "Adornment", Adornment.End);
			builder.AddComponentParameter(18, "AdornmentIcon", Icons.Material.Filled.Search);
			builder.AddComponentParameter(19, "Style", Style);
			builder.AddComponentParameter(20, "Class", Class);
			builder.AddComponentParameter(21, "Clearable", Clearable);
			builder.AddAttribute(22, "ItemTemplate", (RenderFragment<LookupItemDTO>)(context => itemBuilder =>
			{
				itemBuilder.OpenComponent<MudText>(23);
				itemBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(25, context.Name)));
				itemBuilder.CloseComponent();
			}));
			builder.AddAttribute(26, "ItemSelectedTemplate", (RenderFragment<LookupItemDTO>)(context => itemBuilder =>
			{
				itemBuilder.OpenComponent<MudText>(27);
				itemBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(29, context.Name)));
				itemBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
