/*
 * Reads and changes a local legacy PostgreSQL database that holds a sync outbox table and an ID
 * map table, and also calls the ERP server over HTTP. Mapping-profile reads and saves, trigger
 * install and removal, schema introspection, and the push/pull work are all passed on to the
 * bridge service. Connection tests, stats, the recent-event list and the retry reset open their
 * own Npgsql connection, and each call uses a new connection. Every database method first loads
 * the mapping profile through GetMappingProfileAsync, so the only state shared between calls is
 * the two injected fields. Queries find the outbox table through ResolveOutboxTableAsync, which
 * prefers the profile's DefaultSchema or "admin" if that is blank.
 */
using System.Net.Http;
using Syrilix.ERP.Models.Sync.LegacyBridge;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Logging;
using Npgsql;
using System.Diagnostics;

namespace Syrilix.ERP.Client.Services.LegacySync;

/// <summary>
/// Client service coordinating PostgreSQL database operations for Legacy Sync Bridge,
/// exposed diagnostic logs, database connection checks, and bi-directional manual synchronization orchestration.
/// </summary>
public class LegacySyncClientService : BaseApiService, ILegacySyncClientService
{
	private readonly ILogger<LegacySyncClientService> _logger;
	/// <summary>
	/// Source of the mapping profile; this class holds no profile copy, so each method reads it
	/// again.
	/// </summary>
	private readonly ILegacySyncBridgeService _bridgeService;

	public LegacySyncClientService(HttpClient httpClient, IAuthStateService authStateService, ILogger<LegacySyncClientService> logger, ILegacySyncBridgeService bridgeService)
		: base(httpClient, authStateService)
	{
		_logger = logger;
		_bridgeService = bridgeService;
	}

	/// <summary>
	/// Reads the mapping profile through the bridge service.
	/// </summary>
	public Task<LegacySyncMappingProfile> GetMappingProfileAsync(CancellationToken ct = default)
	{
		return _bridgeService.GetMappingProfileAsync(ct);
	}

	/// <summary>
	/// Saves the mapping profile through the bridge service.
	/// </summary>
	public Task<ServiceResponse<bool>> SaveMappingProfileAsync(LegacySyncMappingProfile profile, CancellationToken ct = default)
	{
		return _bridgeService.SaveMappingProfileAsync(profile, ct);
	}

	/// <summary>
	/// Connectivity validation with PostgreSQL underlying table check.
	/// </summary>
	public async Task<LegacyConnectionTestResultDto> TestConnectionAsync(string connectionString, CancellationToken ct = default)
	{
		// A blank string returns before the stopwatch starts, so ResponseTimeMs keeps its default
		// value in this result.
		if (string.IsNullOrWhiteSpace(connectionString))
		{
			return new LegacyConnectionTestResultDto
			{
				Success = false,
				Message = "La cadena de conexión no puede estar vacía."
			};
		}

		// The timing covers the connection open and all four queries. The catch block stops the
		// watch too, so a failure reports the time spent up to that failure.
		var sw = Stopwatch.StartNew();
		try
		{
			// The await using disposes the connection when the try block ends, whether the queries
			// succeed or throw.
			await using var conn = new NpgsqlConnection(connectionString);
			await conn.OpenAsync(ct);

			// Retrieve server version
			await using var cmdVersion = new NpgsqlCommand("SELECT version();", conn);
			var versionObj = await cmdVersion.ExecuteScalarAsync(ct);
			// A null scalar falls back to a fixed text instead of throwing.
			string version = versionObj?.ToString() ?? "PostgreSQL Desconocido";

			// Retrieve public/custom tables count
			await using var cmdTables = new NpgsqlCommand(@"
				SELECT count(*) 
				FROM information_schema.tables 
				WHERE table_schema NOT IN ('pg_catalog', 'information_schema') 
				  AND table_type = 'BASE TABLE'
				  AND table_name NOT LIKE '_syrilix_%';", conn);
			var countObj = await cmdTables.ExecuteScalarAsync(ct);
			// The count leaves out the system schemas, views and names matching the '_syrilix_%'
			// LIKE pattern. count(*) returns a bigint, which is narrowed to int here.
			int tableCount = Convert.ToInt32(countObj ?? 0);

			// Check for bridge outbox and id map
			await using var cmdOutbox = new NpgsqlCommand(@"
				SELECT EXISTS (
					SELECT 1 FROM information_schema.tables 
					WHERE table_name = '_syrilix_sync_outbox'
					  AND table_schema NOT IN ('pg_catalog', 'information_schema')
				);", conn);
			// This matches the outbox in any non-system schema. It is not limited to the profile's
			// DefaultSchema.
			var outboxObj = await cmdOutbox.ExecuteScalarAsync(ct);
			bool outboxExists = Convert.ToBoolean(outboxObj ?? false);

			await using var cmdIdMap = new NpgsqlCommand(@"
				SELECT EXISTS (
					SELECT 1 FROM information_schema.tables 
					WHERE table_name = '_syrilix_id_map'
					  AND table_schema NOT IN ('pg_catalog', 'information_schema')
				);", conn);
			// Like the outbox check, this looks in every non-system schema. GetStatsAsync reads
			// the ID map only from the default schema.
			var idMapObj = await cmdIdMap.ExecuteScalarAsync(ct);
			bool idMapExists = Convert.ToBoolean(idMapObj ?? false);

			// Check if triggers are installed
			await using var cmdTriggers = new NpgsqlCommand(@"
				SELECT EXISTS (
					SELECT 1 FROM information_schema.triggers 
					WHERE trigger_name LIKE '_syrilix_trg_%' OR trigger_name LIKE 'trg_syrilix_%'
				);", conn);
			// True if any visible trigger matches either of the two name patterns, on any table.
			var triggersObj = await cmdTriggers.ExecuteScalarAsync(ct);
			bool triggersActive = Convert.ToBoolean(triggersObj ?? false);

			sw.Stop();
			return new LegacyConnectionTestResultDto
			{
				Success = true,
				Message = "Conexión a PostgreSQL local Legacy verificada correctamente.",
				PostgresVersion = version,
				TableCount = tableCount,
				OutboxTableExists = outboxExists,
				IdMapTableExists = idMapExists,
				TriggersActive = triggersActive,
				ResponseTimeMs = sw.ElapsedMilliseconds
			};
		}
		catch (Exception ex)
		{
			// The catch is for Exception, so a cancelled token also ends here. The caller gets a
			// failure DTO rather than a thrown cancellation.
			sw.Stop();
			_logger.LogError(ex, "Error testing connection to legacy postgresql database.");
			return new LegacyConnectionTestResultDto
			{
				Success = false,
				Message = $"Error al conectar con PostgreSQL local: {ex.Message}",
				PostgresVersion = "-",
				TableCount = 0,
				OutboxTableExists = false,
				IdMapTableExists = false,
				TriggersActive = false,
				ResponseTimeMs = sw.ElapsedMilliseconds
			};
		}
	}

	/// <summary>
	/// Ordered call to install local triggers.
	/// </summary>
	public async Task<ServiceResponse<bool>> InstallTriggersAsync(LegacySyncMappingProfile profile, CancellationToken ct = default)
	{
		return await _bridgeService.InstallTableTriggersAsync(profile, ct);
	}

	/// <summary>
	/// Loads the saved profile and replaces its connection string for this call only if a non-blank
	/// one is given. Nothing is saved back through SaveMappingProfileAsync here.
	/// </summary>
	public async Task<ServiceResponse<bool>> InstallTriggersAsync(string connectionString, CancellationToken ct = default)
	{
		var profile = await GetMappingProfileAsync(ct);
		if (!string.IsNullOrWhiteSpace(connectionString))
		{
			profile.ConnectionString = connectionString;
		}
		return await _bridgeService.InstallTableTriggersAsync(profile, ct);
	}

	/// <summary>
	/// Ordered call to remove local triggers.
	/// </summary>
	public async Task<ServiceResponse<bool>> RemoveTriggersAsync(LegacySyncMappingProfile profile, CancellationToken ct = default)
	{
		return await _bridgeService.RemoveTableTriggersAsync(profile, ct);
	}

	/// <summary>
	/// Same override rule as the install overload: a blank connectionString keeps the profile's own
	/// value.
	/// </summary>
	public async Task<ServiceResponse<bool>> RemoveTriggersAsync(string connectionString, CancellationToken ct = default)
	{
		var profile = await GetMappingProfileAsync(ct);
		if (!string.IsNullOrWhiteSpace(connectionString))
		{
			profile.ConnectionString = connectionString;
		}
		return await _bridgeService.RemoveTableTriggersAsync(profile, ct);
	}

	/// <summary>
	/// High-level bi-directional manual synchronization cycle (PUSH -> PULL).
	/// </summary>
	public async Task<ServiceResponse<bool>> TriggerManualSyncAsync(IProgress<LegacySyncProgressReport>? progress = null, CancellationToken ct = default)
	{
		// 1. Resolve profile
		var profile = await GetMappingProfileAsync(ct);

		// 2. Execute PUSH (Legacy to ERP outbox forwarding)
		var pushResult = await _bridgeService.ProcessPendingOutboxAsync(profile, 5000, progress, ct);
		// Push runs first, and pull runs only if push succeeded. A failed step returns just that
		// step's error message, with no counts.
		if (!pushResult.Status)
		{
			return new ServiceResponse<bool>().AddError(pushResult.Error.ErrorMessage);
		}

		// 3. Execute PULL (Cloud ERP to Legacy delta resolution & updates)
		var pullResult = await _bridgeService.PullAndApplyErpDeltasAsync(profile, null, progress, ct);
		// The pull is called with null as its second argument. Its Data is read later as the
		// number of records applied locally.
		if (!pullResult.Status)
		{
			return new ServiceResponse<bool>().AddError(pullResult.Error.ErrorMessage);
		}

		// The final "Finalizado" report is sent only when both steps succeed. A missing push
		// result counts as 0 sent.
		progress?.Report(new LegacySyncProgressReport
		{
			Phase = "Finalizado",
			StatusMessage = "Sincronización completada con éxito.",
			Details = $"Subidos: {pushResult.Data?.ProcessedCount ?? 0} • Aplicados: {pullResult.Data}",
			IsRunning = false
		});

		return new ServiceResponse<bool>().Ok(
			true,
			$"Sincronización completada: {pushResult.Data?.ProcessedCount ?? 0} enviados a la nube, {pullResult.Data} aplicados localmente."
		);
	}

	/// <summary>
	/// Dynamic schema introspection.
	/// </summary>
	public async Task<List<LegacyTableMetadataDto>> IntrospectLegacySchemaAsync(string? connectionString = null, CancellationToken ct = default)
	{
		return await _bridgeService.IntrospectSchemaAsync(connectionString, ct);
	}

	/// <summary>
	/// Ordered call to bootstrap legacy data via API.
	/// </summary>
	public async Task<LegacyBootstrapProgressDto> StartBootstrapAsync(LegacyBootstrapRequest request, CancellationToken ct = default)
	{
		try
		{
			// One POST runs the whole bootstrap, and the result is shaped into a finished progress
			// DTO. Nothing polls while it runs.
			var res = await this.PostAsync<LegacyBootstrapResult>("api/v1/legacy-sync/bootstrap", request, ct);
			// A false Status, null Data or a thrown exception all fall through to the generic
			// error DTO after the try. Only the exception is logged.
			if (res.Status && res.Data != null)
			{
				// Total and processed are both the sum of ImportedCounts values; for example,
				// counts of 10 and 5 give 15 for both, at 100%. StartedAt is set to five seconds
				// before now rather than measured.
				return new LegacyBootstrapProgressDto
				{
					IsRunning = false,
					CurrentEntity = "Completado",
					TotalRecords = res.Data.ImportedCounts.Values.Sum(),
					ProcessedRecords = res.Data.ImportedCounts.Values.Sum(),
					ErrorCount = res.Data.Errors.Count,
					ProgressPercentage = 100,
					StatusMessage = res.Data.Message,
					StartedAt = DateTime.UtcNow.AddSeconds(-5),
					FinishedAt = DateTime.UtcNow
				};
			}
		}
		catch (Exception ex)
		{
			_logger.LogWarning(ex, "Error starting bootstrap via API");
		}

		// The failure DTO always reports one error, whatever the cause.
		return new LegacyBootstrapProgressDto
		{
			IsRunning = false,
			CurrentEntity = "Error",
			TotalRecords = 0,
			ProcessedRecords = 0,
			ErrorCount = 1,
			ProgressPercentage = 0,
			StatusMessage = "Fallo al ejecutar bootstrap con el servidor."
		};
	}

	/// <summary>
	/// Ordered call to get bootstrap progress (Optional polling).
	/// </summary>
	public async Task<LegacyBootstrapProgressDto> GetBootstrapStatusAsync(CancellationToken ct = default)
	{
		// Standard bootstrap doesn't track distinct polling by default. Return standard idle status.
		return new LegacyBootstrapProgressDto
		{
			IsRunning = false,
			CurrentEntity = "En reposo",
			TotalRecords = 0,
			ProcessedRecords = 0,
			ProgressPercentage = 0,
			StatusMessage = "Listo para iniciar sincronización inicial."
		};
	}

	/// <summary>
	/// Queries stats from the local outbox and ID map tables.
	/// </summary>
	public async Task<LegacySyncStatsDto> GetStatsAsync(CancellationToken ct = default)
	{
		var profile = await GetMappingProfileAsync(ct);
		// BridgeActive is set before the connection check, so it is returned even when no
		// connection string is configured.
		var stats = new LegacySyncStatsDto { BridgeActive = profile.Enabled };

		if (string.IsNullOrWhiteSpace(profile.ConnectionString))
		{
			return stats;
		}

		try
		{
			await using var conn = new NpgsqlConnection(profile.ConnectionString);
			await conn.OpenAsync(ct);

			// "admin" is the schema used when the profile leaves DefaultSchema blank. The outbox
			// lookup prefers it, and it is the only schema where the ID map is read.
			string defaultSchema = string.IsNullOrWhiteSpace(profile.DefaultSchema) ? "admin" : profile.DefaultSchema;

			// Retrieve local sync outbox runtime schema dynamically
			string outboxTable = await ResolveOutboxTableAsync(conn, defaultSchema, ct);

			// Query outbox table statistics
			string statsSql = $@"
					SELECT 
						COALESCE(SUM(CASE WHEN processed_at IS NOT NULL THEN 1 ELSE 0 END), 0) AS processed_cnt,
						COALESCE(SUM(CASE WHEN processed_at IS NULL AND error_message IS NULL THEN 1 ELSE 0 END), 0) AS pending_cnt,
						COALESCE(SUM(CASE WHEN error_message IS NOT NULL THEN 1 ELSE 0 END), 0) AS error_cnt,
						MAX(created_at) AS last_dt
					FROM {outboxTable};";

			// The aggregate returns one row. COALESCE turns sums over an empty table into 0, and
			// MAX then gives NULL, which leaves LastEventAt null. A processed row with an error
			// message counts as both processed and failed. A row is pending only when both columns
			// are NULL.
			await using (var cmd = conn.CreateCommand())
			{
				cmd.CommandText = statsSql;
				await using (var reader = await cmd.ExecuteReaderAsync(ct))
				{
					if (await reader.ReadAsync(ct))
					{
						stats.LegacyToErpEvents = reader.GetInt64(0);
						stats.PendingEvents = reader.GetInt64(1);
						stats.FailedEvents = reader.GetInt64(2);
						// Success mirrors the processed count, so it includes processed rows that
						// also carry an error message.
						stats.SuccessEvents = stats.LegacyToErpEvents; // matching success
						stats.LastEventAt = reader.IsDBNull(3) ? null : reader.GetDateTime(3);
					}
				}
			}

			// Query ID map table statistics
			string idMapTable = LegacySqlTemplates.QuoteIdentifier(defaultSchema) + "._syrilix_id_map";
			// This inner try swallows any ID-map failure, so the outbox numbers already read are
			// kept. The ID map is not schema-resolved the way the outbox is.
			try
			{
				await using (var cmd = conn.CreateCommand())
				{
					cmd.CommandText = $"SELECT count(*), max(updated_at) FROM {idMapTable};";
					await using (var reader = await cmd.ExecuteReaderAsync(ct))
					{
						if (await reader.ReadAsync(ct))
						{
							long idMapCount = reader.GetInt64(0);
							stats.ErpToLegacyEvents = idMapCount;
							if (!reader.IsDBNull(1))
							{
								var mapDt = reader.GetDateTime(1);
								// LastEventAt ends up as the later of the newest outbox created_at
								// and the newest map updated_at.
								if (!stats.LastEventAt.HasValue || mapDt > stats.LastEventAt.Value)
								{
									stats.LastEventAt = mapDt;
								}
							}
						}
					}
				}
			}
			catch
			{
				// _syrilix_id_map might not exist yet
			}
		}
		catch (Exception ex)
		{
			// A failure to connect or to read the outbox is logged only at debug level. The stats
			// are returned with whatever fields were filled before it.
			_logger.LogDebug(ex, "Could not fetch stats from local outbox table.");
		}

		return stats;
	}

	/// <summary>
	/// Retrieves the latest sync logs/events from the server and the local database.
	/// </summary>
	public async Task<List<LegacySyncEventDto>> GetRecentEventsAsync(int limit = 50, CancellationToken ct = default)
	{
		var profile = await GetMappingProfileAsync(ct);
		var list = new List<LegacySyncEventDto>();

		// 1. Fetch from Remote Cloud ERP
		try
		{
			// Remote events are added first. A failed or empty response leaves the list empty but
			// does not stop the local reads.
			var remoteRes = await GetAsync<List<LegacySyncEventDto>>($"api/v1/legacy-sync/logs?limit={limit}", ct);
			if (remoteRes.Status && remoteRes.Data != null)
			{
				list.AddRange(remoteRes.Data);
			}
		}
		catch (Exception ex)
		{
			_logger.LogDebug(ex, "Could not fetch Cloud ERP logs");
		}

		// 2. Fetch from Local PostgreSQL Database (if configured)
		if (string.IsNullOrWhiteSpace(profile.ConnectionString))
		{
			// With no local connection, only the server events are returned, newest first.
			return list.OrderByDescending(e => e.Timestamp).Take(limit).ToList();
		}

		try
		{
			await using var conn = new NpgsqlConnection(profile.ConnectionString);
			await conn.OpenAsync(ct);

			string defaultSchema = string.IsNullOrWhiteSpace(profile.DefaultSchema) ? "admin" : profile.DefaultSchema;

			// Retrieve local sync outbox runtime schema dynamically
			string outboxTable = await ResolveOutboxTableAsync(conn, defaultSchema, ct);

			await using (var cmd = conn.CreateCommand())
			{
				cmd.CommandText = $@"
					SELECT id, created_at, table_name, operation, legacy_pk, processed_at, error_message
					FROM {outboxTable}
					ORDER BY id DESC
					LIMIT @limit;";
				// The row limit is a bound parameter. The table name comes from
				// ResolveOutboxTableAsync, with its schema quoted.
				cmd.Parameters.AddWithValue("limit", limit);

				await using (var reader = await cmd.ExecuteReaderAsync(ct))
				{
					while (await reader.ReadAsync(ct))
					{
						// The error state wins over processed, matching how the stats query counts
						// failed rows.
						bool processed = !reader.IsDBNull(5);
						bool hasError = !reader.IsDBNull(6);

						// legacy_pk and table_name are read as int and string. A null or
						// differently typed value throws into the outer catch.
						list.Add(new LegacySyncEventDto
						{
							Id = reader.GetInt64(0),
							Timestamp = reader.GetDateTime(1),
							Direction = "Legacy -> ERP",
							TableOrEntity = reader.GetString(2),
							Operation = reader.GetString(3),
							LegacyPk = reader.GetInt32(4).ToString(),
							Status = hasError ? "Error" : processed ? "Success" : "Pending",
							ErrorMessage = hasError ? reader.GetString(6) : null
						});
					}
				}
			}

			// 3. Fetch from local ID map
			if (list.Count < limit)
			{
				// Map rows only fill the slots left under limit. For example, with limit 50, 30
				// server events and 15 outbox rows, mapLimit is 5.
				string idMapTable = LegacySqlTemplates.QuoteIdentifier(defaultSchema) + "._syrilix_id_map";
				await using (var cmd = conn.CreateCommand())
				{
					cmd.CommandText = $@"
					SELECT entity_name, legacy_id, erp_id, updated_at
					FROM {idMapTable}
					ORDER BY updated_at DESC
					LIMIT @mapLimit;";
					cmd.Parameters.AddWithValue("mapLimit", limit - list.Count);

					await using (var reader = await cmd.ExecuteReaderAsync(ct))
					{
						// Map entries have no database id, so they are numbered from 100001 upward
						// within this call.
						long syntheticId = 100000;
						while (await reader.ReadAsync(ct))
						{
							string entity = reader.GetString(0);
							string legacyId = reader.GetInt32(1).ToString();
							string erpId = reader.GetGuid(2).ToString();
							var dt = reader.GetDateTime(3);

							list.Add(new LegacySyncEventDto
							{
								Id = ++syntheticId,
								Timestamp = dt,
								Direction = "ERP -> Legacy",
								TableOrEntity = entity,
								Operation = "SYNC",
								LegacyPk = legacyId,
								ErpId = erpId,
								Status = "Success"
							});
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			// Events already collected, from the server and from any local rows read before the
			// failure, are still returned.
			_logger.LogDebug(ex, "Could not fetch events from local database.");
		}

		// Server and local events are merged, sorted by timestamp (newest first) and cut to limit.
		// Older rows from either source can be dropped.
		return list.OrderByDescending(e => e.Timestamp).Take(limit).ToList();
	}

	/// <summary>
	/// Retries events in outbox that previously failed.
	/// </summary>
	public async Task<ServiceResponse<int>> RetryFailedEventsAsync(CancellationToken ct = default)
	{
		// Retry needs a local connection string; without one, no database is touched.
		var profile = await GetMappingProfileAsync(ct);
		if (string.IsNullOrWhiteSpace(profile.ConnectionString))
		{
			return new ServiceResponse<int>().AddError("Cadena de conexión no configurada.");
		}

		try
		{
			await using var conn = new NpgsqlConnection(profile.ConnectionString);
			await conn.OpenAsync(ct);

			string defaultSchema = string.IsNullOrWhiteSpace(profile.DefaultSchema) ? "admin" : profile.DefaultSchema;

			// Resolve local sync outbox runtime schema dynamically
			string outboxTable = await ResolveOutboxTableAsync(conn, defaultSchema, ct);

			await using var cmd = conn.CreateCommand();
			// Clearing both columns puts failed rows back into the state GetStatsAsync counts as
			// pending.
			cmd.CommandText = $@"
				UPDATE {outboxTable}
				SET processed_at = NULL, error_message = NULL
				WHERE error_message IS NOT NULL;";
			
			// The affected-row count is returned as Data, and it is 0 when no row had an error.
			int updated = await cmd.ExecuteNonQueryAsync(ct);
			return new ServiceResponse<int>().Ok(updated, $"{updated} eventos marcados para reintento.");
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Error retrying failed events");
			return new ServiceResponse<int>().AddError($"Fallo al reintentar: {ex.Message}");
		}
	}

	/// <summary>
	/// Dynamically resolves the exact schema of _syrilix_sync_outbox across all user tables.
	/// </summary>
	private static async Task<string> ResolveOutboxTableAsync(NpgsqlConnection conn, string preferredSchema, CancellationToken ct)
	{
		// ORDER BY on the boolean sorts the preferred schema first, then the other schemas by
		// name. For example, with outbox tables in "admin" and "public" and a preference of
		// "sales", "admin" is chosen.
		try
		{
			await using var cmd = new NpgsqlCommand(@"
				SELECT table_schema 
				FROM information_schema.tables 
				WHERE table_name = '_syrilix_sync_outbox' 
				  AND table_schema NOT IN ('pg_catalog', 'information_schema')
				ORDER BY (table_schema = @pref) DESC, table_schema ASC
				LIMIT 1;", conn);
			cmd.Parameters.AddWithValue("pref", preferredSchema);
			var result = await cmd.ExecuteScalarAsync(ct);
			if (result != null)
			{
				var schemaName = result.ToString();
				if (!string.IsNullOrWhiteSpace(schemaName))
				{
					// Only the schema name is quoted; the fixed table name is appended as it is.
					return LegacySqlTemplates.QuoteIdentifier(schemaName) + "._syrilix_sync_outbox";
				}
			}
		}
		catch
		{
			// Fallback
		}
		// This is used when no table is found or the lookup throws. The name may point at a table
		// that does not exist, and the caller's query then fails into its own catch.
		return LegacySqlTemplates.QuoteIdentifier(preferredSchema) + "._syrilix_sync_outbox";
	}
}
