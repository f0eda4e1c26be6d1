using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Syrilix.Shared.Models;
using Syrilix.Shared.Models.System;
using Syrilix.Admin.Client.Services.Clients;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Monitors both internet connectivity and local API availability using a background timer.
/// Updates the IsOffline property automatically.
/// </summary>
public class ConnectivityStatusService : IConnectivityStatusService, IDisposable
{
  private readonly HttpClient _httpClient;
  private readonly ILogger<ConnectivityStatusService> _logger;
  private readonly PeriodicTimer _timer;
  private Task? _timerTask;
  private readonly CancellationTokenSource _cts;
  private readonly SemaphoreSlim _checkLock = new(1, 1);
  /// <summary>
  /// This counter is reset to 0 by any successful ERP probe.
  /// </summary>
  private int _consecutiveFailures;
  /// <summary>
  /// This counter is never reset. Only every third online tick runs a check.
  /// </summary>
  private int _onlineTickCounter;
  private volatile bool _isDisposed;

  private readonly IAuthStateService _authStateService;
  /// <summary>
  /// Optional typed client used to probe the Admin API directly.
  /// </summary>
  private readonly IAdminSystemClient? _adminSystemClient;
  /// <inheritdoc />
  public bool IsOffline { get; private set; }
  /// <inheritdoc />
  public bool IsSyncing { get; private set; }
  /// <inheritdoc />
  public bool IsAdminOnline { get; private set; } = true;
  /// <inheritdoc />
  public long? AdminLatencyMs { get; private set; }
  /// <inheritdoc />
  public string? AdminVersion { get; private set; }
  /// <inheritdoc />
  public string? AdminStatusMessage { get; private set; }
  /// <inheritdoc />
  public HealthCheckResponse? LastReport { get; private set; }
  /// <inheritdoc />
  public event Action? OnChange;

  /// <summary>
  /// Initializes the <see cref="ConnectivityStatusService"/>.
  /// </summary>
  public ConnectivityStatusService(HttpClient httpClient, ILogger<ConnectivityStatusService> logger, IAuthStateService authStateService, IAdminSystemClient? adminSystemClient = null)
  {
    _httpClient = httpClient;
    _logger = logger;
    _authStateService = authStateService;
    _adminSystemClient = adminSystemClient;
    _cts = new CancellationTokenSource();
    // With the modulo 3 in the loop, a 10 s tick gives a check every 10 s while offline and every
    // 30 s while online.
    _timer = new PeriodicTimer(TimeSpan.FromSeconds(10));
    // This handler is detached again in Dispose.
    _authStateService.OnTokenChanged += OnTokenChanged;
    // Polling is not started here; call StartPolling() explicitly
  }

  private void OnTokenChanged()
  {
    if (_isDisposed) return;

    // If signed out, clear integrations status immediately
    if (!_authStateService.IsAuthenticated)
    {
      LastReport = null;
      // ERP API availability is persistent, but we clear metrics
      AdminLatencyMs = null;
    }

    // Check status once with new token (fire immediately)
    _ = SafeCheckStatusAsync();
  }

  private async Task SafeCheckStatusAsync()
  {
    try
    {
      await CheckStatusAsync();
    }
    catch (ObjectDisposedException)
    {
      // Suppressed benignly on component teardown / hot-reload
    }
    catch (OperationCanceledException)
    {
      // Suppressed benignly on background cancellation
    }
    catch (Exception ex)
    {
      _logger.LogWarning(ex, "Error no controlado en verificación de conectividad tras cambio de token.");
    }
  }

  /// <inheritdoc />
  public void StartPolling()
  {
    if (_isDisposed) return;

    // Repeated calls are ignored while the loop is alive. A new loop starts only after the
    // previous one has completed.
    if (_timerTask is null || _timerTask.IsCompleted)
    {
      _timerTask = PollStatusAsync();
    }
  }

  private async Task PollStatusAsync()
  {
    // Immediately initial check
    await CheckStatusAsync();

    try
    {
      while (await _timer.WaitForNextTickAsync(_cts.Token))
      {
        // Probe every tick while offline for fast recovery; only a third of the
        // ticks (~30s) while online, so the resolver does not compete with real
        // requests. Low-power scanners flip to offline slowly under contention.
        if (IsOffline || Interlocked.Increment(ref _onlineTickCounter) % 3 == 0)
        {
          await CheckStatusAsync();
        }
      }
    }
    catch (OperationCanceledException)
    {
      // Normal when disposing
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Error in ConnectivityStatusService polling loop.");
    }
  }

  /// <inheritdoc />
  public async Task CheckStatusAsync()
  {
    if (_isDisposed || _cts.IsCancellationRequested)
      return;

    // Concurrently serialize access to prevent racing background timer and manual fetch calls
    bool acquired;
    try
    {
      // With a zero timeout, a call made while another check holds the lock returns without
      // checking rather than queuing.
      acquired = await _checkLock.WaitAsync(0, _cts.Token);
    }
    catch (ObjectDisposedException)
    {
      return;
    }

    if (!acquired)
      return;

    try
    {
      // These snapshots let OnChange fire only when a compared value actually differs after the
      // check.
      var prevOffline = IsOffline;
      var prevAdminOnline = IsAdminOnline;
      var prevAdminMsg = AdminStatusMessage;
      var prevReport = LastReport;

      await CheckErpApiHealthAsync();

      // The Admin status is read from the ERP report only when ERP is online, a report exists and
      // the user is signed in. Otherwise the Admin API is probed directly.
      if (!IsOffline && LastReport is not null && _authStateService.IsAuthenticated)
      {
        IsAdminOnline = LastReport.AdminApiStatus;
        AdminStatusMessage = LastReport.AdminApiMessage;

        // If admin API status is false, directly check /health of remote admin API
        if (!LastReport.AdminApiStatus)
        {
          await CheckAdminApiHealthAsync();
        }
      }
      else
      {
        await CheckAdminApiHealthAsync();
      }

      bool changed = prevOffline != IsOffline
               || prevAdminOnline != IsAdminOnline
               || !string.Equals(prevAdminMsg, AdminStatusMessage, StringComparison.Ordinal)
               || (LastReport is null) != (prevReport is null)
               || (LastReport?.AdminApiStatus != prevReport?.AdminApiStatus)
               || (LastReport?.AfipStatus != prevReport?.AfipStatus)
               || (LastReport?.PosNetEnabled != prevReport?.PosNetEnabled)
               || (LastReport?.MercadoPagoEnabled != prevReport?.MercadoPagoEnabled);

      if (changed)
        NotifyStateChanged();
    }
    catch (OperationCanceledException)
    {
      // Suppressed benignly
    }
    finally
    {
      _checkLock.Release();
    }
  }

  /// <summary>
  /// Evaluates ERP API connectivity.
  /// Retries once before marking the service offline: resolvers on low-power
  /// servers can exceed the timeout under load, and a single slow probe must
  /// not flip the UI to offline.
  /// </summary>
  private async Task CheckErpApiHealthAsync()
  {
    // If unauthenticated, ping a public endpoint and clear the report
    // (protected /health returns 401 when signed out).
    // Authenticated: reading the /health body gives a per-tick auth check,
    // so a lockout mid-session is seen even with the JWT still in local storage.
    if (await ProbeErpHealthOnceAsync())
    {
      _consecutiveFailures = 0;
      IsOffline = false;
      return;
    }

    var failures = Interlocked.Increment(ref _consecutiveFailures);
    // The retry happens only on the first failure while still online. Two probes and the delay can
    // take about 10 + 1.5 + 10 = 21.5 s before the state flips to offline. Once offline, every
    // failed tick fails at once.
    if (!IsOffline && failures == 1 && !_cts.IsCancellationRequested)
    {
      try { await Task.Delay(1500, _cts.Token); }
      catch (OperationCanceledException) { return; }

      if (await ProbeErpHealthOnceAsync())
      {
        _consecutiveFailures = 0;
        IsOffline = false;
        return;
      }
      Interlocked.Increment(ref _consecutiveFailures);
    }

    // LastReport is cleared only on the transition to offline, not on every failed tick.
    if (!IsOffline)
    {
      IsOffline = true;
      LastReport = null;
    }
  }

  /// <summary>
  /// Single ERP availability probe.
  /// </summary>
  private async Task<bool> ProbeErpHealthOnceAsync()
  {
    // Every failure, including a timeout or cancellation, becomes false rather than an exception.
    try
    {
      using var probeCts = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token);
      // Generous on purpose: the endpoint is under load (resolver + pools) on
      // low-power servers; an elapsed timeout is not a connectivity failure.
      probeCts.CancelAfter(TimeSpan.FromSeconds(10));

      if (!_authStateService.IsAuthenticated)
      {
        // The public endpoint is used because /health answers 401 when signed out.
        var publicResponse = await _httpClient.GetAsync("system/version", probeCts.Token);
        LastReport = null;
        return publicResponse.IsSuccessStatusCode;
      }

      var response = await _httpClient.GetAsync("health", probeCts.Token);
      if (!response.IsSuccessStatusCode)
      {
        LastReport = null;
        return false;
      }

      // A body that cannot be parsed still counts as online; only the report is dropped.
      try
      {
        var report = await response.Content.ReadFromJsonAsync<ServiceResponse<HealthCheckResponse>>(probeCts.Token);
        LastReport = report?.Data;
      }
      catch
      {
        LastReport = null;
      }
      return true;
    }
    catch (OperationCanceledException) when (!_cts.IsCancellationRequested) // deadline elapsed
    {
      return false;
    }
    catch (Exception)
    {
      return false;
    }
  }

  /// <summary>
  /// Checks the Admin API health directly via the typed client
  /// (used when no ERP report is available or the report flags the Admin API as down).
  /// </summary>
  private async Task CheckAdminApiHealthAsync()
  {
    // Without a typed client, the Admin fields keep whatever values they had before.
    if (_adminSystemClient is null) return;

    try
    {
      using var probeCts = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token);
      probeCts.CancelAfter(TimeSpan.FromSeconds(10));
      var probe = await _adminSystemClient.CheckHealthAsync(probeCts.Token);
      IsAdminOnline = probe.IsOnline;
      AdminLatencyMs = probe.LatencyMs;
      AdminVersion = probe.ApiVersion;
      AdminStatusMessage = probe.Message;
    }
    catch (Exception ex)
    {
      // On failure only the status and message change. Latency and version keep their previous
      // values.
      IsAdminOnline = false;
      AdminStatusMessage = $"No alcanzable: {ex.Message}";
    }
  }

  private void NotifyStateChanged()
  {
    if (!_isDisposed)
    {
      OnChange?.Invoke();
    }
  }

  /// <inheritdoc />
  public void Dispose()
  {
    if (_isDisposed) return;
    // The flag is set first so token events and new checks bail out while teardown proceeds.
    _isDisposed = true;

    _authStateService.OnTokenChanged -= OnTokenChanged;
    // Cancelling before the timer is disposed ends the polling loop through
    // OperationCanceledException.
    _cts.Cancel();
    _timer.Dispose();
    _checkLock.Dispose();
    _cts.Dispose();
  }
}
