using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using Syrilix.AI.Contracts;
using Syrilix.AI.Providers;
using Syrilix.Shared.Caching;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Logging;

namespace Syrilix.AI.Services;

/// <summary>
/// Implementación del cliente universal y fachada multi-proveedor de Ada.
/// Resuelve configuraciones multi-tenant y delega al driver adaptador correspondiente.
/// </summary>
public sealed class AdaService : IAdaService
{
	/// <summary>
	/// Serializer compartido para deserializar JSON estructurado retornado por Ada.
	/// Usa naming camelCase y tolera inputs
	/// con case mixto — Ada a veces emite "Kind" en vez de "kind".
	/// </summary>
	private static readonly JsonSerializerOptions JsonOptions = new()
	{
		PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
		DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
		PropertyNameCaseInsensitive = true,
	};

	/// <summary>
	/// Both dependencies are optional. Without a resolver, settings default to the local heuristic
	/// provider. Without a shared cache, quota checks always allow and increments do nothing.
	/// </summary>
	private readonly IAdaProviderFactory _providerFactory;
	private readonly ILogger<AdaService> _logger;
	private readonly IAdaSettingsResolver? _settingsResolver;
	private readonly ISharedCacheService? _sharedCache;

	/// <summary>
	/// Inicializa una nueva instancia de <see cref="AdaService"/>.
	/// </summary>
	/// <param name="providerFactory">Fábrica de proveedores universales.</param>
	/// <param name="logger">Logger estructurado.</param>
	/// <param name="settingsResolver">Resolutor de configuración multi-tenant (Opcional).</param>
	/// <param name="sharedCache">Caché compartida distribuida (Opcional).</param>
	public AdaService(
		IAdaProviderFactory providerFactory,
		ILogger<AdaService> logger,
		IAdaSettingsResolver? settingsResolver = null,
		ISharedCacheService? sharedCache = null)
	{
		_providerFactory = providerFactory;
		_logger = logger;
		_settingsResolver = settingsResolver;
		_sharedCache = sharedCache;
	}

	/// <inheritdoc />
	/// <summary>
	/// Ejecuta completado de texto delegando la ejecución al proveedor activo de la empresa.
	/// </summary>
	/// <param name="request">Solicitud LLM universal.</param>
	/// <param name="explicitSettings">Configuración explícita opcional.</param>
	/// <param name="ct">Token de cancelación.</param>
	/// <returns>Respuesta de completado universal.</returns>
	public async Task<AdaCompletionResponse> CompleteAsync(
		AdaCompletionRequest request,
		AdaSettingsDto? explicitSettings = null,
		CancellationToken ct = default)
	{
		// Explicit settings win and skip the resolver entirely. The helper methods below pass
		// their already-resolved settings in here so settings are not resolved twice.
		var settings = explicitSettings ?? (_settingsResolver != null
			? await _settingsResolver.ResolveSettingsAsync(ct)
			: new AdaSettingsDto { ProviderCode = "HEURISTIC_LOCAL" });

		// Returns 403 without calling any provider.
		if (!settings.EnableAda)
		{
			// Falla segura tenant-safe: si no está habilitada, respuesta bloqueada por gobernanza
			return new AdaCompletionResponse
			{
				IsSuccess = false,
				ProviderUsed = settings.ProviderCode,
				StatusCode = 403,
				ErrorMessage = "El asistente Ada no está habilitado para esta empresa."
			};
		}

		// Si los credenciales son vacíos y no es heurístico, degradar a fallback heurístico seguro
		var providerCode = settings.HasUsableCredentials
			? AdaProviderCode.Normalize(settings.ProviderCode)
			: "HEURISTIC_LOCAL";

		// Only the provider code is downgraded when credentials are unusable. The original
		// settings, including the configured ProviderCode, are still passed to the provider.
		var provider = _providerFactory.GetProvider(providerCode);
		return await provider.CompleteAsync(settings, request, ct);
	}

	/// <summary>
	/// Invoca un completado de chat que retorna texto plano con fallback determinista automático.
	/// </summary>
	/// <param name="request">Req de completado universal.</param>
	/// <param name="fallbackGenerator">Función de pinturado determinista local de respaldo.</param>
	/// <param name="explicitSettings">Configuración explícita opcional.</param>
	/// <param name="ct">Token de cancelación.</param>
	/// <returns>Texto procesado o texto de respaldo.</returns>
	public async Task<string> AskTextWithFallbackAsync(
		AdaCompletionRequest request,
		Func<string> fallbackGenerator,
		AdaSettingsDto? explicitSettings = null,
		CancellationToken ct = default)
	{
		var settings = explicitSettings ?? (_settingsResolver != null
			? await _settingsResolver.ResolveSettingsAsync(ct)
			: new AdaSettingsDto { ProviderCode = "HEURISTIC_LOCAL" });

		// Unlike CompleteAsync, this path also requires EnableNotifications and usable
		// credentials. Otherwise no provider is called and the fallback text is returned.
		if (!settings.EnableAda || !settings.EnableNotifications || !settings.HasUsableCredentials)
		{
			// Retrocompatibilidad y fallback determinista seguro
			return fallbackGenerator();
		}

		// A failure, or a success with blank text, becomes fallback text. Successful text is
		// trimmed.
		var response = await CompleteAsync(request, settings, ct);
		return response.IsSuccess && !string.IsNullOrWhiteSpace(response.Text)
			? response.Text.Trim()
			: fallbackGenerator();
	}

	/// <summary>
	/// Invoca un completado que retorna una estructura JSON tipada con fallback determinista de respaldo.
	/// </summary>
	/// <typeparam name="T">Tipo de objeto esperado (DTO de clasificación).</typeparam>
	/// <param name="request">Req de completado universal.</param>
	/// <param name="deterministicFallback">Función generadora de objetos tipados de respaldo determinista.</param>
	/// <param name="explicitSettings">Configuración explícita opcional.</param>
	/// <param name="ct">Token de cancelación.</param>
	/// <returns>Envoltorio ServiceResponse con el objeto deserializado o fallback.</returns>
	public async Task<ServiceResponse<T>> AskStructuredJsonAsync<T>(
		AdaCompletionRequest request,
		Func<T>? deterministicFallback = null,
		AdaSettingsDto? explicitSettings = null,
		CancellationToken ct = default) where T : class
	{
		var settings = explicitSettings ?? (_settingsResolver != null
			? await _settingsResolver.ResolveSettingsAsync(ct)
			: new AdaSettingsDto { ProviderCode = "HEURISTIC_LOCAL" });

		if (!settings.EnableAda)
		{
			return new ServiceResponse<T>().AddError("El asistente ADA no está habilitado para esta empresa.");
		}

		// Si no hay llaves válidas y hay un fallback determinista, usar el fallback de forma silenciosa y gratuita
		if (!settings.HasUsableCredentials && deterministicFallback != null)
		{
			// Missing credentials with no fallback do not fail here. Execution continues, and
			// CompleteAsync downgrades to the heuristic provider.
			return new ServiceResponse<T> { Data = deterministicFallback() };
		}

		// Forzar request JSON para que los adaptadores inyecten el modo estructurado nativo
		var jsonRequest = request with { ExpectJsonResponse = true };

		// The request sent here is a copy made by the with expression, so the caller's request
		// keeps its own ExpectJsonResponse value.
		var response = await CompleteAsync(jsonRequest, settings, ct);

		// On provider failure the fallback is used only when the configured code is exactly
		// "HEURISTIC_LOCAL". The raw, unnormalized ProviderCode is what gets compared.
		if (!response.IsSuccess)
		{
			// Fallback determinista solo cuando el proveedor configurado es el heurístico local
			if (deterministicFallback != null && settings.ProviderCode == "HEURISTIC_LOCAL")
			{
				return new ServiceResponse<T> { Data = deterministicFallback() };
			}

			return new ServiceResponse<T>().AddError(response.ErrorMessage ?? "El motor de Inteligencia Artificial Ada no pudo procesar la solicitud.");
		}

		try
		{
			// Extraer y deserializar con las opciones compartidas (camelCase +
			// case-insensitive). Algunas respuestas de Ada vienen con PascalCase
			// ("Kind" en vez de "kind").
			var cleanJsonString = ExtractJsonBlock(response.Text);
			// Blank extracted text, or a null deserialization result such as the literal null,
			// falls through to the handling below. So does any exception, which is logged with the
			// provider and raw text and then swallowed.
			if (!string.IsNullOrWhiteSpace(cleanJsonString))
			{
				var parsed = JsonSerializer.Deserialize<T>(cleanJsonString, JsonOptions);
				if (parsed != null)
				{
					return new ServiceResponse<T> { Data = parsed };
				}
			}
		}
		catch (Exception ex)
		{
			_logger.LogWarning(ex, "Error deserializando JSON estructurado de Ada ({Provider}): {RawText}", response.ProviderUsed, response.Text);
		}

		// Fallback determinista en caso de JSON inválido o formato incorrecto
		if (deterministicFallback != null && response.UsedFallback)
		{
			// After a bad or empty parse, the fallback is used only when the provider reported
			// UsedFallback. Otherwise the caller gets an error.
			return new ServiceResponse<T> { Data = deterministicFallback() };
		}

		return new ServiceResponse<T>().AddError("El motor de Inteligencia Artificial retornó una respuesta vacía o con formato incorrecto.");
	}

	/// <inheritdoc />
	/// <summary>
	/// Invoca completado empujando tokens en streaming asíncrono por proveedor activo.
	/// </summary>
	/// <param name="request">Solicitud LLM universal.</param>
	/// <param name="explicitSettings">Configuración explícita opcional.</param>
	/// <param name="ct">Token de cancelación.</param>
	/// <returns>Flujo asíncrono de tokens parciales o final.</returns>
	public async IAsyncEnumerable<AdaStreamChunk> StreamAsync(
		AdaCompletionRequest request,
		AdaSettingsDto? explicitSettings = null,
		[System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken ct = default)
	{
		// In an async iterator this runs on the first MoveNextAsync, not when StreamAsync is
		// called, so resolver exceptions surface during enumeration.
		var settings = explicitSettings ?? (_settingsResolver != null
			? await _settingsResolver.ResolveSettingsAsync(ct)
			: new AdaSettingsDto { ProviderCode = "HEURISTIC_LOCAL" });

		// A disabled tenant gets an empty stream rather than an error chunk, which callers cannot
		// tell apart from a provider that produced nothing.
		if (!settings.EnableAda)
		{
			// Bloqueado por gobernanza: no se invoca ningún proveedor
			yield break;
		}

		// Same credential downgrade as in CompleteAsync.
		var providerCode = settings.HasUsableCredentials
			? AdaProviderCode.Normalize(settings.ProviderCode)
			: "HEURISTIC_LOCAL";

		var provider = _providerFactory.GetProvider(providerCode);

		await foreach (var chunk in provider.StreamAsync(settings, request, ct))
		{
			yield return chunk;
		}
	}

	/// <inheritdoc />
	/// <summary>
	/// Verifica en caliente los credenciales enviados por el administrador contra el proveedor.
	/// </summary>
	/// <param name="settings">Configuración a probar.</param>
	/// <param name="ct">Token de cancelación.</param>
	/// <returns>Resultado del test de conexión.</returns>
	public async Task<TestAdaConnectionResponse> TestConnectionAsync(
		AdaSettingsDto settings,
		CancellationToken ct = default)
	{
		// There is no EnableAda check and no downgrade here. ProviderCode is used as given,
		// unnormalized, so credentials can be tested even while Ada is disabled.
		var provider = _providerFactory.GetProvider(settings.ProviderCode);
		return await provider.TestConnectionAsync(settings, ct);
	}

	// ════════════════════════════════════════════════════════════════
	// Cuota diaria multi-tenant (rate limiting de Ada)
	// ════════════════════════════════════════════════════════════════

	/// <summary>
	/// Verifica si el usuario (AspNetUsers.Id = System.Guid) ha alcanzado su
	/// límite diario de consultas al asistente Ada.
	/// </summary>
	/// <param name="tenantId">ID de la empresa (tenant).</param>
	/// <param name="userId">ID del usuario (AspNetUsers.Id = Guid).</param>
	/// <param name="maxDailyQueries">Límite diario máximo permitido (por defecto 100).</param>
	/// <param name="ct">Token de cancelación.</param>
	/// <returns>Tupla con bandera de permiso, consultas consumidas, límite máximo y mensaje de bloqueo sugerido.</returns>
	public Task<(bool IsAllowed, int CurrentCount, int MaxDailyLimit, string? BlockedMessage)> CheckDailyQuotaAsync(
		Guid tenantId, Guid userId, int maxDailyQueries = 100, CancellationToken ct = default)
		=> CheckDailyQuotaCoreAsync(tenantId, userId.ToString("N"), maxDailyQueries, ct);

	/// <summary>
	/// Incrementa en 1 el contador de consultas diarias del usuario (Guid).
	/// </summary>
	public Task IncrementDailyQuotaAsync(Guid tenantId, Guid userId, CancellationToken ct = default)
		=> IncrementDailyQuotaCoreAsync(tenantId, userId.ToString("N"), ct);

	/// <summary>
	/// Verifica cuota diaria usando userId como int (compatibilidad temporal).
	/// </summary>
	public Task<(bool IsAllowed, int CurrentCount, int MaxDailyLimit, string? BlockedMessage)> CheckDailyQuotaAsync(
		Guid tenantId, int userId, int maxDailyQueries = 100, CancellationToken ct = default)
		=> CheckDailyQuotaCoreAsync(tenantId, userId.ToString(), maxDailyQueries, ct);

	/// <summary>
	/// Incrementa cuota diaria usando userId como int (compatibilidad temporal).
	/// </summary>
	public Task IncrementDailyQuotaAsync(Guid tenantId, int userId, CancellationToken ct = default)
		=> IncrementDailyQuotaCoreAsync(tenantId, userId.ToString(), ct);

	/// <summary>
	/// A missing counter counts as 0. Blocking starts once the count reaches the limit: with 100,
	/// counts 0 to 99 pass and 100 blocks. With a cache present, a limit of 0 or less blocks
	/// everyone.
	/// </summary>
	private async Task<(bool IsAllowed, int CurrentCount, int MaxDailyLimit, string? BlockedMessage)> CheckDailyQuotaCoreAsync(
		Guid tenantId, string userKey, int maxDailyQueries = 100, CancellationToken ct = default)
	{
		if (_sharedCache == null)
		{
			return (true, 0, maxDailyQueries, null);
		}

		var usageKey = GetDailyUsageCacheKey(tenantId, userKey);
		var currentCount = await _sharedCache.GetAsync<int?>(usageKey, ct);

		if (currentCount.GetValueOrDefault() >= maxDailyQueries)
		{
			return (false, currentCount.GetValueOrDefault(), maxDailyQueries,
				$"⚠️ **Límite diario alcanzado**: Has alcanzado tu límite diario permitido de {maxDailyQueries} consultas para el asistente de Inteligencia Artificial Ada. Por favor, intenta de nuevo mañana.");
		}

		return (true, currentCount ?? 0, maxDailyQueries, null);
	}

	/// <summary>
	/// Each increment rewrites the value with a fresh one-day expiry. Because the next day uses a
	/// new key, a long expiry never carries counts over.
	/// </summary>
	private async Task IncrementDailyQuotaCoreAsync(Guid tenantId, string userKey, CancellationToken ct = default)
	{
		if (_sharedCache == null)
		{
			return;
		}

		var usageKey = GetDailyUsageCacheKey(tenantId, userKey);
		var currentCount = await _sharedCache.GetAsync<int?>(usageKey, ct);

		// Vencimiento de 24h; la clave ya incluye la fecha del día.
		await _sharedCache.SetAsync<int?>(usageKey, (currentCount ?? 0) + 1, TimeSpan.FromDays(1), ct);
	}

	/// <summary>
	/// Extrae el bloque JSON limpio de una respuesta de modelo de lenguaje (eliminando
	/// delimitadores de código Markdown y razonamientos iniciales).
	/// </summary>
	/// <param name="rawText">Cadena devuelta por el proveedor LLM.</param>
	/// <returns>La subcadena JSON lista para deserializar.</returns>
	public static string ExtractJsonBlock(string? rawText)
	{
		// Null or whitespace yields an empty string, which AskStructuredJsonAsync treats as no
		// result.
		if (string.IsNullOrWhiteSpace(rawText))
		{
			return string.Empty;
		}

		var text = rawText.Trim();

		// Cuts from the first '{' to the last '}', dropping fences and prose around them. For
		// example, 'Here: ```json {"a":1} ```' becomes {"a":1}. Text without such a pair, such as
		// a bare array, comes back trimmed but otherwise unchanged.
		var firstBracket = text.IndexOf('{');
		var lastBracket = text.LastIndexOf('}');

		if (firstBracket >= 0 && lastBracket > firstBracket)
		{
			return text[firstBracket..(lastBracket + 1)];
		}

		return text;
	}

	private static string GetDailyUsageCacheKey(Guid tenantId, string userKey)
	{
		// Counts reset when DateTime.Today changes, because the date is part of the key. Guid
		// users appear as 32 hex digits ("N") and int users as decimal, so the two forms never
		// share a counter.
		return $"copilot:usage:tenant:{tenantId}:user:{userKey}:{DateTime.Today:yyyyMMdd}";
	}
}
