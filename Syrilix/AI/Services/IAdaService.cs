/*
 * Declares the Ada service used by callers: a raw completion, a text answer that takes a fallback
 * generator, a typed JSON answer wrapped in ServiceResponse with an optional deterministic
 * fallback, streaming, and a connection test. The request methods accept optional explicit
 * settings. It also declares a daily per-tenant, per-user query quota as separate check and
 * increment calls, each overloaded for Guid and int user ids, with a default limit of 100.
 */
using Syrilix.AI.Contracts;
using Syrilix.Shared.Models;

namespace Syrilix.AI.Services;

public interface IAdaService
{
    Task<AdaCompletionResponse> CompleteAsync(AdaCompletionRequest request, AdaSettingsDto? explicitSettings = null, CancellationToken ct = default);
    Task<string> AskTextWithFallbackAsync(AdaCompletionRequest request, Func<string> fallbackGenerator, AdaSettingsDto? explicitSettings = null, CancellationToken ct = default);
    Task<ServiceResponse<T>> AskStructuredJsonAsync<T>(AdaCompletionRequest request, Func<T>? deterministicFallback = null, AdaSettingsDto? explicitSettings = null, CancellationToken ct = default) where T : class;
    IAsyncEnumerable<AdaStreamChunk> StreamAsync(AdaCompletionRequest request, AdaSettingsDto? explicitSettings = null, CancellationToken ct = default);
    Task<TestAdaConnectionResponse> TestConnectionAsync(AdaSettingsDto settings, CancellationToken ct = default);

    // Guardrails de presupuesto genéricos y ahorro anti-DDoS
    Task<(bool IsAllowed, int CurrentCount, int MaxDailyLimit, string? BlockedMessage)> CheckDailyQuotaAsync(Guid tenantId, Guid userId, int maxDailyQueries = 100, CancellationToken ct = default);
    Task IncrementDailyQuotaAsync(Guid tenantId, Guid userId, CancellationToken ct = default);
    Task<(bool IsAllowed, int CurrentCount, int MaxDailyLimit, string? BlockedMessage)> CheckDailyQuotaAsync(Guid tenantId, int userId, int maxDailyQueries = 100, CancellationToken ct = default);
    Task IncrementDailyQuotaAsync(Guid tenantId, int userId, CancellationToken ct = default);
}
