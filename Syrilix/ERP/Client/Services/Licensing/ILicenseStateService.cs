/*
 * Declares client license state, feature checks, a change event and an asynchronous status
 * refresh.
 */
namespace Syrilix.ERP.Client.Services.Licensing;

public interface ILicenseStateService
{
    bool IsExpired { get; }
    List<string> ActiveFeatures { get; }
    event Action OnLicenseChanged;
    bool HasFeature(string featureName);
    Task CheckStatusAsync();
}
