namespace Syrilix.Shared.Messages;

/// <summary>
/// Definición estática de un mensaje de dominio: código y clave de recurso, sin texto localizado.
/// El texto se resuelve en runtime usando <see cref="ResourceKey"/> contra el catálogo por cultura.
/// </summary>
public readonly record struct MessageDef(string Code, string ResourceKey)
{
    /// <summary>
    /// Devuelve una copia con otro código, sin mutar esta instancia.
    /// </summary>
    public MessageDef WithCode(string code) => this with { Code = code };
}
