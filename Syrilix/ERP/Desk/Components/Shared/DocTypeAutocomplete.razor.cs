using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Componente de autocompletado para seleccionar tipos de documento.
/// Carga datos de forma asíncrona desde el servidor para evitar problemas de renderizado.
/// </summary>
public class DocTypeAutocomplete : ComponentBase
{
	/// <summary>
	/// Tipo de documento seleccionado (Id).
	/// </summary>
	[Parameter] public int? SelectedDocTypeId { get; set; }

	/// <summary>
	/// Callback cuando cambia el tipo de documento seleccionado.
	/// </summary>
	[Parameter] public EventCallback<int?> SelectedDocTypeIdChanged { get; set; }

	/// <summary>
	/// Callback cuando se selecciona un tipo de documento.
	/// </summary>
	[Parameter] public EventCallback<int?> OnDocTypeSelected { get; set; }

	/// <summary>
	/// Si el componente debe mostrarse compacto (Dense).
	/// </summary>
	[Parameter] public bool Dense { get; set; } = false;

	/// <summary>
	/// Si el campo es requerido.
	/// </summary>
	[Parameter] public bool Required { get; set; } = false;

	/// <summary>
	/// Si el campo está deshabilitado.
	/// </summary>
	[Parameter] public bool Disabled { get; set; } = false;

	/// <summary>
	/// Si el campo es limpiable (muestra icono X para limpiar).
	/// </summary>
	[Parameter] public bool Clearable { get; set; } = false;

	/// <summary>
	/// Margen del campo (sobrescribe Dense si se especifica).
	/// </summary>
	[Parameter] public Margin? Margin { get; set; }

	/// <summary>
	/// Label del campo.
	/// </summary>
	[Parameter] public string Label { get; set; } = "Tipo de Documento";

	/// <summary>
	/// Variante del campo (Outlined, Filled, etc.).
	/// </summary>
	[Parameter] public Variant Variant { get; set; } = Variant.Outlined;

	/// <summary>
	/// Mensaje de error cuando el campo es requerido.
	/// </summary>
	[Parameter] public string RequiredError { get; set; } = "El tipo de documento es requerido";

	/// <summary>
	/// Estilos CSS adicionales.
	/// </summary>
	[Parameter] public string Style { get; set; } = "";

	/// <summary>
	/// Clases CSS adicionales.
	/// </summary>
	[Parameter] public string Class { get; set; } = "";

	[Inject] private IAdminDocTypeClient DocTypeClient { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;

	/// <summary>
	/// Keyed by AsInt(). Both the full load and every search add to it, and entries are never
	/// removed.
	/// </summary>
	private readonly Dictionary<int, LookupItemDTO> _docTypeCache = new();

	/// <summary>
	/// Tipo de documento seleccionado actual como LookupItemDTO.
	/// </summary>
	private LookupItemDTO? SelectedDocType
	{
		// Returns null while the id isn't cached, so the field shows empty until LoadDocTypes
		// fills the cache.
		get
		{
			if (!SelectedDocTypeId.HasValue)
				return null;

			return _docTypeCache.GetValueOrDefault(SelectedDocTypeId.Value);
		}
		set
		{
			if (value != null)
			{
				SelectedDocTypeId = value.AsInt();
			}
			else
			{
				SelectedDocTypeId = null;
			}
		}
	}

	protected override Task OnInitializedAsync()
	{
		// NO cargar tipos de documento aquí - cargar solo cuando se necesite
		return Task.CompletedTask;
	}

	/// <summary>
	/// Loads only when the parent passes an id missing from the cache. If the loaded list still
	/// lacks that id, each later parameter set repeats the request.
	/// </summary>
	protected override async Task OnParametersSetAsync()
	{
		// Si se recibe un tipo de documento seleccionado desde el padre que no está en caché, cargar los tipos de documento
		if (SelectedDocTypeId.HasValue && !_docTypeCache.ContainsKey(SelectedDocTypeId.Value))
		{
			await LoadDocTypes();
		}
	}

	/// <summary>
	/// A failed call or a non-success response leaves the cache as it was.
	/// </summary>
	private async Task LoadDocTypes()
	{
		try
		{
			var lookupRequest = new LookupRequest();
			var response = await DocTypeClient.GetDocTypeLookupAsync(lookupRequest, 0, null);

			if (response.Status && response.Data != null)
			{
				foreach (var item in response.Data)
				{
					_docTypeCache[item.AsInt()] = item;
				}
			}
		}
		catch (Exception)
		{
			// Silently handle errors - component will work without cached data
		}
	}

	/// <summary>
	/// Results are merged into the cache so a selected item can later be resolved from its id
	/// alone. Any exception, including cancellation, yields an empty list.
	/// </summary>
	private async Task<IEnumerable<LookupItemDTO>> SearchDocTypes(string value, CancellationToken cancellationToken)
	{
		try
		{
			var request = new LookupRequest { SearchTerm = value };
			var response = await DocTypeClient.GetDocTypeLookupAsync(request, 50, null, cancellationToken);

			if (response.Status && response.Data != null)
			{
				// Cache the results for future lookups
				foreach (var item in response.Data)
				{
					_docTypeCache[item.AsInt()] = item;
				}
				return response.Data;
			}

			return Enumerable.Empty<LookupItemDTO>();
		}
		catch
		{
			return Enumerable.Empty<LookupItemDTO>();
		}
	}

	/// <summary>
	/// Updates the local id before notifying, so the bound value and SelectedDocType agree when the
	/// callbacks run. Clearing sends null to both callbacks.
	/// </summary>
	private async Task OnValueChanged(LookupItemDTO? docType)
	{
		if (docType != null)
		{
			SelectedDocTypeId = docType.AsInt();
			await SelectedDocTypeIdChanged.InvokeAsync(SelectedDocTypeId);

			if (OnDocTypeSelected.HasDelegate)
			{
				await OnDocTypeSelected.InvokeAsync(SelectedDocTypeId);
			}
		}
		else
		{
			SelectedDocTypeId = null;
			await SelectedDocTypeIdChanged.InvokeAsync(null);

			if (OnDocTypeSelected.HasDelegate)
			{
				await OnDocTypeSelected.InvokeAsync(null);
			}
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudAutocomplete<LookupItemDTO>>(0);
		__builder.AddComponentParameter(1, "Value", SelectedDocType);
		__builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<LookupItemDTO>(this, OnValueChanged));
		__builder.AddComponentParameter(3, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<LookupItemDTO>>>(SearchDocTypes));
		__builder.AddComponentParameter(4, "ToStringFunc", new Func<LookupItemDTO, string>(item => item?.Name ?? string.Empty));
		__builder.AddComponentParameter(5, "Label", Label);
		__builder.AddComponentParameter(6, "Variant", Variant);
		// An explicit Margin wins over Dense.
		__builder.AddComponentParameter(7, "Margin", Margin ?? (Dense ? MudBlazor.Margin.Dense : MudBlazor.Margin.None));
		__builder.AddComponentParameter(8, "Required", Required);
		__builder.AddComponentParameter(9, "RequiredError", RequiredError);
		__builder.AddComponentParameter(10, "Disabled", Disabled);
		__builder.AddComponentParameter(11, "MaxItems", (int?)50);
		// A search starts after 1 character and a 300 ms pause in typing, and shows at most 50
		// items.
		__builder.AddComponentParameter(12, "MinCharacters", 1);
		__builder.AddComponentParameter(13, "DebounceInterval", 300);
		// Erasing the text clears the selected value.
		__builder.AddComponentParameter(14, "ResetValueOnEmptyText", true);
		__builder.AddComponentParameter(15, "CoerceText", true);
		__builder.AddComponentParameter(16, "CoerceValue", true);
		__builder.AddComponentParameter(17, "Adornment", Adornment.End);
		__builder.AddComponentParameter(18, "AdornmentIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
		__builder.AddComponentParameter(19, "Style", Style);
		__builder.AddComponentParameter(20, "Class", Class);
		__builder.AddComponentParameter(21, "Clearable", Clearable);
		__builder.AddAttribute(22, "ItemTemplate", (RenderFragment<LookupItemDTO>)(context => itemBuilder =>
		{
			itemBuilder.OpenComponent<MudText>(23);
			itemBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, context.Name)));
			itemBuilder.CloseComponent();
		}));
		__builder.AddAttribute(26, "ItemSelectedTemplate", (RenderFragment<LookupItemDTO>)(context => itemBuilder =>
		{
			itemBuilder.OpenComponent<MudText>(27);
			itemBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, context.Name)));
			itemBuilder.CloseComponent();
		}));
		__builder.CloseComponent();
	}
}
