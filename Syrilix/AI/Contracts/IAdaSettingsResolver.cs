/*
 * Declares how Ada settings are obtained asynchronously, cancellable through a token.
 */
namespace Syrilix.AI.Contracts;

public interface IAdaSettingsResolver
{
    Task<AdaSettingsDto> ResolveSettingsAsync(CancellationToken ct = default);
}
