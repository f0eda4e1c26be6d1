/*
 * Replaces MudBlazor's text for five component keys with Spanish strings; any other key falls back
 * to the base localizer's result.
 */
using MudBlazor;
using Microsoft.Extensions.Localization;

namespace Syrilix.ERP.Desk.Services;

public class SpanishMudLocalizer : MudLocalizer
{
    private Dictionary<string, string> _translations = new()
    {
        { "HeatMap_Less", "Menos" },
        { "HeatMap_More", "Más" },
        { "MudDataGrid_Contains", "Contiene" },
        { "MudDataGrid_Equals", "Es igual a" },
        { "MudDataGrid_Filter", "Filtrar" }
    };

    public override LocalizedString this[string key]
    {
        get
        {
            // A found key returns the Spanish text, with the key as the string's name.
            if (_translations.TryGetValue(key, out var translation))
            {
                return new LocalizedString(key, translation);
            }
            return base[key];
        }
    }
}
