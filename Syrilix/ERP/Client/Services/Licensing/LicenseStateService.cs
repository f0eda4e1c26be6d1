/*
 * Keeps a local copy of the license state, an expiry flag and a feature list, fetched from
 * license/status. It fetches once when built and again every five minutes. OnLicenseChanged is
 * raised only when a fetched value differs from the one held. Until the first successful fetch,
 * IsExpired is false and no feature is active.
 */
using Syrilix.ERP.Models.System;
using Syrilix.Shared.Models;
using Syrilix.Shared.Security;
using System.Net.Http.Json;
namespace Syrilix.ERP.Client.Services.Licensing;

public class LicenseStateService : ILicenseStateService, IDisposable
{
    private readonly HttpClient _httpClient;
    private readonly System.Timers.Timer _timer;

    public event Action? OnLicenseChanged;

    public bool IsExpired { get; private set; }
    public List<string> ActiveFeatures { get; private set; } = new();

    public LicenseStateService(HttpClient httpClient)
    {
        _httpClient = httpClient;
        // The five-minute timer repeats because AutoReset is true, and it keeps running until
        // Dispose.
        _timer = new System.Timers.Timer(TimeSpan.FromMinutes(5));
        _timer.Elapsed += async (sender, e) => await CheckStatusAsync();
        _timer.AutoReset = true;
        _timer.Start();

        // The first check starts at once and is not awaited, so the constructor returns before any
        // state is loaded.
        _ = Task.Run(CheckStatusAsync);
    }

    public async Task CheckStatusAsync()
    {
        try
        {
            // Any exception from the request or the parsing is caught below, which leaves the
            // previous state in place.
            var response = await _httpClient.GetFromJsonAsync<ServiceResponse<LicenseStatusDto>>("license/status");
            // A response with Status false or with no Data is ignored, and no event is raised.
            if (response != null && response.Status && response.Data != null)
            {
                var dto = response.Data;
                bool changed = false;

                if (IsExpired != dto.IsExpired)
                {
                    IsExpired = dto.IsExpired;
                    changed = true;
                }

                // SequenceEqual is order-sensitive, so the same features in a new order still
                // count as a change.
                if (ActiveFeatures.Count != dto.ActiveFeatures.Count || !ActiveFeatures.SequenceEqual(dto.ActiveFeatures))
                {
                    // Holds the DTO's list instance itself, not a copy.
                    ActiveFeatures = dto.ActiveFeatures;
                    changed = true;
                }

                if (changed)
                {
                    OnLicenseChanged?.Invoke();
                }
            }
        }
        catch (Exception)
        {
        }
    }

    public bool HasFeature(string featureName)
    {
        // Uses the list's default string equality, which is case-sensitive and ordinal.
        return ActiveFeatures.Contains(featureName);
    }

    public void Dispose()
    {
        _timer?.Stop();
        _timer?.Dispose();
    }
}
