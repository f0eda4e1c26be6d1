/*
 * Declares the client-side calls for legacy synchronisation: mapping profile retrieval and
 * storage, connection testing, trigger installation and removal, manual sync, schema
 * introspection, bootstrap start and status polling, and diagnostics. Several reads return bare or
 * nullable results rather than ServiceResponse wrappers, so callers must check for null
 * themselves.
 */
namespace Syrilix.ERP.Client.Services.LegacySync;

using Syrilix.ERP.Models.Sync.LegacyBridge;
using Shared.Models;

/// <summary>
/// Interface for managing the Change Data Capture (CDC) triggers and settings on legacy PostgreSQL databases.
/// </summary>
public interface ILegacySyncClientService
{
  Task<LegacySyncMappingProfile?> GetMappingProfileAsync(CancellationToken ct = default);
  Task<ServiceResponse<bool>> SaveMappingProfileAsync(LegacySyncMappingProfile profile, CancellationToken ct = default);
  Task<LegacyConnectionTestResultDto?> TestConnectionAsync(string connectionString, CancellationToken ct = default);

  Task<ServiceResponse<bool>> InstallTriggersAsync(LegacySyncMappingProfile profile, CancellationToken ct = default);
  /// <summary>
  /// Installing and removing triggers each have two overloads, one taking a whole mapping profile
  /// and one taking only a connection string, and an implementation must provide both.
  /// </summary>
  Task<ServiceResponse<bool>> InstallTriggersAsync(string connectionString, CancellationToken ct = default);
  Task<ServiceResponse<bool>> RemoveTriggersAsync(LegacySyncMappingProfile profile, CancellationToken ct = default);
  Task<ServiceResponse<bool>> RemoveTriggersAsync(string connectionString, CancellationToken ct = default);
  Task<ServiceResponse<bool>> TriggerManualSyncAsync(IProgress<LegacySyncProgressReport> progress = null, CancellationToken ct = default);

  Task<List<LegacyTableMetadataDto>> IntrospectLegacySchemaAsync(string connectionString = null, CancellationToken ct = default);

  Task<LegacyBootstrapProgressDto?> StartBootstrapAsync(LegacyBootstrapRequest request, CancellationToken ct = default);
  /// <summary>
  /// The start call and the status call return the same progress DTO type, and the status call
  /// takes no identifier of a particular run.
  /// </summary>
  Task<LegacyBootstrapProgressDto?> GetBootstrapStatusAsync(CancellationToken ct = default);

  // ==========================================================
  // Diagnostics & Observability
  // ==========================================================
  Task<LegacySyncStatsDto?> GetStatsAsync(CancellationToken ct = default);
  Task<List<LegacySyncEventDto>?> GetRecentEventsAsync(int limit = 50, CancellationToken ct = default);
  Task<ServiceResponse<int>> RetryFailedEventsAsync(CancellationToken ct = default);
}
