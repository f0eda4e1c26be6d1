using System;
using System.Collections.Generic;

namespace Syrilix.AI.Contracts;

/// <summary>
/// Preset de contexto operativo para conmutar ADA entre aplicaciones o skills.
/// </summary>
public sealed record AdaContextPreset(
    string PresetCode,
    AdaAppTag AppTag,
    AdaSkillTag SkillTag,
    string Title,
    string Description,
    string SystemInstruction,
    double RecommendedTemperature = 0.3,
    int RecommendedMaxTokens = 600)
{
    /// <summary>
    /// Read-only aliases. A with-expression must set PresetCode, Title or SystemInstruction to
    /// change what these return.
    /// </summary>
    public string Code => PresetCode;
    public string Name => Title;
    public string SystemPromptTemplate => SystemInstruction;

    /// <summary>
    /// Nombres que usa AdaContextRegistry (AppTag va primero para no repetir la firma del constructor principal).
    /// </summary>
    public AdaContextPreset(AdaAppTag AppTag, string PresetCode, AdaSkillTag SkillTag, string DisplayName, string Description, string SystemPrompt, double Temperature, int MaxOutputTokens)
        : this(PresetCode, AppTag, SkillTag, DisplayName, Description, SystemPrompt, Temperature, MaxOutputTokens) { }
}

/// <summary>
/// Mensaje individual dentro de una conversación.
/// </summary>
public sealed record AdaMessage
{
    /// <summary>
    /// required: object initializers must set Role and Content or the code does not compile.
    /// </summary>
    public required AdaMessageRole Role { get; init; }
    public required string Content { get; init; }
    /// <summary>
    /// Defaults to the UTC time the record is created. A with-copy keeps the original's timestamp,
    /// since the initializer does not run again.
    /// </summary>
    public DateTime Timestamp { get; init; } = DateTime.UtcNow;
}

/// <summary>
/// Descripción de una función o herramienta que la IA puede solicitar ejecutar.
/// </summary>
public sealed record AdaToolDescriptor
{
    /// <summary>
    /// Nombre de la herramienta (ej. CalculadoraFinanciera, ConsultarClima).
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    /// Breve descripción de qué hace la herramienta para que la IA decida cuándo usarla.
    /// </summary>
    public required string Description { get; init; }

    /// <summary>
    /// Esquema JSON (JSON Schema) describiendo los parámetros requeridos por la herramienta.
    /// </summary>
    public required object ParametersSchema { get; init; }
}

/// <summary>
/// Solicitud de ejecución de una herramienta recibida por parte del modelo de IA.
/// </summary>
public sealed record AdaToolCall
{
    /// <summary>
    /// Nombre de la herramienta a invocar.
    /// </summary>
    public required string ToolName { get; init; }

    /// <summary>
    /// Argumentos extraídos por la IA en formato de diccionario dinámico.
    /// </summary>
    public required Dictionary<string, object> Arguments { get; init; }
}

/// <summary>
/// Resultado emitido por la ejecución de una herramienta para alimentar de nuevo el historial de la IA.
/// </summary>
public sealed record AdaToolResult
{
    /// <summary>
    /// Nombre de la herramienta ejecutada.
    /// </summary>
    public required string ToolName { get; init; }

    /// <summary>
    /// Salida devuelta por la herramienta (texto plano, resultado de consulta, etc.).
    /// </summary>
    public required string Result { get; init; }

    /// <summary>
    /// Indica si la ejecución finalizó correctamente.
    /// </summary>
    public bool Success { get; init; } = true;
}
