/*
 * Maps free-form provider names onto a fixed set of provider codes, and keys default models, base
 * URLs, display labels and model pick-lists off that code. Lookups after Normalize route their
 * input through it first, so blank or unrecognised input resolves to the Gemini entries.
 * AdaSettingsDto holds the active provider configuration and uses the same normalisation to decide
 * whether an API key is needed. TestAdaConnectionResponse carries the outcome of a connection test
 * back to the caller.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.AI.Contracts;

public static class AdaProviderCode
{
    public const string Gemini = "GEMINI";
    public const string OpenAi = "OPENAI";
    public const string Anthropic = "ANTHROPIC";
    public const string Groq = "GROQ";
    public const string OllamaCustom = "OLLAMA_CUSTOM";
    public const string HeuristicLocal = "HEURISTIC_LOCAL";

    /// <summary>
    /// Trims and upper-cases before matching, so "  claude " becomes "ANTHROPIC" and "free-mock"
    /// becomes "HEURISTIC_LOCAL". Null, whitespace and any unlisted name fall back to Gemini rather
    /// than failing.
    /// </summary>
    public static string Normalize(string rawProvider)
    {
        if (string.IsNullOrWhiteSpace(rawProvider)) return Gemini;
        return rawProvider.Trim().ToUpperInvariant() switch
        {
            "GEMINI" or "GOOGLE" or "GOOGLE_GEMINI" => Gemini,
            "OPENAI" or "GPT" => OpenAi,
            "ANTHROPIC" or "CLAUDE" => Anthropic,
            "GROQ" => Groq,
            "OLLAMA_CUSTOM" or "OLLAMA" or "CUSTOM" or "LOCAL" => OllamaCustom,
            "HEURISTIC_LOCAL" or "HEURISTIC" or "FREE-MOCK" or "MOCK" => HeuristicLocal,
            _ => Gemini
        };
    }

    /// <summary>
    /// Unlike Normalize, this has no fallback, so null, whitespace and unknown names return false.
    /// It accepts only the six codes plus the aliases "GOOGLE", "CLAUDE", "OLLAMA" and "MOCK".
    /// Aliases such as "GPT", "LOCAL" or "FREE-MOCK" still normalise but return false here.
    /// </summary>
    public static bool IsValidProvider(string rawProvider)
    {
        if (string.IsNullOrWhiteSpace(rawProvider)) return false;
        var normalized = rawProvider.Trim().ToUpperInvariant();
        return normalized is Gemini or "GOOGLE" or OpenAi or "CLAUDE" or "OLLAMA" or Anthropic or Groq or "MOCK" or OllamaCustom or HeuristicLocal;
    }

    /// <summary>
    /// Normalises first, so an alias like "ollama" yields "llama3.2" and an empty string yields the
    /// Gemini default.
    /// </summary>
    public static string GetDefaultModel(string providerCode)
    {
        return Normalize(providerCode) switch
        {
            Gemini => "gemini-2.5-flash",
            OpenAi => "gpt-4o-mini",
            Anthropic => "claude-3-5-haiku-latest",
            Groq => "llama-3.3-70b-versatile",
            OllamaCustom => "llama3.2",
            HeuristicLocal => "ada-heuristic-local",
            _ => "gemini-2.5-flash"
        };
    }

    /// <summary>
    /// The heuristic provider has no arm of its own, so it gets an empty string, meaning no
    /// endpoint. Ollama points at a loopback address.
    /// </summary>
    public static string GetDefaultBaseUrl(string providerCode)
    {
        return Normalize(providerCode) switch
        {
            Gemini => "https://generativelanguage.googleapis.com/v1beta",
            OpenAi => "https://api.openai.com/v1",
            Anthropic => "https://api.anthropic.com/v1",
            Groq => "https://api.groq.com/openai/v1",
            OllamaCustom => "http://localhost:11434/v1",
            _ => string.Empty
        };
    }

    /// <summary>
    /// Matching is case-insensitive, but a name that is not listed comes back trimmed with its
    /// original casing. For example, " Gemini-1.5-Flash " becomes "gemini-2.5-flash", while
    /// "Gemini-2.5-Pro" is returned unchanged. Only Gemini names are rewritten, and the provider
    /// code is not consulted.
    /// </summary>
    public static string NormalizeGeminiModelName(string rawModel)
    {
        if (string.IsNullOrWhiteSpace(rawModel))
            return "gemini-2.5-flash";

        var cleaned = rawModel.Trim();
        
        // Normalize old or retired identifiers to active stable architectures
        return cleaned.ToLowerInvariant() switch
        {
            "gemini-1.5-flash" or
            "gemini-2.0-flash" or
            "gemini-1.5-pro" or
            "gemini-2.0-flash-lite" or
            "gemini-2.5-flash-lite" or
            "gemini-flash" or
            "gemini-flash-latest" => "gemini-2.5-flash",
            _ => cleaned
        };
    }

    /// <summary>
    /// The heuristic provider reaches its label through the default arm, as does any input that
    /// normalises to nothing else.
    /// </summary>
    public static string GetDisplayName(string providerCode)
    {
        return Normalize(providerCode) switch
        {
            Gemini => "Google Gemini",
            OpenAi => "OpenAI GPT-4o",
            Anthropic => "Anthropic Claude",
            Groq => "Groq Cloud",
            OllamaCustom => "Ollama / Endpoint Local",
            _ => "Motor Heurístico Local ($0)"
        };
    }

    /// <summary>
    /// Returns value/label pairs for a selector. The visionRequired flag only changes the Groq and
    /// Ollama lists; the other providers return the same list either way. The first Gemini, OpenAI
    /// and Anthropic entries match GetDefaultModel for those providers.
    /// </summary>
    public static IReadOnlyList<(string Value, string Label)> GetModelsForProvider(string providerCode, bool visionRequired = false)
    {
        return Normalize(providerCode) switch
        {
            Gemini => new[]
            {
                ("gemini-2.5-flash", "Gemini 2.5 Flash (Recomendado)"),
                ("gemini-3.5-flash", "Gemini 3.5 Flash (Visión & Razonamiento Ultra Rápido)"),
                ("gemini-3.1-flash-lite", "Gemini 3.1 Flash-Lite (Alta Cuota · Baja Latencia)"),
                ("gemini-3-flash-preview", "Gemini 3 Flash Preview"),
                ("gemini-2.5-pro", "Gemini 2.5 Pro (Razonamiento Profundo)")
            },
            OpenAi => new[]
            {
                ("gpt-4o-mini", "gpt-4o-mini (Recomendado · Baja Latencia)"),
                ("gpt-4o", "gpt-4o (Alta Precisión Multimodal)")
            },
            Anthropic => new[]
            {
                ("claude-3-5-haiku-latest", "claude-3-5-haiku-latest (Ultra Rápido)"),
                ("claude-3-7-sonnet-latest", "claude-3-7-sonnet-latest (Alta Precisión)")
            },
            Groq => visionRequired
                ? new[]
                {
                    ("llama-3.2-11b-vision-preview", "llama-3.2-11b-vision-preview (Ultra-Low Latency)"),
                    ("llama-3.2-90b-vision-preview", "llama-3.2-90b-vision-preview (Alta Precisión)")
                }
                : new[]
                {
                    ("llama-3.3-70b-versatile", "llama-3.3-70b-versatile (Recomendado)"),
                    ("llama-3.2-90b-vision-preview", "llama-3.2-90b-vision-preview")
                },
            OllamaCustom => visionRequired
                ? new[]
                {
                    ("llava:13b", "llava:13b (Visión Local GPU)"),
                    ("llava:latest", "llava:latest (Visión Local Estándar)"),
                    ("llama3.2-vision", "llama3.2-vision (Meta Llama 3.2 Vision Local)")
                }
                : new[]
                {
                    ("llama3.2", "llama3.2 (Local)"),
                    ("qwen2.5:7b", "qwen2.5:7b (Local)"),
                    ("llava:latest", "llava:latest (Visión Local)")
                },
            _ => new[]
            {
                ("heuristic-pose-v10", "Motor Heurístico / Determinista Local ($0 por token)")
            }
        };
    }

    /// <summary>
    /// Holds one descriptor per provider code, in the same order as the constants. RequiresApiKey
    /// is false only for Ollama and the heuristic engine, which are the same two providers
    /// HasUsableCredentials exempts from the key check.
    /// </summary>
    public static readonly IReadOnlyList<AdaProviderDescriptor> AllProviders = new[]
    {
        new AdaProviderDescriptor(Gemini, "Google Gemini (Flash / Pro)", "gemini-2.5-flash", "https://generativelanguage.googleapis.com/v1beta", true, new[] { "gemini-2.5-flash", "gemini-3-flash-preview", "gemini-3.5-flash", "gemini-2.5-pro" }),
        new AdaProviderDescriptor(OpenAi, "OpenAI (GPT-4o / Mini)", "gpt-4o-mini", "https://api.openai.com/v1", true, new[] { "gpt-4o-mini", "gpt-4o", "o3-mini" }),
        new AdaProviderDescriptor(Anthropic, "Anthropic Claude (Haiku / Sonnet)", "claude-3-5-haiku-latest", "https://api.anthropic.com/v1", true, new[] { "claude-3-5-haiku-latest", "claude-3-7-sonnet-latest" }),
        new AdaProviderDescriptor(Groq, "Groq Cloud (Llama 3.2 / DeepSeek)", "llama-3.3-70b-versatile", "https://api.groq.com/openai/v1", true, new[] { "llama-3.3-70b-versatile", "llama-3.2-90b-vision-preview", "llama-3.2-11b-vision-preview" }),
        new AdaProviderDescriptor(OllamaCustom, "Ollama / Endpoint Local Compatible", "llama3.2", "http://localhost:11434/v1", false, new[] { "llama3.2", "qwen2.5:7b", "llava" }),
        new AdaProviderDescriptor(HeuristicLocal, "Motor Heurístico / Determinista Local ($0 Token)", "ada-heuristic-local", "", false, new[] { "ada-heuristic-local" })
    };
}

/// <summary>
/// A positional record, so equality compares members by value, except that SuggestedModels is
/// compared by list reference.
/// </summary>
public sealed record AdaProviderDescriptor(
    string Code,
    string DisplayName,
    string DefaultModel,
    string DefaultBaseUrl,
    bool RequiresApiKey,
    IReadOnlyList<string> SuggestedModels);

/// <summary>
/// Configuración del runtime de IA Ada (Generación Gemini/OpenAI/Anthropic/Groq/Ollama/Heurístico).
/// </summary>
public sealed class AdaSettingsDto
{
    /// <summary>
    /// Proveedor activo: GEMINI, OPENAI, ANTHROPIC, GROQ, OLLAMA_CUSTOM, HEURISTIC_LOCAL.
    /// </summary>
    public string ProviderCode { get; set; } = AdaProviderCode.Gemini;

    /// <summary>
    /// Both flags are on for a new instance, so a freshly created DTO starts with Ada and
    /// notifications enabled.
    /// </summary>
    public bool EnableAda { get; set; } = true;
    public bool EnableNotifications { get; set; } = true;

    /// <summary>
    /// API Key actual, marcada como [Sensitive].
    /// </summary>
    [Sensitive]
    public string? ApiKey { get; set; }

    /// <summary>
    /// These defaults mirror GetDefaultModel and GetDefaultBaseUrl for Gemini, which matches the
    /// default ProviderCode. Changing ProviderCode does not update them.
    /// </summary>
    public string ModelName { get; set; } = "gemini-2.5-flash";
    public string BaseUrl { get; set; } = "https://generativelanguage.googleapis.com/v1beta";
    public int MaxTokens { get; set; } = 800;
    public int CacheTtlMinutes { get; set; } = 15;

    /// <summary>
    /// Preset activo seleccionado en la configuración.
    /// </summary>
    public string? SelectedPresetCode { get; set; }

    /// <summary>
    /// Instrucciones de personalización del contexto aplicadas dinámicamente.
    /// </summary>
    public string? CustomContextPrompt { get; set; }

    /// <summary>
    /// Computed on every read and not stored, so it follows later changes to ProviderCode and
    /// ApiKey.
    /// </summary>
    public bool HasUsableCredentials
    {
        get
        {
            // Normalising means an unknown or blank ProviderCode is treated as Gemini and
            // therefore needs a real key.
            var pc = AdaProviderCode.Normalize(ProviderCode);
            // Local providers are treated as usable with no key at all, even when ApiKey is null.
            if (pc == AdaProviderCode.HeuristicLocal || pc == AdaProviderCode.OllamaCustom) return true;
            // A key passes only if it is non-blank, is not "FREE-MOCK" or "MOCK" in any casing,
            // and contains no "***" run. For example, "sk-***abcd" returns false, and "mock"
            // returns false under provider OPENAI.
            return !string.IsNullOrWhiteSpace(ApiKey) &&
                   !string.Equals(ApiKey, "FREE-MOCK", StringComparison.OrdinalIgnoreCase) &&
                   !string.Equals(ApiKey, "MOCK", StringComparison.OrdinalIgnoreCase) &&
                   !ApiKey.Contains("***");
        }
    }
}

/// <summary>
/// Carries the result of a connection check: whether it succeeded, which provider and model were
/// used, the elapsed milliseconds and a message for display.
/// </summary>
public sealed class TestAdaConnectionResponse
{
    public bool IsSuccess { get; set; }
    public string ProviderCode { get; set; } = AdaProviderCode.Gemini;
    public string ModelTested { get; set; } = string.Empty;
    public int LatencyMs { get; set; }
    public string DiagnosticMessage { get; set; } = string.Empty;
}
