using System.Globalization;

namespace Syrilix.Shared.Messages;

/// <summary>
/// Resolución de textos de mensajes. El idioma se toma de la cultura activa del hilo
/// (<see cref="CultureInfo.CurrentUICulture"/>).
/// </summary>
public static class Msg
{
    // El idioma del sistema es español: si la cultura activa no tiene la clave, se resuelve por es-AR.
    private static readonly CultureInfo DefaultFallbackCulture = CultureInfo.GetCultureInfo("es-AR");

    public static string Get(this MessageDef def, params object?[] args)
        => Get(def, CultureInfo.CurrentUICulture, args);

    /// <summary>
    /// Variante testeable: resuelve en una cultura explícita sin depender del hilo;
    /// cae a <c>CurrentUICulture</c> solo si es <c>null</c>.
    /// </summary>
    public static string Get(MessageDef def, CultureInfo? culture, params object?[] args)
    {
        var effective = culture ?? CultureInfo.CurrentUICulture;
        // Order: the requested culture, then es-AR, then the key itself, so a missing resource
        // shows its key instead of null.
        var template = Messages.ResourceManager.GetString(def.ResourceKey, effective)
                       ?? Messages.ResourceManager.GetString(def.ResourceKey, DefaultFallbackCulture)
                       ?? def.ResourceKey;

        // Without args the template is returned unformatted, so literal braces survive. With args,
        // numbers and dates follow the effective culture.
        return args is { Length: > 0 }
            ? string.Format(effective, template, args)
            : template;
    }
}
