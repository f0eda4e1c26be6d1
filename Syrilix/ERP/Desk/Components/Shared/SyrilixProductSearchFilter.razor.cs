using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Campo de búsqueda de productos con soporte de Código de Barras y modo dual.
/// Por defecto busca solo por Nombre y Código SKU (seguro y rápido).
/// El operador puede activar el switch "Barra" para incluir el código de barras,
/// consciente de los falsos positivos en búsqueda de texto puro vs numérica.
/// </summary>
public class SyrilixProductSearchFilter : ComponentBase
{
    /// <summary>
    /// Icons are raw SVG inner markup strings passed straight to the MudBlazor icon parameters.
    /// </summary>
    private const string SearchIconSvg =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

    private const string BarcodeIconSvg =
        "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M9.5,6.5v3h-3v-3H9.5 M11,5H5v6h6V5L11,5z M9.5,14.5v3h-3v-3H9.5 M11,13H5v6h6V13L11,13z M17.5,6.5v3h-3v-3H17.5 M19,5h-6v6 h6V5L19,5z M13,13h1.5v1.5H13V13z M14.5,14.5H16V16h-1.5V14.5z M16,13h1.5v1.5H16V13z M13,16h1.5v1.5H13V16z M14.5,17.5H16V19h-1.5 V17.5z M16,16h1.5v1.5H16V16z M17.5,14.5H19V16h-1.5V14.5z M17.5,17.5H19V19h-1.5V17.5z M22,7h-2V4h-3V2h5V7z M22,22v-5h-2v3h-3v2 H22z M2,22h5v-2H4v-3H2V22z M2,2v5h2V4h3V2H2z\"/>";

    /// <summary>
    /// Texto actual de búsqueda (enlace bidireccional con @bind-SearchTerm).
    /// </summary>
    [Parameter]
    public string SearchTerm { get; set; }

    [Parameter]
    public EventCallback<string> SearchTermChanged { get; set; }

    /// <summary>
    /// Si es true, incluye el campo de Código de Barras en la búsqueda.
    /// Por defecto es false (solo Nombre + SKU) para evitar falsos positivos numéricos.
    /// </summary>
    [Parameter]
    public bool IncludeBarcode { get; set; } = false;

    [Parameter]
    public EventCallback<bool> IncludeBarcodeChanged { get; set; }

    /// <summary>
    /// Callback que se dispara al presionar Enter o al hacer clic en la lupa.
    /// Reemplaza/complementa el Immediate=true del MudTextField.
    /// </summary>
    [Parameter]
    public EventCallback OnSearch { get; set; }

    /// <summary>
    /// Etiqueta mostrada en el campo. Si se deja vacía, toma texto dinámico según IncludeBarcode.
    /// </summary>
    [Parameter]
    public string Label { get; set; }

    /// <summary>
    /// Placeholder del campo. Si se deja vacía, toma texto dinámico según IncludeBarcode.
    /// </summary>
    [Parameter]
    public string Placeholder { get; set; }

    /// <summary>
    /// Intervalo de debounce en ms entre keystrokes antes de activar búsqueda automática.
    /// </summary>
    [Parameter]
    public double DebounceInterval { get; set; }

    /// <summary>
    /// Si es true, auto-busca al escribir con debounce (sin necesidad de presionar Enter).
    /// Por defecto es false: Enter/lupa dispara la búsqueda.
    /// IMPORTANTE: Cuando el usuario borra el campo (Clear), se dispara OnSearch una sola vez
    /// para no romper Contains("") en páginas que lo usan.
    /// </summary>
    [Parameter]
    public bool AutoSearchOnTyping { get; set; } = false;

    /// <summary>
    /// Clases CSS adicionales para el contenedor.
    /// </summary>
    [Parameter]
    public string Class { get; set; }

    /// <summary>
    /// Estilos inline adicionales para el contenedor.
    /// </summary>
    [Parameter]
    public string Style { get; set; }

    /// <summary>
    /// Variant del MudTextField. Por defecto Outlined.
    /// </summary>
    [Parameter]
    public Variant Variant { get; set; } = Variant.Outlined;

    /// <summary>
    /// Margin del MudTextField. Por defecto Dense.
    /// </summary>
    [Parameter]
    public Margin Margin { get; set; } = Margin.Dense;

    /// <summary>
    /// Si es true, el campo se muestra compacto (menor altura).
    /// </summary>
    [Parameter]
    public bool Dense { get; set; } = true;

    /// <summary>
    /// Si es true, muestra boton X para limpiar.
    /// </summary>
    [Parameter]
    public bool Clearable { get; set; } = true;

    /// <summary>
    /// Si es true, el campo actualiza SearchTerm en cada tecla (immediate).
    /// Util para busqueda UI inmediata.
    /// </summary>
    [Parameter]
    public bool Immediate { get; set; } = true;

    /// <summary>
    /// Texto dinamico del label basado en IncludeBarcode.
    /// </summary>
    private string EffectiveLabel =>
        string.IsNullOrWhiteSpace(Label)
            ? (IncludeBarcode ? "Producto (Nombre / SKU / Barra)" : "Producto (Nombre / Código SKU)")
            : Label;

    /// <summary>
    /// Texto dinamico del placeholder basado en IncludeBarcode.
    /// </summary>
    private string EffectivePlaceholder =>
        string.IsNullOrWhiteSpace(Placeholder)
            ? (IncludeBarcode ? "Nombre, código SKU o barra..." : "Nombre o código SKU (ej. 882)...")
            : Placeholder;

    /// <summary>
    /// Texto del tooltip/ayuda para el switch Barra, para evitar que el operador se pierda.
    /// </summary>
    private string BarcodeTooltipText =>
        IncludeBarcode
            ? "Búsqueda por Código de Barras ACTIVADA (Nombre + Código SKU + Cód. Barras). Clic para buscar solo por Nombre y SKU."
            : "Buscando solo por Nombre y Código SKU (evita falsos positivos con números de barra). Clic para incluir Cód. Barras.";

    /// <summary>
    /// Pushes the new text to the parent and, depending on mode, fires the search.
    /// </summary>
    private async Task OnValueChangedAsync(string value)
    {
        // Cuando el usuario borra el campo (Clear), disparar OnSearch una sola vez
        // para que las páginas restablezcan la lista sin filtro (evita NRE con Contains(null))
        bool wasCleared = !string.IsNullOrWhiteSpace(SearchTerm) && string.IsNullOrWhiteSpace(value);

        // The local value is stored before notifying, so the field keeps the text even when the
        // parent does not bind SearchTermChanged.
        SearchTerm = value;
        if (SearchTermChanged.HasDelegate)
        {
            await SearchTermChanged.InvokeAsync(value);
        }

        // Auto-busqueda al escribir o al limpiar el campo
        if (AutoSearchOnTyping || wasCleared)
        {
            if (OnSearch.HasDelegate)
            {
                await OnSearch.InvokeAsync();
            }
        }
    }

    /// <summary>
    /// Toggling always re-runs the search, even with AutoSearchOnTyping off, because the mode
    /// changes which products match. IncludeBarcodeChanged runs first so the parent reads the new
    /// mode during OnSearch.
    /// </summary>
    private async Task ToggleIncludeBarcodeAsync()
    {
        IncludeBarcode = !IncludeBarcode;
        if (IncludeBarcodeChanged.HasDelegate)
        {
            await IncludeBarcodeChanged.InvokeAsync(IncludeBarcode);
        }

        // Re-disparar busqueda para refrescar filtro
        if (OnSearch.HasDelegate)
        {
            await OnSearch.InvokeAsync();
        }
    }

    private async Task TriggerSearchAsync()
    {
        if (OnSearch.HasDelegate)
        {
            await OnSearch.InvokeAsync();
        }
    }

    private async Task HandleKeyDownAsync(KeyboardEventArgs e)
    {
        // Only the Enter key triggers a search. Every other key is ignored here.
        if (e.Key == "Enter")
        {
            await TriggerSearchAsync();
        }
    }

    /// <summary>
    /// Evalúa si un producto coincide con el término de búsqueda según el modo actual.
    /// Helper estático reutilizable en cualquier página que filtre productos.
    /// </summary>
    public static bool Matches(string? searchTerm, bool includeBarcode, string? productName, string? productCode, string? barcode = null)
    {
        // A null or blank term matches every product, so an empty field shows the full list.
        if (string.IsNullOrWhiteSpace(searchTerm))
        {
            return true;
        }

        // Only the term is trimmed, not the fields. " 882 " matches a SKU "A8823".
        var term = searchTerm.Trim();

        // 1) Siempre buscar por Name (Contains, case-insensitive)
        if (!string.IsNullOrEmpty(productName) && productName.Contains(term, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        // 2) Siempre buscar por Code / SKU (Contains, case-insensitive)
        if (!string.IsNullOrEmpty(productCode) && productCode.Contains(term, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        // 3) Solo buscar barcode si el operador activó explícitamente el switch
        if (includeBarcode && !string.IsNullOrEmpty(barcode) && barcode.Contains(term, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        // Null or empty fields never match, so a product with no name, SKU or barcode passes only
        // a blank term.
        return false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // A null Class concatenates as empty, leaving only a trailing space.
        builder.AddAttribute(1, "class", "syrilix-product-search-wrapper " + Class);
        builder.AddAttribute(2, "style", Style);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "syrilix-product-search-input");
        builder.OpenComponent<MudTextField<string>>(5);
        builder.AddComponentParameter(6, "Value", SearchTerm);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChangedAsync));
        builder.AddComponentParameter(8, "Label", EffectiveLabel);
        builder.AddComponentParameter(9, "Placeholder", EffectivePlaceholder);
        builder.AddComponentParameter(10, "Variant", Variant);
        builder.AddComponentParameter(11, "Margin", Margin);
        builder.AddComponentParameter(12, "Dense", Dense);
        builder.AddComponentParameter(13, "Clearable", Clearable);
        builder.AddComponentParameter(14, "Immediate", Immediate);
        // DebounceInterval defaults to 0 when the caller does not set it.
        builder.AddComponentParameter(15, "DebounceInterval", DebounceInterval);
        builder.AddComponentParameter(16, "Adornment", Adornment.End);
        builder.AddComponentParameter(17, "AdornmentIcon", SearchIconSvg);
        // Clicking the magnifier searches the same way as Enter, whatever AutoSearchOnTyping is.
        builder.AddComponentParameter(18, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, TriggerSearchAsync));
        builder.AddComponentParameter(19, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDownAsync));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<MudTooltip>(20);
        builder.AddComponentParameter(21, "Text", BarcodeTooltipText);
        builder.AddComponentParameter(22, "Placement", Placement.Top);
        builder.AddComponentParameter(23, "Arrow", true);
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(25, "button");
            // Type "button" keeps the toggle from submitting an enclosing form.
            content.AddAttribute(26, "type", "button");
            // The "active" or "inactive" class is the main visual cue for the mode. The "ON" badge
            // below is added only when barcode search is on.
            content.AddAttribute(27, "class", "barcode-mode-chip " + (IncludeBarcode ? "active" : "inactive"));
            content.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleIncludeBarcodeAsync));

            content.OpenComponent<MudIcon>(29);
            content.AddComponentParameter(30, "Icon", BarcodeIconSvg);
            content.AddComponentParameter(31, "Size", Size.Small);
            content.AddComponentParameter(32, "Class", "barcode-chip-icon");
            content.CloseComponent();

            content.AddMarkupContent(33, "<span class=\"barcode-chip-label\">Barra</span>");
            if (IncludeBarcode)
            {
                content.AddMarkupContent(34, "<span class=\"barcode-chip-badge\">ON</span>");
            }

            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
