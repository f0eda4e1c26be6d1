using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Pages.Admin.Mark;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syrilix.ERP.Desk.Components.Shared
{
	/// <summary>
	/// Autocomplete component for selecting a Mark (Brand) from product/service lookups.
	/// Provides async search with debounce and an inline create button for quick brand creation.
	/// </summary>
	public class MarkAutocomplete : ComponentBase
	{
		#region Parameters - Binding

		[Parameter]
		public Guid? SelectedMarkId { get; set; }

		/// <summary>
		/// Optional: name shown for the selected mark before it is loaded.
		/// </summary>
		[Parameter]
		public string? InitialName { get; set; }

		[Parameter]
		public EventCallback<Guid?> SelectedMarkIdChanged { get; set; }

		[Parameter]
		public EventCallback<Guid?> OnMarkSelected { get; set; }

		[Parameter]
		public bool Dense { get; set; }

		[Parameter]
		public bool Required { get; set; }

		[Parameter]
		public bool Disabled { get; set; }

		[Parameter]
		public bool Clearable { get; set; }

		[Parameter]
		public bool AllowCreate { get; set; }

		[Parameter]
		public string? CreatePermission { get; set; }

		[Parameter]
		public MudBlazor.Margin? Margin { get; set; }

		#endregion

		#region Parameters - MarkAutocomplete specific (Field customization)
		
		[Parameter]
		public string Label { get; set; } = "Marca";

		[Parameter]
		public Variant Variant { get; set; } = Variant.Outlined;

		[Parameter]
		public string RequiredError { get; set; } = "La marca es requerida";

		[Parameter]
		public string Style { get; set; } = "";

		[Parameter]
		public string Class { get; set; } = "";
		#endregion

		#region Parameters - Only lookup registered


		/// <summary>
		/// Optional: filter only active marks.
		/// </summary>
		[Parameter]
		public bool OnlyActive { get; set; } = true;

		#endregion

		#region Cache
		/// <summary>
		/// Cache for superficial data - for initial display before search.
		/// </summary>
		private readonly Dictionary<Guid, LookupItemDTO> _markCache = [];
		#endregion

		#region Services
		[Inject]
		private IMarkService MarkService { get; set; } = default!;

		[Inject]
		private ISnackbar Snackbar { get; set; } = default!;

		[Inject]
		private IDialogService DialogService { get; set; } = default!;

		[Inject]
		private Authorization.Contracts.IPermissionService PermissionService { get; set; } = default!;
		#endregion


		/// <summary>
		/// Checks if user has create permission.
		/// </summary>
		private bool _canCreate =>
			AllowCreate && (string.IsNullOrEmpty(CreatePermission) || PermissionService.CanCreate(CreatePermission));

		/// <summary>
		/// Opens dialog to create a new brand.
		/// The button is only shown if the user has permission to create.
		/// </summary>
		private async Task OpenCreateDialogAsync()
		{
			var options = new DialogOptions
			{
				MaxWidth = MaxWidth.Medium,
				FullWidth = true
			};

			var dialog = await DialogService.ShowAsync<MarkFormDialog>(
				"Nueva Marca",
				options);

			var result = await dialog.Result;

			// A null or canceled result leaves the selection unchanged.
			if (result != null && !result.Canceled)
			{
				if (result.Data is LookupItemDTO item)
				{
					// Add to cache immediately
					_markCache[item.AsGuid()] = item;
					// Auto-select the new brand
					await OnValueChanged(item);
				}
			}
		}
		
		
		private MudAutocomplete<LookupItemDTO>? _autocomplete;

		/// <summary>
		/// Gets the currently selected brand from cache.
		/// </summary>
		private LookupItemDTO? SelectedMark =>
			SelectedMarkId.HasValue && _markCache.TryGetValue(SelectedMarkId.Value, out var brand) ? brand : null;

		#region Search

		/// <summary>
		/// Search function for autocomplete.
		/// Returns brands that match the search term.
		/// </summary>
		private async Task<IEnumerable<LookupItemDTO>> SearchMarks(
			string value,
			CancellationToken cancellationToken)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return [];
			}

			try
			{
				var request = new LookupRequest
				{
					SearchTerm = value
				};

				var response = await MarkService.GetMarkLookupAsync(
					request,
					cancellationToken);

				// A newer keystroke cancels this search. Throwing here discards the late response,
				// and the catch below returns an empty list without a message.
				cancellationToken.ThrowIfCancellationRequested();

				if (response.Status)
				{
					var items = response.Data!;

					// Cache the complete data of the items found
					foreach (var item in items)
					{
						// Results are cached so SelectedMark can resolve the chosen item after the
						// parent binds the id back.
						_markCache[item.AsGuid()] = item;
					}

					return items;
				}

				// Only show error if not cancelled
				if (!cancellationToken.IsCancellationRequested)
				{
					Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
				}

				return [];
			}
			catch (OperationCanceledException)
			{
				// Ignore cancelation silently (happens when user types quickly)
				return [];
			}
			catch (Exception ex)
			{
				if (!cancellationToken.IsCancellationRequested)
				{
					Snackbar.Add(Syrilix.Shared.Messages.Err.Net.SimpleStatusError, Severity.Error, ex.Message);
				}
				return [];
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Handles the value change in the autocomplete.
		/// </summary>
		private async Task OnValueChanged(LookupItemDTO? mark)
		{
			if (mark is not null)
			{
				// The local id is set before notifying the parent, so the next render shows the
				// choice even if the parent does not bind SelectedMarkId.
				SelectedMarkId = mark.AsGuid();

				// Add to cache
				_markCache[mark.AsGuid()] = mark;

				await SelectedMarkIdChanged.InvokeAsync(SelectedMarkId);
				
				if (OnMarkSelected.HasDelegate)
				{
					await OnMarkSelected.InvokeAsync(mark.AsGuid());
				}
			}
			else
			{
				SelectedMarkId = null;

				await SelectedMarkIdChanged.InvokeAsync(null);
				if (OnMarkSelected.HasDelegate)
				{
					await OnMarkSelected.InvokeAsync(null);
				}
			}
		}

		#endregion

		#region Data Loading

		/// <summary>
		/// Loads a brand by ID to cache (for initial display when editing).
		/// </summary>
		private async Task LoadMarkAsync(Guid markId)
		{
			try
			{
				var response = await MarkService.GetMarkAsync(markId);
				
				if (response is not null && response.Status && response.Data is not null)
				{
					var item = new LookupItemDTO
					{
						Id = response.Data.MarkId,
						Name = response.Data.Name
					};

					// Keyed by the requested id, not the MarkId in the response, so SelectedMark
					// finds it under the bound value.
					_markCache[markId] = item;

					// Trigger validation now that the object exists in Cache
					if (_autocomplete is not null)
					{
						// Required validation ran while Value was still null. Re-validating clears
						// the stale error now that the item resolves.
						await _autocomplete.ValidateAsync();
					}

					StateHasChanged();
				}
			}
			catch
			{
				// Silent fail for initial load
			}
		}

		protected override void OnParametersSet()
		{
			// Runs before OnParametersSetAsync. Seeding from InitialName here lets that method
			// find the id cached and skip the server fetch. Guid.Empty counts as no selection.
			if (SelectedMarkId is Guid id && id != Guid.Empty)
			{
				// Try load name from initial property
				if (!string.IsNullOrWhiteSpace(InitialName) && !_markCache.ContainsKey(id))
				{
					// Only fills a missing entry and never overwrites one already cached from a
					// search or a load.
					_markCache[id] = new LookupItemDTO
					{
						Id = id,
						Name = InitialName
					};
				}
			}
		}

		/// <summary>
		/// Called when parameters are set.
		/// Loads the selected brand into the cache if needed.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			if (SelectedMarkId.HasValue && SelectedMarkId.Value != Guid.Empty)
			{
				// Load selected mark if needed
				if (!_markCache.ContainsKey(SelectedMarkId.Value))
				{
					await LoadMarkAsync(SelectedMarkId.Value);
				}
				else if (_autocomplete is not null)
				{
					// Trigger validation on parameter set to sync MudForm with cache
					await _autocomplete.ValidateAsync();
				}
			}
		}
		#endregion

		#region Rendering

		/// <summary>
		/// Renders the name of a lookup item as text.
		/// </summary>
		private static RenderFragment RenderItemName(LookupItemDTO item) => builder =>
		{
			builder.OpenComponent<MudText>(0);
			builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(content => content.AddContent(2, item.Name)));
			builder.CloseComponent();
		};

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex align-center w-100 gap-1");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "style", "flex-grow: 1;");

			builder.OpenComponent<MudAutocomplete<LookupItemDTO>>(4);
			builder.AddComponentParameter(5, "Value", SelectedMark);
			builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<LookupItemDTO>(this, OnValueChanged));
			builder.AddComponentParameter(7, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<LookupItemDTO>>>(SearchMarks));
			builder.AddComponentParameter(8, "ToStringFunc", new Func<LookupItemDTO?, string>(item => item?.Name ?? string.Empty));
			builder.AddComponentParameter(9, "Label", Label);
			builder.AddComponentParameter(10, "Variant", Variant);
			// An explicit Margin takes precedence over Dense.
			builder.AddComponentParameter(11, "Margin", Margin ?? (Dense ? MudBlazor.Margin.Dense : MudBlazor.Margin.None));
			builder.AddComponentParameter(12, "Required", Required);
			builder.AddComponentParameter(13, "RequiredError", RequiredError);
			builder.AddComponentParameter(14, "Disabled", Disabled);
			builder.AddComponentParameter(15, "MaxItems", (int?)50);
			// SearchMarks also returns nothing for whitespace, so a blank term never reaches the
			// service.
			builder.AddComponentParameter(16, "MinCharacters", 2);
			builder.AddComponentParameter(17, "DebounceInterval", 300);
			builder.AddComponentParameter(18, "ResetValueOnEmptyText", true);
			builder.AddComponentParameter(19, "CoerceText", true);
			builder.AddComponentParameter(20, "CoerceValue", true);
			builder.AddComponentParameter(21, "Adornment", Adornment.End);
			builder.AddComponentParameter(22, "AdornmentIcon", Icons.Material.Filled.Search);
			builder.AddComponentParameter(23, "Style", Style);
			builder.AddComponentParameter(24, "Class", Class);
			builder.AddComponentParameter(25, "Clearable", Clearable);
			builder.AddComponentParameter(26, "ItemTemplate", (RenderFragment<LookupItemDTO>)RenderItemName);
			builder.AddComponentParameter(27, "ItemSelectedTemplate", (RenderFragment<LookupItemDTO>)RenderItemName);
			// _autocomplete stays null until the first render completes, hence the null checks
			// before ValidateAsync.
			builder.AddComponentReferenceCapture(28, value => _autocomplete = (MudAutocomplete<LookupItemDTO>)value);
			builder.CloseComponent();

			builder.CloseElement();

			// The button needs AllowCreate. An empty CreatePermission skips the permission check.
			if (_canCreate)
			{
				// Sequence numbers continue from the autocomplete block and stay fixed whether or
				// not this branch renders.
				builder.OpenComponent<MudIconButton>(29);
				builder.AddComponentParameter(30, "Icon", Icons.Material.Filled.Add);
				builder.AddComponentParameter(31, "Size", Size.Small);
				builder.AddComponentParameter(32, "Color", Color.Primary);
				builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateDialogAsync));
				builder.AddComponentParameter(34, "Title", "Crear Nueva Marca");
				builder.AddComponentParameter(35, "Class", "mt-2");
				builder.CloseComponent();
			}

			builder.CloseElement();
		}

		#endregion
	}
}
