/*
 * Declares the bridge between the client and a legacy database: preparing a schema, adding or
 * removing table triggers, reading table metadata, pushing outbox batches, pulling ERP deltas, and
 * loading or saving a mapping profile. Most calls take a LegacySyncMappingProfile, the type
 * GetMappingProfileAsync returns.
 */
namespace Syrilix.ERP.Client.Services.LegacySync;

using Syrilix.ERP.Models.Sync.LegacyBridge;
using Shared.Models;

public interface ILegacySyncBridgeService
{
  Task<ServiceResponse<bool>> InitializeDatabaseAsync(string connectionString = null, string schema = "admin", CancellationToken ct = default);
  Task<ServiceResponse<bool>> InstallTableTriggersAsync(LegacySyncMappingProfile profile, CancellationToken ct = default);
  Task<ServiceResponse<bool>> RemoveTableTriggersAsync(LegacySyncMappingProfile profile, CancellationToken ct = default);
  Task<List<LegacyTableMetadataDto>> IntrospectSchemaAsync(string connectionString = null, CancellationToken ct = default);
  /// <summary>
  /// batchSize defaults to 5000 and progress defaults to null, so an implementation cannot assume a
  /// progress reporter is present.
  /// </summary>
  Task<ServiceResponse<LegacyPushBatchResult>> ProcessPendingOutboxAsync(LegacySyncMappingProfile profile, int batchSize = 5000, IProgress<LegacySyncProgressReport> progress = null, CancellationToken ct = default);
  Task<ServiceResponse<int>> PullAndApplyErpDeltasAsync(LegacySyncMappingProfile profile, DateTime? sinceUtc = null, IProgress<LegacySyncProgressReport> progress = null, CancellationToken ct = default);
  Task<LegacySyncMappingProfile> GetMappingProfileAsync(CancellationToken ct = default);
  Task<ServiceResponse<bool>> SaveMappingProfileAsync(LegacySyncMappingProfile profile, CancellationToken ct = default);
}
