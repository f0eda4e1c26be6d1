/*
 * Keeps a local PostgreSQL database and a cloud API in step in both directions. It creates
 * auxiliary tables and per-table capture triggers locally, sends unprocessed local outbox rows to
 * the API in batches, and pulls change pages from the API that it upserts into the mapped local
 * tables. Every operation is driven by a mapping profile, which comes from a process-wide cache,
 * then a JSON file in the app data folder, then the API, and finally a built-in default. Schema
 * introspection of information_schema supplies real table names, key columns and column types,
 * which trigger installation and the pull path use to resolve names and convert values. The push
 * and pull paths both record legacy-id to ERP-id pairs in the id map table, and foreign-key
 * resolution reads those pairs back.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Models.Sync.LegacyBridge;
using Syrilix.Shared.Models;
using Syrilix.Shared.Security;
using Syrilix.Shared.Serialization;
using Microsoft.Extensions.Logging;
using Npgsql;

namespace Syrilix.ERP.Client.Services.LegacySync
{
    /// <summary>
    /// Most public methods report failures inside a ServiceResponse instead of throwing, because
    /// their bodies sit in try blocks that catch every exception, cancellation included.
    /// IntrospectSchemaAsync instead returns an empty or partial list, and GetMappingProfileAsync
    /// falls back to a default profile. HTTP calls go through the base class helpers GetAsync and
    /// PostAsync.
    /// </summary>
    public class LegacySyncBridgeService : BaseApiService, ILegacySyncBridgeService
    {
        /// <summary>
        /// Static, so one cached profile is shared by every instance in the process. Once set, it
        /// is returned until SaveMappingProfileAsync replaces it. The cache holds the same object
        /// that callers receive, so changes a caller makes to that profile, such as the schema and
        /// key updates done during trigger installation, show up in later cache reads.
        /// </summary>
        private static LegacySyncMappingProfile? _cachedProfile;
        /// <summary>
        /// Guards only the reads and writes of the cached profile. The disk and API loads run
        /// outside the lock, so two first calls made at the same time can both load a profile, and
        /// the later assignment wins.
        /// </summary>
        private static readonly object _cacheLock = new object();
        private readonly Microsoft.Extensions.Logging.ILogger<LegacySyncBridgeService> _logger;

        public LegacySyncBridgeService(
            HttpClient httpClient,
            IAuthStateService authStateService,
            Microsoft.Extensions.Logging.ILogger<LegacySyncBridgeService> logger) : base(httpClient, authStateService)
        {
            _logger = logger;
        }

        /// <summary>
        /// When no connection string is given, the profile supplies both the connection string and,
        /// if the schema is blank or the literal default "admin", the schema as well. For example,
        /// with no arguments and a profile DefaultSchema of "ventas", the objects go into "ventas".
        /// An explicit connection string with schema "admin" keeps "admin".
        /// </summary>
        public async Task<ServiceResponse<bool>> InitializeDatabaseAsync(string? connectionString = null, string schema = "admin", CancellationToken ct = default)
        {
            var response = new ServiceResponse<bool>();
            var connStr = connectionString;

            if (string.IsNullOrWhiteSpace(connStr))
            {
                var profile = await GetMappingProfileAsync(ct);
                connStr = profile.ConnectionString;
                // A schema the caller passes explicitly, other than the default, wins even when
                // the connection string comes from the profile.
                if (string.IsNullOrWhiteSpace(schema) || schema == "admin")
                {
                    schema = string.IsNullOrWhiteSpace(profile.DefaultSchema) ? "admin" : profile.DefaultSchema;
                }
            }

            // The profile itself can lack a connection string, so the value is checked again after
            // the fallback and reported as an error without any connection attempt.
            if (string.IsNullOrWhiteSpace(connStr))
                return response.AddError("Cadena de conexión de base Legacy no configurada.");

            try
            {
                await using var conn = new NpgsqlConnection(connStr);
                await conn.OpenAsync(ct);

                await using var cmd = conn.CreateCommand();
                // All statements go to the server as one command text. CREATE SCHEMA comes first
                // so the schema exists before the statements after it run in text order. Only the
                // schema name in CREATE SCHEMA is quoted here; the template builders receive the
                // raw name.
                cmd.CommandText = $@"
CREATE SCHEMA IF NOT EXISTS {LegacySqlTemplates.QuoteIdentifier(schema!)};
{LegacySqlTemplates.BuildCreateIdMapTableSql(schema!)}
{LegacySqlTemplates.BuildCreateSyncOutboxTableSql(schema!)}
{LegacySqlTemplates.BuildCreateCaptureTriggerFunctionSql(schema!)}";

                await cmd.ExecuteNonQueryAsync(ct);
                // The schema name passes through the mask helper before it reaches the log or the
                // returned message, on success and on failure alike.
                _logger.LogInformation("Legacy database auxiliary sync tables and capture function initialized successfully in schema {Schema}.", LogMaskHelper.Mask(schema, 6));
                
                return response.Ok(true, $"Esquema auxiliar de convivencia ({LogMaskHelper.Mask(schema, 6)}) inicializado correctamente.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to initialize Legacy database sync schema {Schema}.", LogMaskHelper.Mask(schema, 6));
                return response.AddError($"Error al inicializar tablas auxiliares en PostgreSQL Legacy (esquema {LogMaskHelper.Mask(schema, 6)}): {ex.Message}");
            }
        }

        /// <summary>
        /// For each active mapping, resolves the real table and its key column, then runs the
        /// generated trigger SQL. It first ensures the auxiliary objects exist. It writes the
        /// resolved schema, and a detected key column, back into the passed profile's mappings;
        /// those changes stay in memory unless the profile is later saved.
        /// </summary>
        public async Task<ServiceResponse<bool>> InstallTableTriggersAsync(LegacySyncMappingProfile profile, CancellationToken ct = default)
        {
            var response = new ServiceResponse<bool>();
            var connStr = profile.ConnectionString;

            if (string.IsNullOrWhiteSpace(connStr))
                return response.AddError("Cadena de conexión vacía.");

            try
            {
                // A blank DefaultSchema becomes "admin", the same fallback the other methods use.
                // This value names the schema that holds the auxiliary tables, and it is also the
                // schema used for mappings that carry none.
                var defaultSchema = string.IsNullOrWhiteSpace(profile.DefaultSchema) ? "admin" : profile.DefaultSchema;

                // 1. Initialize schema (ensures _syrilix_id_map and _syrilix_sync_outbox exist)
                var initRes = await InitializeDatabaseAsync(connStr, defaultSchema, ct);
                // The initialization error response is returned as is, so no trigger is attempted
                // when the auxiliary tables could not be created.
                if (!initRes.Status)
                    return initRes;

                // 2. Introspect the schema to identify actual table names and PK columns
                var existingTables = await IntrospectSchemaAsync(connStr, ct);
                // These two counters decide the result at the end: installedCount counts executed
                // trigger statements, and missingTables collects each skipped mapping with its
                // reason.
                var installedCount = 0;
                var missingTables = new List<string>();

                // A single connection serves every lookup and trigger statement, with no
                // surrounding transaction. Each trigger statement therefore takes effect on its
                // own, and a failure partway through jumps to the outer catch while the triggers
                // already installed stay in place.
                await using var conn = new NpgsqlConnection(connStr);
                await conn.OpenAsync(ct);

                // Only active mappings get triggers, whereas RemoveTableTriggersAsync walks every
                // mapping, inactive ones included.
                foreach (var mapping in profile.TableMappings.Where(m => m.IsActive))
                {
                    // A mapping without a table name is skipped silently and is not listed among
                    // the missing tables.
                    if (string.IsNullOrWhiteSpace(mapping.LegacyTableName)) continue;

                    // The mapping's own schema wins; otherwise the profile default is used.
                    var targetSchema = !string.IsNullOrWhiteSpace(mapping.LegacySchema) ? mapping.LegacySchema : defaultSchema;

                    // 1. Exact match in introspected list
                    var realTable = existingTables.FirstOrDefault(t =>
                        string.Equals(t.TableName, mapping.LegacyTableName, StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(t.TableSchema, targetSchema, StringComparison.OrdinalIgnoreCase));

                    // 2. Name-only match across all schemas
                    if (realTable == null)
                    {
                        // The introspection list is ordered by schema and then table, so this
                        // fallback picks the alphabetically first schema holding a table of that
                        // name. For example, if "articulos" exists in "admin" and "public" but not
                        // in the mapped schema "ventas", the "admin" table is chosen.
                        realTable = existingTables.FirstOrDefault(t => string.Equals(t.TableName, mapping.LegacyTableName, StringComparison.OrdinalIgnoreCase));
                    }

                    // 3. Fall back to a direct case-insensitive information_schema lookup before failing.
                    if (realTable == null)
                    {
                        // Introspection returns an empty list on an error or after its timeout,
                        // and it leaves out views and names matching the auxiliary prefix pattern.
                        // This direct query gives the table one more chance. It has its own catch,
                        // so a failure only logs a warning and the table counts as missing.
                        try
                        {
                            await using var checkCmd = conn.CreateCommand();
                            // Comparing lower-cased names lets a mapping spelled "Articulos" match
                            // a table stored as "articulos". An empty schema parameter matches any
                            // schema.
                            checkCmd.CommandText = @"
							SELECT table_schema, table_name 
							FROM information_schema.tables 
							WHERE (lower(table_schema) = lower(@schema) OR @schema = '') 
							  AND lower(table_name) = lower(@table)
							LIMIT 1;";
                            checkCmd.Parameters.AddWithValue("schema", targetSchema ?? string.Empty);
                            checkCmd.Parameters.AddWithValue("table", mapping.LegacyTableName);
                            
                            // The reader is scoped to this try block, so it is disposed before the
                            // next command runs on the same connection; a connection can have only
                            // one open reader at a time.
                            await using var checkReader = await checkCmd.ExecuteReaderAsync(ct);
                            if (await checkReader.ReadAsync(ct))
                            {
                                // Only the schema and name are filled in; the code after this
                                // point needs nothing else from the table metadata.
                                realTable = new LegacyTableMetadataDto
                                {
                                    TableSchema = checkReader.GetString(0),
                                    TableName = checkReader.GetString(1)
                                };
                            }
                        }
                        catch (Exception checkEx)
                        {
                            _logger.LogWarning(checkEx, "Direct table existence check failed for {Schema}.{Table}", LogMaskHelper.Mask(targetSchema, 6), mapping.LegacyTableName);
                        }
                    }

                    // The missing entry records the schema that was searched, not any schema found
                    // in a name-only match.
                    if (realTable == null)
                    {
                        missingTables.Add($"{targetSchema}.{mapping.LegacyTableName}");
                        continue;
                    }

                    // Update mapping to use verified actual names and schema
                    mapping.LegacySchema = realTable.TableSchema;
                    // The mapping's schema has just been overwritten with the real one, but its
                    // table name keeps the mapping's spelling; the trigger itself uses the real
                    // table name.
                    var pkColumn = mapping.LegacyPkColumn;
                    if (string.IsNullOrWhiteSpace(pkColumn))
                    {
                        // Autodetect primary key
                        try
                        {
                            await using var checkCmd = conn.CreateCommand();
                            // There is no ORDER BY, so for a composite primary key it is not fixed
                            // which of its columns comes back.
                            checkCmd.CommandText = @"
							SELECT kcu.column_name
							FROM information_schema.table_constraints tc
							JOIN information_schema.key_column_usage kcu
							  ON tc.constraint_name = kcu.constraint_name AND tc.table_schema = kcu.table_schema
							WHERE tc.constraint_type = 'PRIMARY KEY'
							  AND lower(tc.table_schema) = lower(@schema)
							  AND lower(tc.table_name) = lower(@table)
							LIMIT 1;";
                            checkCmd.Parameters.AddWithValue("schema", realTable.TableSchema);
                            checkCmd.Parameters.AddWithValue("table", realTable.TableName);
                            
                            // ExecuteScalarAsync yields null when no row matches, and the
                            // null-conditional call turns that into a null name, which leaves
                            // pkColumn unchanged.
                            var pkName = (await checkCmd.ExecuteScalarAsync(ct))?.ToString();
                            if (!string.IsNullOrWhiteSpace(pkName))
                            {
                                pkColumn = pkName;
                                // Writing the detected key back into the mapping lets the pull
                                // path, which needs LegacyPkColumn and does no detection of its
                                // own, upsert into this table.
                                mapping.LegacyPkColumn = pkColumn;
                            }
                        }
                        catch (Exception pkEx)
                        {
                            _logger.LogWarning(pkEx, "PK autodetection failed for {Schema}.{Table}", LogMaskHelper.Mask(realTable.TableSchema, 6), realTable.TableName);
                        }
                    }

                    // A table with no configured key and no detectable primary key is listed with
                    // a note and gets no trigger.
                    if (string.IsNullOrWhiteSpace(pkColumn))
                    {
                        missingTables.Add($"{targetSchema}.{mapping.LegacyTableName} (sin clave primaria identificada)");
                        continue;
                    }

                    // The real schema and name, the key column, and the auxiliary schema go to the
                    // template builder, and the SQL it returns is executed as it stands.
                    var sql = LegacySqlTemplates.BuildCreateTriggerForTableSql(
                        realTable.TableSchema,
                        realTable.TableName,
                        pkColumn!,
                        defaultSchema);
                    
                    await using var cmd = new NpgsqlCommand(sql, conn);
                    await cmd.ExecuteNonQueryAsync(ct);
                    _logger.LogInformation("Installed sync trigger for table {Schema}.{Table} (PK: {Pk})", LogMaskHelper.Mask(realTable.TableSchema, 6), realTable.TableName, mapping.LegacyPkColumn);
                    installedCount++;
                }

                // Three outcomes. Nothing installed with something missing is an error; some
                // installed with some missing is success with the skipped list; otherwise plain
                // success. For example, two active mappings with one table absent give "installed
                // in 1" plus the omitted name. With no active mappings, both counts are zero and
                // the result is success with a count of 0.
                if (installedCount == 0 && missingTables.Count > 0)
                {
                    return response.AddError(
                        $"Las tablas del perfil ({string.Join(", ", missingTables)}) no existen en la base de datos Legacy conectada. " +
                        "Por favor, configure el esquema y nombre real de sus tablas en la pestaña 'Mapeador de Tablas y Columnas' antes de instalar los triggers.");
                }
                else if (missingTables.Count > 0)
                {
                    return response.Ok(true, $"Triggers instalados en {installedCount} tablas. Las tablas ({string.Join(", ", missingTables)}) no existen y fueron omitidas.");
                }

                return response.Ok(true, $"Triggers de sincronización instalados exitosamente en {installedCount} tablas.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed installing table triggers on Legacy DB.");
                return response.AddError($"Error al instalar triggers en base Legacy: {ex.Message}");
            }
        }

        /// <summary>
        /// Drops triggers for every mapping that has a table name, active or not. No introspection
        /// is done, so it uses the schema and name stored in the mapping; after an installation,
        /// that schema may be the resolved real one. The first failing drop ends the loop with an
        /// error, and the drops already done remain. The auxiliary tables are left untouched.
        /// </summary>
        public async Task<ServiceResponse<bool>> RemoveTableTriggersAsync(LegacySyncMappingProfile profile, CancellationToken ct = default)
        {
            var response = new ServiceResponse<bool>();
            var connStr = profile.ConnectionString;

            if (string.IsNullOrWhiteSpace(connStr))
                return response.AddError("Cadena de conexión vacía.");

            try
            {
                var defaultSchema = string.IsNullOrWhiteSpace(profile.DefaultSchema) ? "admin" : profile.DefaultSchema;

                await using var conn = new NpgsqlConnection(connStr);
                await conn.OpenAsync(ct);

                foreach (var mapping in profile.TableMappings)
                {
                    if (string.IsNullOrWhiteSpace(mapping.LegacyTableName)) continue;
                    
                    var targetSchema = !string.IsNullOrWhiteSpace(mapping.LegacySchema) ? mapping.LegacySchema : defaultSchema;
                    // The schema is the mapping's or the profile default, with the same fallback
                    // used during installation.
                    var sql = LegacySqlTemplates.BuildDropTriggerForTableSql(targetSchema, mapping.LegacyTableName);
                    
                    await using var cmd = new NpgsqlCommand(sql, conn);
                    await cmd.ExecuteNonQueryAsync(ct);
                    _logger.LogInformation("Dropped sync trigger for table {Schema}.{Table}", LogMaskHelper.Mask(targetSchema, 6), mapping.LegacyTableName);
                }

                return response.Ok(true);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed dropping triggers from Legacy DB.");
                return response.AddError($"Error al remover triggers de base Legacy: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns one entry per base table, each with its columns in ordinal order. Only a null
        /// argument triggers the profile lookup; an empty string is kept and yields an empty list
        /// without connecting. Any error, including the timeout, is logged and whatever tables were
        /// read so far are returned. Callers therefore cannot tell a failure from an empty
        /// database.
        /// </summary>
        public async Task<List<LegacyTableMetadataDto>> IntrospectSchemaAsync(string? connectionString = null, CancellationToken ct = default)
        {
            var connStr = connectionString ?? (await GetMappingProfileAsync(ct)).ConnectionString;
            var tables = new List<LegacyTableMetadataDto>();

            if (string.IsNullOrWhiteSpace(connStr))
                return tables;

            try
            {
                // A fixed 15-second limit is linked with the caller's token and covers opening,
                // executing and every row read together.
                using var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(15));
                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(ct, timeoutCts.Token);

                await using var conn = new NpgsqlConnection(connStr);
                await conn.OpenAsync(linkedCts.Token);

                // One row per column of every base table outside the system schemas, excluding
                // names matching the auxiliary prefix pattern. The left join marks primary-key
                // columns, and COALESCE makes that flag false instead of NULL. The ordering
                // delivers each table's columns together and in position order.
                await using var cmd = new NpgsqlCommand(@"
SELECT 
    t.table_schema AS TableSchema,
    t.table_name AS TableName,
    c.column_name AS ColumnName,
    c.ordinal_position AS OrdinalPosition,
    c.data_type AS DataType,
    c.udt_name AS UdtName,
    (c.is_nullable = 'YES') AS IsNullable,
    c.character_maximum_length AS CharacterMaximumLength,
    c.numeric_precision AS NumericPrecision,
    c.numeric_scale AS NumericScale,
    COALESCE(pk.is_pk, false) AS IsPrimaryKey
FROM information_schema.tables t
JOIN information_schema.columns c 
    ON t.table_schema = c.table_schema 
   AND t.table_name = c.table_name
LEFT JOIN (
    SELECT 
        kcu.table_schema,
        kcu.table_name,
        kcu.column_name,
        true AS is_pk
    FROM information_schema.table_constraints tc
    JOIN information_schema.key_column_usage kcu
        ON tc.constraint_name = kcu.constraint_name
       AND tc.table_schema = kcu.table_schema
    WHERE tc.constraint_type = 'PRIMARY KEY'
) pk 
    ON c.table_schema = pk.table_schema
   AND c.table_name = pk.table_name
   AND c.column_name = pk.column_name
WHERE t.table_schema NOT IN ('pg_catalog', 'information_schema')
  AND t.table_type = 'BASE TABLE'
  AND t.table_name NOT LIKE '_syrilix_%'
ORDER BY t.table_schema, t.table_name, c.ordinal_position;", conn);

                await using var reader = await cmd.ExecuteReaderAsync(linkedCts.Token);
                // Keyed on "schema.table" without regard to case; the list keeps the query's
                // order. For example, the rows admin.articulos/id and admin.articulos/nombre
                // produce a single table entry with two columns.
                var tableDict = new Dictionary<string, LegacyTableMetadataDto>(StringComparer.OrdinalIgnoreCase);

                while (await reader.ReadAsync(linkedCts.Token))
                {
                    var schemaName = reader.GetString(0);
                    var tableName = reader.GetString(1);
                    var colName = reader.GetString(2);
                    var ordinal = reader.GetInt32(3);
                    var dataType = reader.GetString(4);
                    var udtName = reader.GetString(5);
                    var isNullable = reader.GetBoolean(6);
                    // These three values can be NULL, for instance a non-character column has no
                    // maximum length. They are read through GetValue and Convert so any numeric
                    // type the provider returns is accepted.
                    var charMaxLen = reader.IsDBNull(7) ? (int?)null : Convert.ToInt32(reader.GetValue(7));
                    var numericPrecision = reader.IsDBNull(8) ? (int?)null : Convert.ToInt32(reader.GetValue(8));
                    var numericScale = reader.IsDBNull(9) ? (int?)null : Convert.ToInt32(reader.GetValue(9));
                    var isPk = reader.GetBoolean(10);

                    var key = $"{schemaName}.{tableName}";
                    if (!tableDict.TryGetValue(key, out var tableDto))
                    {
                        tableDto = new LegacyTableMetadataDto
                        {
                            TableSchema = schemaName,
                            TableName = tableName,
                            Columns = new List<LegacyColumnMetadataDto>()
                        };
                        tableDict[key] = tableDto;
                        tables.Add(tableDto);
                    }

                    tableDto.Columns.Add(new LegacyColumnMetadataDto
                    {
                        TableSchema = schemaName,
                        TableName = tableName,
                        ColumnName = colName,
                        OrdinalPosition = ordinal,
                        DataType = dataType,
                        UdtName = udtName,
                        IsNullable = isNullable,
                        CharacterMaximumLength = charMaxLen,
                        NumericPrecision = numericPrecision,
                        NumericScale = numericScale,
                        IsPrimaryKey = isPk
                    });
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error during schema introspection of Legacy DB.");
            }

            return tables;
        }

        /// <summary>
        /// Repeats the following cycle: read up to batchSize unprocessed outbox rows in id order,
        /// post them to the API, then mark the acknowledged ids as processed and store the returned
        /// id pairs in one local transaction. An API failure returns an error and drops the totals
        /// gathered so far, although earlier batches are already marked. Rows the API does not
        /// acknowledge stay unprocessed and are read again on a later run.
        /// </summary>
        public async Task<ServiceResponse<LegacyPushBatchResult>> ProcessPendingOutboxAsync(
            LegacySyncMappingProfile profile,
            int batchSize = 5000,
            IProgress<LegacySyncProgressReport>? progress = null,
            CancellationToken ct = default)
        {
            var response = new ServiceResponse<LegacyPushBatchResult>();
            var aggregatedResult = new LegacyPushBatchResult();

            if (string.IsNullOrWhiteSpace(profile.ConnectionString))
                return response.AddError("Cadena de conexión a base Legacy no configurada.");

            try
            {
                // The outbox and id map tables always live in the profile's default schema,
                // whatever schemas the individual mappings use.
                var schema = string.IsNullOrWhiteSpace(profile.DefaultSchema) ? "admin" : profile.DefaultSchema;
                // Identifiers cannot be SQL parameters, so the quoted table names are spliced into
                // the SQL through a text placeholder.
                var outboxTable = $"{LegacySqlTemplates.QuoteIdentifier(schema)}._syrilix_sync_outbox";
                var idMapTable = $"{LegacySqlTemplates.QuoteIdentifier(schema)}._syrilix_id_map";

                // This first report goes out before anything is queried, and it already says batch
                // 1.
                progress?.Report(new LegacySyncProgressReport
                {
                    Phase = "Subiendo Outbox",
                    StatusMessage = "Consultando eventos locales pendientes en base Legacy...",
                    CurrentBatch = 1,
                    ProcessedCount = 0,
                    IsRunning = true
                });

                var batchIndex = 0;
                // Cancellation is checked at the top of each pass. A token that fires inside an
                // awaited call throws instead, and the outer catch turns that into an error
                // response.
                while (!ct.IsCancellationRequested)
                {
                    var outboxItems = new List<LegacySyncItemDto>();

                    // The read connection is closed at the end of this block, so no database
                    // connection stays open during the HTTP push.
                    await using (var conn = new NpgsqlConnection(profile.ConnectionString))
                    {
                        await conn.OpenAsync(ct);

                        // The "@table@" marker is text replaced below, while @limit is a real
                        // parameter. Only rows with processed_at NULL are read, oldest id first.
                        const string query = @"
SELECT id, table_name, operation, legacy_pk, payload::text, created_at
FROM " + @"@table@" + @"
WHERE processed_at IS NULL
ORDER BY id ASC
LIMIT @limit;";

                        await using var cmd = new NpgsqlCommand(query.Replace("@table@", outboxTable), conn);
                        cmd.Parameters.AddWithValue("limit", batchSize);

                        await using var reader = await cmd.ExecuteReaderAsync(ct);
                        while (await reader.ReadAsync(ct))
                        {
                            var id = reader.GetInt64(0);
                            var tableName = reader.GetString(1);
                            var op = reader.GetString(2);
                            // legacy_pk is read as a 32-bit integer. A NULL legacy_pk or
                            // created_at throws here and ends the whole run through the outer
                            // catch.
                            var lpk = reader.GetInt32(3);
                            var pk = lpk.ToString();
                            // The payload is cast to text in SQL, and a NULL payload becomes an
                            // empty JSON object.
                            var payloadStr = reader.IsDBNull(4) ? "{}" : reader.GetString(4);
                            var ts = reader.GetDateTime(5);

                            Dictionary<string, object?> data;
                            try
                            {
                                // Deserializing to object values yields JsonElement entries, and
                                // the pull side unwraps such values later. Malformed JSON leaves
                                // an empty dictionary, and the item is still sent.
                                data = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, object?>>(payloadStr) ?? new();
                            }
                            catch
                            {
                                data = new();
                            }

                            outboxItems.Add(new LegacySyncItemDto
                            {
                                Id = id,
                                TableName = tableName,
                                Operation = op,
                                RecordPk = pk,
                                Data = data,
                                Timestamp = ts
                            });
                        }
                    }

                    if (outboxItems.Count == 0)
                        break;

                    // Counts only non-empty batches; it numbers the progress reports.
                    batchIndex++;
                    progress?.Report(new LegacySyncProgressReport
                    {
                        Phase = "Subiendo Outbox",
                        StatusMessage = $"Enviando lote {batchIndex} ({outboxItems.Count} registros) hacia Cloud ERP...",
                        Details = $"Subidos acumulados: {aggregatedResult.ProcessedCount}",
                        CurrentBatch = batchIndex,
                        ProcessedCount = aggregatedResult.ProcessedCount,
                        IsRunning = true
                    });

                    // Every batch gets a new BatchId and carries the whole profile along with its
                    // items.
                    var request = new LegacyPushBatchRequest
                    {
                        BatchId = Guid.NewGuid(),
                        MappingProfile = profile,
                        Items = outboxItems
                    };

                    var apiResp = await PostAsync<LegacyPushBatchResult>("api/v1/legacy-sync/push", request, ct);
                    // The rows of this batch are not marked on failure, so a later run sends them
                    // again.
                    if (!apiResp.Status || apiResp.Data == null)
                    {
                        return response.AddError(apiResp.Message ?? "Error al enviar lote de sincronización a la nube.");
                    }

                    var pushResult = apiResp.Data;
                    // Counts add up across batches; a correlation key seen twice keeps the later
                    // batch's value.
                    aggregatedResult.ProcessedCount += pushResult.ProcessedCount;
                    aggregatedResult.FailedCount += pushResult.FailedCount;
                    foreach (var id in pushResult.ProcessedItemIds) aggregatedResult.ProcessedItemIds.Add(id);
                    foreach (var err in pushResult.Errors) aggregatedResult.Errors.Add(err);
                    foreach (var (k, v) in pushResult.CorrelatedIds) aggregatedResult.CorrelatedIds[k] = v;

                    // Mark processed_at in local outbox and save ErpId to local ID map (Legacy To Cloud)
                    if (pushResult.ProcessedItemIds.Count > 0)
                    {
                        // Marking rows processed and storing id pairs share one transaction, so a
                        // batch's acknowledgements and mappings are stored together or not at all.
                        // If the commit fails, the outer catch reports an error and those rows are
                        // sent again on the next run.
                        await using var localConn = new NpgsqlConnection(profile.ConnectionString);
                        await localConn.OpenAsync(ct);

                        await using var tx = await localConn.BeginTransactionAsync(ct);

                        // One statement marks the whole batch by matching id against the array
                        // parameter.
                        const string updateSql = @"
UPDATE " + @"@table@" + @"
SET processed_at = now()
WHERE id = ANY(@ids);";

                        await using (var cmd = new NpgsqlCommand(updateSql.Replace("@table@", outboxTable), localConn, tx))
                        {
                            cmd.Parameters.AddWithValue("ids", pushResult.ProcessedItemIds.ToArray());
                            await cmd.ExecuteNonQueryAsync(ct);
                        }

                        // Id pairs are stored only inside this block, that is, only when the API
                        // acknowledged at least one item.
                        if (pushResult.CorrelatedIds.Count > 0)
                        {
                            const string upsertIdMapSql = @"
INSERT INTO " + @"@table@" + @" (entity_name, legacy_id, erp_id, updated_at)
VALUES (@entity, @legacy_id, @erp_id, now())
ON CONFLICT (entity_name, legacy_id) 
DO UPDATE SET erp_id = EXCLUDED.erp_id, updated_at = now();";

                            foreach (var pair in pushResult.CorrelatedIds)
                            {
                                // Keys have the form "entity:legacyId" and are split at the first
                                // colon only. "Product:42" gives entity "Product" and id 42, while
                                // "Product:abc", "Product:4:2" or a key without a colon fails the
                                // integer parse and is skipped without notice.
                                var parts = pair.Key.Split(':', 2);
                                if (parts.Length == 2 && int.TryParse(parts[1], out var lId))
                                {
                                    // On a conflict for the same (entity_name, legacy_id), the
                                    // stored erp_id is replaced and the timestamp refreshed.
                                    await using var cmd = new NpgsqlCommand(upsertIdMapSql.Replace("@table@", idMapTable), localConn, tx);
                                    cmd.Parameters.AddWithValue("entity", parts[0]);
                                    cmd.Parameters.AddWithValue("legacy_id", lId);
                                    cmd.Parameters.AddWithValue("erp_id", pair.Value);
                                    await cmd.ExecuteNonQueryAsync(ct);
                                }
                            }
                        }

                        await tx.CommitAsync(ct);
                    }

                    // A short batch means the outbox has been drained. A full batch that the API
                    // acknowledged none of would be read again unchanged, so the loop stops
                    // instead of sending it forever. For example, with batchSize 5000, reading
                    // 1200 rows ends the run, and 5000 rows with zero acknowledged also end it.
                    if (outboxItems.Count < batchSize || pushResult.ProcessedItemIds.Count == 0)
                        break;
                }

                return response.Ok(aggregatedResult, aggregatedResult.ProcessedCount > 0 
                    ? $"Procesados {aggregatedResult.ProcessedCount} registros del outbox local." 
                    : "No hay mensajes pendientes en el outbox legacy.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error processing legacy outbox batch");
                return response.AddError($"Fallo al procesar outbox local: {ex.Message}");
            }
        }

        /// <summary>
        /// Pages through the API's pull endpoint, using a product-code cursor, and upserts each
        /// delta into its mapped local table. Each page runs in one transaction that is marked as
        /// ERP-origin. Id pairs go to the id map table of the default schema. A page that fails
        /// rolls back as a whole and ends the run with an error; pages committed before it remain
        /// applied.
        /// </summary>
        public async Task<ServiceResponse<int>> PullAndApplyErpDeltasAsync(
            LegacySyncMappingProfile profile, 
            DateTime? sinceUtc = null,
            IProgress<LegacySyncProgressReport>? progress = null,
            CancellationToken ct = default)
        {
            var response = new ServiceResponse<int>();

            if (string.IsNullOrWhiteSpace(profile.ConnectionString))
                return response.AddError("Cadena de conexión a base Legacy no configurada.");

            try
            {
                var schema = string.IsNullOrWhiteSpace(profile.DefaultSchema) ? "admin" : profile.DefaultSchema;
                var totalApplied = 0;
                // Null until the first page has been applied, so the first request carries no
                // cursor.
                long? afterProductCode = null;
                var hasMore = true;
                // The number of items requested per page.
                var preferredPullBatchSize = 50000;
                var currentBatch = 0;

                progress?.Report(new LegacySyncProgressReport
                {
                    Phase = "Descargando Nube",
                    StatusMessage = $"Consultando actualizaciones y artículos desde Cloud ERP...",
                    CurrentBatch = 1,
                    ProcessedCount = 0,
                    IsRunning = true
                });

                while (hasMore && !ct.IsCancellationRequested)
                {
                    // For example, the first request is "api/v1/legacy-sync/pull?limit=50000", and
                    // after a page whose largest product code was 120 the next one appends
                    // "&afterProductCode=120".
                    var relativePath = $"api/v1/legacy-sync/pull?limit={preferredPullBatchSize}";
                    if (afterProductCode.HasValue)
                        relativePath += $"&afterProductCode={afterProductCode.Value}";
                    
                    var apiResp = await GetAsync<LegacyPullBatchResponse>(relativePath, ct);
                    // Pages already committed stay applied, but the running total is not returned
                    // with the error.
                    if (!apiResp.Status || apiResp.Data == null)
                    {
                        return response.AddError(apiResp.Message ?? "Error al descargar cambios de sincronización desde la nube.");
                    }

                    var deltas = apiResp.Data.Items;
                    // An empty page ends the loop even if the server reported more data.
                    if (deltas.Count == 0)
                    {
                        break;
                    }

                    var applied = 0;
                    currentBatch++;
                    progress?.Report(new LegacySyncProgressReport
                    {
                        Phase = "Descargando Nube",
                        StatusMessage = $"Aplicando lote {currentBatch} ({deltas.Count} registros) en base Legacy...",
                        Details = $"Aplicados acumulados: {totalApplied}",
                        CurrentBatch = currentBatch,
                        ProcessedCount = totalApplied,
                        IsRunning = true
                    });

                    // Introspect local Legacy DB schema to correctly map columns in DML UPSERTs
                    var legacyTables = await IntrospectSchemaAsync(profile.ConnectionString, ct);

                    // The introspection above runs again for every page, on its own connection,
                    // before this connection opens.
                    await using var conn = new NpgsqlConnection(profile.ConnectionString);
                    await conn.OpenAsync(ct);

                    // Disposing the transaction without committing rolls it back, so an exception
                    // anywhere in the page undoes every upsert of that page.
                    await using var tx = await conn.BeginTransactionAsync(ct);

                    // Mark the session as an ERP-origin sync.
                    await using (var originCmd = new NpgsqlCommand(
                        "SET LOCAL syrilix.sync_origin = 'ERP';", conn, tx))
                    {
                        // SET LOCAL lasts only until this transaction ends, so the marker covers
                        // exactly this page's statements and is gone after the commit.
                        await originCmd.ExecuteNonQueryAsync(ct);
                    }
                    foreach (var delta in deltas)
                    {
                        // Lookup by legacy table name is tried first, and the ERP entity name is
                        // used only if that finds nothing.
                        var mapping = profile.GetMappingForLegacyTable(delta.LegacyTableName)
                                   ?? profile.GetMappingForErpEntity(delta.ErpEntityName);

                        // Deltas with no usable mapping, no key column, or no values at all are
                        // skipped and not counted. The key column is not detected here, so the
                        // mapping must already name it, whether configured or filled in by trigger
                        // installation.
                        if (mapping == null || string.IsNullOrWhiteSpace(mapping.LegacyTableName))
                            continue;

                        var pkCol = mapping.LegacyPkColumn;
                        if (string.IsNullOrWhiteSpace(pkCol))
                            continue;

                        if ((delta.LegacyValues.Count == 0) && (delta.ErpValues == null || delta.ErpValues.Count == 0))
                            continue;

                        // 1. Convert ERP delta mapped values back to table-qualified Legacy column keys
                        var targetSchema = !string.IsNullOrWhiteSpace(mapping.LegacySchema) ? mapping.LegacySchema : schema;

                        // Exact match in introspected list
                        var realTable = legacyTables.FirstOrDefault(t => 
                            string.Equals(t.TableName, mapping.LegacyTableName, StringComparison.OrdinalIgnoreCase) && 
                            (string.IsNullOrWhiteSpace(mapping.LegacySchema) || string.Equals(t.TableSchema, mapping.LegacySchema, StringComparison.OrdinalIgnoreCase)));

                        // Fallback: name-only match across all schemas
                        if (realTable == null)
                        {
                            // Here a mapping without a schema matches the table in any schema. The
                            // table found supplies only column metadata and NOT NULL defaults; the
                            // INSERT always targets targetSchema and the mapping's table name,
                            // even if a name-only match came from another schema.
                            realTable = legacyTables.FirstOrDefault(t => 
                                string.Equals(t.TableName, mapping.LegacyTableName, StringComparison.OrdinalIgnoreCase));
                        }

                        // Keyed by legacy column name without regard to case, so a later rule for
                        // the same column overwrites an earlier one.
                        var values = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
                        // Each rule's value is taken from the first source that has it: ERP values
                        // by property name, then legacy values by column name, then legacy values
                        // by property name, then the alias list. For example, a "Name" rule with
                        // neither "Name" nor its column present but a legacy key "nombre" takes
                        // the value under "nombre".
                        foreach (var rule in mapping.ColumnRules.Where(r => !string.IsNullOrWhiteSpace(r.LegacyColumnName)))
                        {
                            object? val = null;
                            
                            if (delta.ErpValues != null && delta.ErpValues.TryGetValue(rule.ErpPropertyName, out var erpV))
                            {
                                val = erpV;
                            }
                            else if (delta.LegacyValues.TryGetValue(rule.LegacyColumnName, out var legV))
                            {
                                val = legV;
                            }
                            else if (delta.LegacyValues.TryGetValue(rule.ErpPropertyName, out var sameNameV))
                            {
                                val = sameNameV;
                            }
                            else
                            {
                                // Case-insensitive search on legacy values keys
                                var legKey = GetLegacyAliasKey(delta.LegacyValues, rule.ErpPropertyName);
                                if (legKey != null)
                                {
                                    val = delta.LegacyValues[legKey];
                                }
                            }

                            // Unwrapping turns JsonElement values into CLR types, so the int,
                            // decimal and string checks below see real types.
                            val = UnwrapJsonValue(val);

                            // Resolve foreign keys and categorical strings back to integer IDs in Legacy DB
                            if (rule.SyncTransformType == SyncTransformType.ForeignKeyLookup ||
                                string.Equals(rule.LegacyColumnName, "CategoryId", StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(rule.LegacyColumnName, "MarkId", StringComparison.OrdinalIgnoreCase))
                            {
                                // Without a TransformParameter, every "Id" is removed from the
                                // column name, ignoring case. For example, "CategoryId" gives
                                // "Category", and "IdRubroId" gives "Rubro".
                                var parentEntity = rule.TransformParameter;
                                if (string.IsNullOrWhiteSpace(parentEntity))
                                {
                                    parentEntity = rule.LegacyColumnName.Replace("Id", "", StringComparison.OrdinalIgnoreCase);
                                }

                                // The resolver never returns null, falling back to 1 at worst, so
                                // a foreign-key column always ends up in the upsert even when the
                                // delta carried no value for it.
                                val = await ResolveForeignKeyAsync(conn, tx, targetSchema!, parentEntity, val, ct);
                            }

                            // Null values are left out, so the column appears in neither the
                            // INSERT nor the UPDATE SET. An existing row keeps its current value,
                            // and a new row gets the column default unless the NOT NULL injection
                            // below supplies one.
                            if (val != null)
                            {
                                // Fractions in the range (0, 1] are turned into percentages: 0.21
                                // becomes 21 and 1.0 becomes 100, while 21 stays 21. An integer 1
                                // unwrapped from JSON is an int, not a decimal, so it is left as
                                // is. Transform types other than this one and ForeignKeyLookup get
                                // no special handling here.
                                if (rule.SyncTransformType == SyncTransformType.PercentageScale)
                                {
                                    if (val is decimal d && d > 0 && d <= 1.0m) val = d * 100m;
                                    else if (val is double db && db > 0 && db <= 1.0) val = (decimal)db * 100m;
                                    else if (val is float fl && fl > 0 && fl <= 1.0f) val = (decimal)fl * 100m;
                                }

                                // Convert string types back to int/int64 for primary key / identifier columns in Legacy
                                if (rule.IsPrimaryKey || string.Equals(rule.LegacyColumnName, mapping.LegacyPkColumn, StringComparison.OrdinalIgnoreCase))
                                {
                                    // Numeric text is narrowed to the smallest fitting integer:
                                    // "42" becomes int 42, "5000000000" becomes long, and "A-1"
                                    // stays a string.
                                    if (val is string sVal && long.TryParse(sVal, out var lngVal))
                                    {
                                        if (lngVal <= int.MaxValue && lngVal >= int.MinValue)
                                            val = (int)lngVal;
                                        else
                                            val = lngVal;
                                    }
                                }

                                values[rule.LegacyColumnName] = val;
                            }
                        }

                        // 2. Ensure PK is set if the ERP item represents an existing legacy row
                        if (!values.ContainsKey(mapping.LegacyPkColumn) && !string.IsNullOrWhiteSpace(delta.LegacyPk))
                        {
                            // The delta's own key fills the key column only when no rule supplied
                            // it, with the same int/long/string narrowing as above.
                            if (long.TryParse(delta.LegacyPk, out var lPkLong))
                            {
                                if (lPkLong <= int.MaxValue && lPkLong >= int.MinValue)
                                    values[mapping.LegacyPkColumn] = (int)lPkLong;
                                else
                                    values[mapping.LegacyPkColumn] = lPkLong;
                            }
                            else
                            {
                                values[mapping.LegacyPkColumn] = delta.LegacyPk;
                            }
                        }

                        // 3. Inject defaults for required non-null columns to guarantee DB integrity
                        if (realTable != null)
                        {
                            // Fills NOT NULL columns the delta did not supply, choosing by fixed
                            // column name. Reference columns get a catalog id, flags get false,
                            // counters get 0 and amounts get 0.00. NOT NULL columns with other
                            // names stay absent. The upsert's SET clause lists every key in
                            // values, so on a conflict these injected defaults also overwrite the
                            // existing row's values.
                            var notNullCols = realTable.Columns.Where(c => !c.IsNullable);
                            foreach (var nnCol in notNullCols)
                            {
                                if (!values.ContainsKey(nnCol.ColumnName))
                                {
                                    if (string.Equals(nnCol.ColumnName, "CategoryId", StringComparison.OrdinalIgnoreCase))
                                    {
                                        values[nnCol.ColumnName] = await ResolveForeignKeyAsync(conn, tx, targetSchema!, "Category", null, ct);
                                    }
                                    else if (string.Equals(nnCol.ColumnName, "MarkId", StringComparison.OrdinalIgnoreCase))
                                    {
                                        values[nnCol.ColumnName] = await ResolveForeignKeyAsync(conn, tx, targetSchema!, "Mark", null, ct);
                                    }
                                    else if (string.Equals(nnCol.ColumnName, "CityId", StringComparison.OrdinalIgnoreCase))
                                    {
                                        values[nnCol.ColumnName] = await ResolveForeignKeyAsync(conn, tx, targetSchema!, "City", null, ct);
                                    }
                                    else if (string.Equals(nnCol.ColumnName, "StateId", StringComparison.OrdinalIgnoreCase))
                                    {
                                        values[nnCol.ColumnName] = await ResolveForeignKeyAsync(conn, tx, targetSchema!, "State", null, ct);
                                    }
                                    else if (string.Equals(nnCol.ColumnName, "Promotion", StringComparison.OrdinalIgnoreCase) ||
                                              string.Equals(nnCol.ColumnName, "AllowEditPrice", StringComparison.OrdinalIgnoreCase) ||
                                              string.Equals(nnCol.ColumnName, "Inactive", StringComparison.OrdinalIgnoreCase))
                                    {
                                        values[nnCol.ColumnName] = false;
                                    }
                                    else if (string.Equals(nnCol.ColumnName, "MinimumStock", StringComparison.OrdinalIgnoreCase) ||
                                              string.Equals(nnCol.ColumnName, "RowVersion", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Types are settled later: CoerceToPostgresType converts
                                        // this int to the column's own type, for example a long
                                        // for a bigint column.
                                        values[nnCol.ColumnName] = 0;
                                    }
                                    else if (string.Equals(nnCol.ColumnName, "Price", StringComparison.OrdinalIgnoreCase) ||
                                              string.Equals(nnCol.ColumnName, "CostPrice", StringComparison.OrdinalIgnoreCase) ||
                                              string.Equals(nnCol.ColumnName, "Iva", StringComparison.OrdinalIgnoreCase) ||
                                              string.Equals(nnCol.ColumnName, "MargenGanancia", StringComparison.OrdinalIgnoreCase))
                                    {
                                        values[nnCol.ColumnName] = 0.00m;
                                    }
                                }
                            }
                        }

                        // A delta that contributes no columns is skipped and not counted as
                        // applied.
                        if (values.Count == 0)
                            continue;

                        // The parameter names line up with the columns by index. For example,
                        // columns [id_articulo, descripcion] give VALUES (@p0, @p1), ON CONFLICT
                        // on the quoted id_articulo, and a SET clause that assigns only
                        // descripcion from EXCLUDED.
                        var cols = values.Keys.ToList();
                        var quotedCols = cols.Select(LegacySqlTemplates.QuoteIdentifier).ToList();
                        var paramNames = cols.Select((_, i) => $"@p{i}").ToList();

                        // The key column is left out of the SET list, so an upsert never rewrites
                        // the row's key.
                        var updateCols = cols.Where(c => !string.Equals(c, mapping.LegacyPkColumn, StringComparison.OrdinalIgnoreCase));
                        var updateSetClause = string.Join(", ", updateCols.Select(c => $"{LegacySqlTemplates.QuoteIdentifier(c)} = EXCLUDED.{LegacySqlTemplates.QuoteIdentifier(c)}"));

                        var sb = new StringBuilder();
                        sb.Append($"INSERT INTO {LegacySqlTemplates.QuoteIdentifier(targetSchema!)}.{LegacySqlTemplates.QuoteIdentifier(mapping.LegacyTableName)} (");
                        sb.Append(string.Join(", ", quotedCols));
                        sb.Append(") VALUES (");
                        sb.Append(string.Join(", ", paramNames));
                        sb.Append(") ON CONFLICT (");
                        // PostgreSQL accepts this conflict target only when the key column carries
                        // a unique or primary-key constraint.
                        sb.Append(LegacySqlTemplates.QuoteIdentifier(mapping.LegacyPkColumn));
                        sb.Append(") DO UPDATE SET ");
                        sb.Append(updateSetClause);
                        sb.Append(';');

                        await using var cmd = new NpgsqlCommand(sb.ToString(), conn, tx);
                        for (var i = 0; i < cols.Count; i++)
                        {
                            var col = cols[i];
                            // When the table or the column is absent from the introspection, the
                            // metadata is null and the value goes through without conversion.
                            var colMeta = realTable?.Columns?.FirstOrDefault(c => string.Equals(c.ColumnName, col, StringComparison.OrdinalIgnoreCase));
                            var pVal = CoerceToPostgresType(values[col], colMeta);
                            // AddWithValue derives the parameter type from the CLR type of the
                            // converted value, which is why the conversion step matters.
                            cmd.Parameters.AddWithValue(paramNames[i], pVal);
                        }

                        await cmd.ExecuteNonQueryAsync(ct);
                        applied++;

                        // 4. Update local IdMap legacy_id <-> erp_id if available
                        if (delta.ErpEntityId != Guid.Empty && values.TryGetValue(mapping.LegacyPkColumn, out var pkVal) && pkVal != null && int.TryParse(pkVal.ToString(), out var legId))
                        {
                            // Runs only for a non-empty ERP id and a key value that parses as an
                            // int. A long key such as 5000000000 therefore records no pair. The
                            // entity name is the delta's ERP entity name, or the mapping's table
                            // name when that is null.
                            const string idMapSql = @"
INSERT INTO " + @"@schema@" + @"._syrilix_id_map (entity_name, legacy_id, erp_id, updated_at)
VALUES (@entity, @legacy_id, @erp_id, now())
ON CONFLICT (entity_name, legacy_id) 
DO UPDATE SET erp_id = EXCLUDED.erp_id, updated_at = now();";

                            // The id map table is always taken from the profile's default schema,
                            // even when the row went to a mapping-specific schema.
                            await using var idMapCmd = new NpgsqlCommand(idMapSql.Replace("@schema@", LegacySqlTemplates.QuoteIdentifier(schema)), conn, tx);
                            idMapCmd.Parameters.AddWithValue("entity", delta.ErpEntityName ?? mapping.LegacyTableName);
                            idMapCmd.Parameters.AddWithValue("legacy_id", legId);
                            idMapCmd.Parameters.AddWithValue("erp_id", delta.ErpEntityId);
                            await idMapCmd.ExecuteNonQueryAsync(ct);
                        }
                    }

                    await tx.CommitAsync(ct);
                    // The total grows only after a successful commit, so a page that fails is not
                    // counted.
                    totalApplied += applied;

                    // Advance pagination cursor to the maximum Legacy product code in this batch
                    hasMore = apiResp.Data.HasMore;
                    // The next cursor is the largest integer key among this page's Product deltas.
                    // For example, product codes 10, 57 and 33 plus a Client with key 900 give a
                    // cursor of 57. If the page has no such key, or its largest key does not
                    // exceed the previous cursor (0 at first), paging stops rather than asking for
                    // the same page again.
                    if (hasMore && deltas.Count > 0)
                    {
                        var maxCode = deltas
                            .Where(d => string.Equals(d.ErpEntityName, "Product", StringComparison.OrdinalIgnoreCase) && int.TryParse(d.LegacyPk, out _))
                            .Select(d => int.Parse(d.LegacyPk))
                            .DefaultIfEmpty(0)
                            .Max();

                        if (maxCode > afterProductCode.GetValueOrDefault())
                        {
                            afterProductCode = maxCode;
                        }
                        else
                        {
                            hasMore = false;
                        }
                    }
                    else
                    {
                        hasMore = false;
                    }
                }

                return response.Ok(totalApplied, totalApplied > 0 
                    ? $"Aplicados {totalApplied} cambios desde Cloud ERP hacia base Legacy." 
                    : "No hay cambios nuevos en Cloud ERP para aplicar localmente.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error pulling and applying ERP deltas into Legacy DB");
                return response.AddError($"Fallo al aplicar cambios en base Legacy: {ex.Message}");
            }
        }

        /// <summary>
        /// Resolves the value of an "id" column from a referenced Legacy catalog table,
        /// using a numeric id, an ERP id mapped in the local id map, or the catalog table itself.
        /// </summary>
        private static async Task<object?> ResolveForeignKeyAsync(NpgsqlConnection conn, NpgsqlTransaction tx, string schema, string entityName, object? rawVal, CancellationToken ct)
        {
            int? parsedId = null;
            // A numeric value is taken as the legacy id directly, with no check against the
            // catalog; for example, the string "7" returns 7.
            if (rawVal is int intVal) parsedId = intVal;
            else if (rawVal is long longVal) parsedId = (int)longVal;
            else if (rawVal is string sVal && int.TryParse(sVal, out var stringInt)) parsedId = stringInt;

            if (parsedId != null) return parsedId.Value;

            Guid? parsedGuid = null;
            // A GUID, whether typed or in string form, is looked up in the id map by entity name
            // (ignoring case) and ERP id.
            if (rawVal is Guid gVal) parsedGuid = gVal;
            else if (rawVal is string sGuid && Guid.TryParse(sGuid, out var sGuidVal)) parsedGuid = sGuidVal;

            if (parsedGuid != null)
            {
                // A failed statement aborts the whole PostgreSQL transaction until it is rolled
                // back to a savepoint. The savepoint lets a failing lookup be undone without
                // losing the page's earlier upserts.
                await tx.SaveAsync("fk_lookup", ct);
                try
                {
                    await using var checkCmd = conn.CreateCommand();
                    checkCmd.Transaction = tx;
                    checkCmd.CommandText = $@"
					SELECT legacy_id 
					FROM {LegacySqlTemplates.QuoteIdentifier(schema)}._syrilix_id_map 
					WHERE lower(entity_name) = lower(@entity) AND erp_id = @erpId 
					LIMIT 1;";
                    checkCmd.Parameters.AddWithValue("entity", entityName);
                    checkCmd.Parameters.AddWithValue("erpId", parsedGuid.Value);
                    var existingId = await checkCmd.ExecuteScalarAsync(ct);
                    if (existingId != null && existingId != DBNull.Value) return Convert.ToInt32(existingId);
                }
                catch { await tx.RollbackAsync("fk_lookup", ct); }
            }

            // Fallback: query the physical legacy catalog table directly using its "{Entity}Id" primary key
            await tx.SaveAsync("fk_lookup", ct);
            // Reusing the savepoint name is allowed in PostgreSQL; rolling back to that name
            // returns to the most recent savepoint with it. Values not resolved so far, such as
            // null, non-numeric text or an unmapped GUID, end up here.
            try
            {
                // Each arm yields the name unchanged, so the queried table is always entityName
                // itself.
                var actualTableName = entityName switch
                {
                    "Category" => "Category",
                    "Mark" => "Mark",
                    "City" => "City",
                    "State" => "State",
                    _ => entityName
                };

                // The key column is the table name plus "Id", for example table Category with
                // column CategoryId.
                var pkName = actualTableName + "Id";
                await using var directCmd = conn.CreateCommand();
                directCmd.Transaction = tx;
                directCmd.CommandText = $"SELECT {LegacySqlTemplates.QuoteIdentifier(pkName)} FROM {LegacySqlTemplates.QuoteIdentifier(schema)}.{LegacySqlTemplates.QuoteIdentifier(actualTableName)} LIMIT 1;";
                var directObj = await directCmd.ExecuteScalarAsync(ct);
                if (directObj != null && directObj != DBNull.Value) return Convert.ToInt32(directObj);
            }
            catch { await tx.RollbackAsync("fk_lookup", ct); }

            // Ultimate fallback to prevent system/database not null violations (id 1 must be seeded on Legacy database)
            return 1;
        }

        /// <summary>
        /// Casts a raw value to the appropriate .NET type for the PostgreSQL column type before UPSERT.
        /// </summary>
        private static object CoerceToPostgresType(object? val, LegacyColumnMetadataDto? colMeta)
        {
            // Repeating the unwrap does no harm, since values that are not JsonElement pass
            // through unchanged.
            val = UnwrapJsonValue(val);

            // Without metadata, the value is passed through and null becomes DBNull.
            if (colMeta == null)
            {
                return val ?? DBNull.Value;
            }

            // DataType holds information_schema's data_type, such as "integer", "numeric" or
            // "character varying". The udt-style names in the switches match only if that column
            // holds such names.
            var typeLower = (colMeta.DataType ?? string.Empty).ToLowerInvariant();
            var isNullable = colMeta.IsNullable;

            // A null goes to a nullable column as DBNull. A NOT NULL column gets its type's zero
            // value instead, for example 0.00 for "numeric", false for "boolean", and an empty
            // string for any type not listed.
            if (val == null || val == DBNull.Value)
            {
                if (isNullable)
                {
                    return DBNull.Value;
                }
                return typeLower switch
                {
                    "integer" or "smallint" or "bigint" or "int4" or "int2" or "int8" => 0,
                    "numeric" or "decimal" or "real" or "double precision" => 0.00m,
                    "boolean" or "bool" => false,
                    _ => string.Empty
                };
            }

            try
            {
                // Convert rounds rather than truncates, so decimal 12.6 sent to an "integer"
                // column becomes 13. For booleans, "1" and "true" give true, "yes" gives false,
                // and a nonzero int or long gives true. Types not listed, such as dates, pass
                // through unchanged.
                return typeLower switch
                {
                    "integer" or "int4" => Convert.ToInt32(val),
                    "int2" or "smallint" => Convert.ToInt16(val),
                    "int8" or "bigint" => Convert.ToInt64(val),
                    "numeric" or "decimal" => Convert.ToDecimal(val),
                    "real" => Convert.ToSingle(val),
                    "double precision" => Convert.ToDouble(val),
                    "boolean" or "bool" => val is bool b ? b : (val is string s ? (bool.TryParse(s, out var bParsed) ? bParsed : s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase)) : (val is int i ? i != 0 : (val is long l ? l != 0 : Convert.ToBoolean(val)))),
                    "varchar" or "text" or "char" or "character varying" or "character" => val.ToString() ?? string.Empty,
                    _ => val
                };
            }
            catch
            {
                // When a conversion throws, for instance "abc" for an integer column, the original
                // value is sent as it is and the database decides.
                return val ?? DBNull.Value;
            }
        }

        /// <summary>
        /// Unwraps System.Text.Json.JsonElement values to native .NET types.
        /// </summary>
        private static object? UnwrapJsonValue(object? val)
        {
            if (val == null) return null;
            
            if (val is System.Text.Json.JsonElement el)
            {
                // Numbers take the narrowest type that fits: 5 becomes int, 5000000000 becomes
                // long and 0.21 becomes decimal. Objects and arrays come back as their raw JSON
                // text.
                return el.ValueKind switch
                {
                    System.Text.Json.JsonValueKind.Number => el.TryGetInt32(out var i) ? i : (el.TryGetInt64(out var l) ? l : (el.TryGetDecimal(out var d) ? d : el.GetDouble())),
                    System.Text.Json.JsonValueKind.String => el.GetString(),
                    System.Text.Json.JsonValueKind.True => true,
                    System.Text.Json.JsonValueKind.False => false,
                    System.Text.Json.JsonValueKind.Null or System.Text.Json.JsonValueKind.Undefined => null,
                    _ => el.GetRawText()
                };
            }
            return val;
        }

        /// <summary>
        /// Returns the dictionary key with its stored spelling, trying aliases in list order. For
        /// example, "Price" with keys "PVP" and "Precio" finds no "precio_venta", then matches
        /// "precio" and returns "Precio". Properties without an alias list return null.
        /// </summary>
        private static string? GetLegacyAliasKey(Dictionary<string, object?> values, string erpProperty)
        {
            var aliases = erpProperty switch
            {
                "Name" => new[] { "descripcion", "nombre", "razon_social", "description" },
                "Price" => new[] { "precio_venta", "precio", "pvp" },
                "CostPrice" => new[] { "precio_costo", "costo" },
                "Iva" => new[] { "alicuota_iva", "tasa_iva" },
                "MargenGanancia" => new[] { "margen", "margen_ganancia" },
                "Barcode" => new[] { "codigo_barra", "ean" },
                "Inactive" => new[] { "inactivo" },
                "CategoryId" => new[] { "id_rubro", "id_categoria" },
                "MarkId" => new[] { "id_marca" },
                "CuitOrCuil" => new[] { "cuit", "cuil" },
                "Address" => new[] { "direccion", "domicilio" },
                "Phone" => new[] { "telefono", "tel" },
                "Email" => new[] { "email", "mail" },
                _ => Array.Empty<string>()
            };

            foreach (var alias in aliases)
            {
                var match = values.Keys.FirstOrDefault(k => string.Equals(k, alias, StringComparison.OrdinalIgnoreCase));
                if (match != null) return match;
            }
            return null;
        }

        /// <summary>
        /// Both loading and saving the profile use this path. When the app data directory lookup
        /// throws or returns blank, a fixed subfolder of the user's ApplicationData folder is used
        /// instead, and the folder is created if it is missing.
        /// </summary>
        private static string GetLocalConfigFilePath()
        {
            string appData;
            try
            {
                appData = Microsoft.Maui.Storage.FileSystem.AppDataDirectory;
            }
            catch
            {
                appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SyrilixERP");
            }

            if (string.IsNullOrWhiteSpace(appData))
            {
                appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SyrilixERP");
            }

            if (!Directory.Exists(appData))
            {
                Directory.CreateDirectory(appData);
            }
            return Path.Combine(appData, "legacy_sync_profile.json");
        }

        /// <summary>
        /// Errors are logged and not thrown, so callers carry on as if the write succeeded.
        /// </summary>
        private async Task SaveProfileToDiskAsync(LegacySyncMappingProfile profile, CancellationToken ct)
        {
            try
            {
                var localPath = GetLocalConfigFilePath();
                var json = JsonSerializer.Serialize(profile, JsonHelper.RelaxedIndentedOptions);
                await File.WriteAllTextAsync(localPath, json, ct);
                _logger.LogInformation("Legacy sync profile persisted locally to {Path}", localPath);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error saving legacy sync profile to disk.");
            }
        }

        /// <summary>
        /// Load order: cache, then disk, then API, then default. A disk profile is accepted even
        /// without a connection string, while an API profile needs one. The default profile is
        /// cached too, so after a fallback neither disk nor API is tried again until
        /// SaveMappingProfileAsync replaces the cache.
        /// </summary>
        public async Task<LegacySyncMappingProfile> GetMappingProfileAsync(CancellationToken ct = default)
        {
            lock (_cacheLock)
            {
                if (_cachedProfile != null) return _cachedProfile;
            }

            try
            {
                var localPath = GetLocalConfigFilePath();
                if (File.Exists(localPath))
                {
                    var json = await File.ReadAllTextAsync(localPath, ct);
                    // Malformed JSON throws, is logged as a warning, and lets the API attempt run.
                    var p = JsonSerializer.Deserialize<LegacySyncMappingProfile>(json);
                    if (p != null)
                    {
                        lock (_cacheLock)
                        {
                            _cachedProfile = p;
                        }
                        return p;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Could not load local legacy sync profile from disk.");
            }

            try
            {
                var apiResp = await GetAsync<LegacySyncMappingProfile>("api/v1/legacy-sync/profile", ct);
                if (apiResp.Status && apiResp.Data != null && !string.IsNullOrWhiteSpace(apiResp.Data.ConnectionString))
                {
                    lock (_cacheLock)
                    {
                        _cachedProfile = apiResp.Data;
                    }
                    // The disk write is started without being awaited and without cancellation;
                    // the profile returns at once and write errors are only logged.
                    _ = SaveProfileToDiskAsync(apiResp.Data, CancellationToken.None);
                    return apiResp.Data;
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Could not fetch LegacySyncMappingProfile from API, using default.");
            }

            var defaultProfile = CreateDefaultProfile();
            lock (_cacheLock)
            {
                _cachedProfile = defaultProfile;
            }
            return defaultProfile;
        }

        /// <summary>
        /// The cache and disk are updated before the API call, so local state changes even if the
        /// cloud rejects the profile. An exception from the call leaves cloudRes null and still
        /// reports success; only a response whose status is false becomes an error.
        /// </summary>
        public async Task<ServiceResponse<bool>> SaveMappingProfileAsync(LegacySyncMappingProfile profile, CancellationToken ct = default)
        {
            profile.LastUpdatedAt = DateTime.UtcNow;
            lock (_cacheLock)
            {
                _cachedProfile = profile;
            }

            await SaveProfileToDiskAsync(profile, ct);

            ServiceResponse<bool>? cloudRes = null;
            try
            {
                cloudRes = await PostAsync<bool>("api/v1/legacy-sync/profile", profile, ct);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Could not sync mapping profile to Cloud API.");
            }

            // Propagate unauthorized or backend cloud exceptions to the UI layer
            if (cloudRes != null && !cloudRes.Status)
            {
                return new ServiceResponse<bool>().AddError(cloudRes.Message ?? "Error al persistir el perfil en la base de datos.");
            }

            return new ServiceResponse<bool>().Ok(true, "Perfil guardado y persistido correctamente.");
        }

        /// <summary>
        /// Builds two active mappings, legacy articulos to Product and clientes to Client, each
        /// keyed by an integer id column correlated with the ERP Code. The connection string points
        /// at a server on the local machine.
        /// </summary>
        private static LegacySyncMappingProfile CreateDefaultProfile()
        {
            return new LegacySyncMappingProfile
            {
                ProfileName = "Default Local Legacy Profile",
                DefaultSchema = "admin",
                ConnectionString = "Server=127.0.0.1;Port=5432;Database=legacy_erp;User Id=postgres;Password=postgres;",
                Enabled = true,
                AutoSync = true,
                PollIntervalSeconds = 30,
                TableMappings = new List<TableMappingConfig>
                {
                    new TableMappingConfig
                    {
                        // On pull, the id_articulo rule has IsPrimaryKey, so an ERP Code of "1001"
                        // is stored as int 1001. Both cost columns read the same CostPrice value,
                        // and alicuota_iva and margen are scaled when they arrive as fractions.
                        LegacySchema = "admin",
                        LegacyTableName = "articulos",
                        ErpEntityName = "Product",
                        LegacyPkColumn = "id_articulo",
                        IsActive = true,
                        ColumnRules = new List<ColumnMappingRule>
                        {
                            new ColumnMappingRule { LegacyColumnName = "id_articulo", ErpPropertyName = "Code", SyncTransformType = SyncTransformType.PrimaryKeyCorrelation, IsPrimaryKey = true },
                            new ColumnMappingRule { LegacyColumnName = "descripcion", ErpPropertyName = "Name", SyncTransformType = SyncTransformType.Direct },
                            new ColumnMappingRule { LegacyColumnName = "precio_venta", ErpPropertyName = "Price", SyncTransformType = SyncTransformType.Direct },
                            new ColumnMappingRule { LegacyColumnName = "precio_costo", ErpPropertyName = "CostPrice", SyncTransformType = SyncTransformType.Direct, ProtectNonZeroErpValues = true },
                            new ColumnMappingRule { LegacyColumnName = "costo_neto", ErpPropertyName = "CostPrice", SyncTransformType = SyncTransformType.ComputedCostWithoutIva, ProtectNonZeroErpValues = true },
                            new ColumnMappingRule { LegacyColumnName = "alicuota_iva", ErpPropertyName = "Iva", SyncTransformType = SyncTransformType.PercentageScale, DefaultValue = "21" },
                            new ColumnMappingRule { LegacyColumnName = "margen", ErpPropertyName = "MargenGanancia", SyncTransformType = SyncTransformType.PercentageScale, ProtectNonZeroErpValues = true },
                            new ColumnMappingRule { LegacyColumnName = "codigo_barra", ErpPropertyName = "Barcode", SyncTransformType = SyncTransformType.Direct },
                            new ColumnMappingRule { LegacyColumnName = "inactivo", ErpPropertyName = "Inactive", SyncTransformType = SyncTransformType.Direct }
                        }
                    },
                    new TableMappingConfig
                    {
                        LegacySchema = "admin",
                        LegacyTableName = "clientes",
                        ErpEntityName = "Client",
                        LegacyPkColumn = "id_cliente",
                        IsActive = true,
                        ColumnRules = new List<ColumnMappingRule>
                        {
                            new ColumnMappingRule { LegacyColumnName = "id_cliente", ErpPropertyName = "Code", SyncTransformType = SyncTransformType.PrimaryKeyCorrelation, IsPrimaryKey = true },
                            new ColumnMappingRule { LegacyColumnName = "razon_social", ErpPropertyName = "Name", SyncTransformType = SyncTransformType.Direct },
                            new ColumnMappingRule { LegacyColumnName = "cuit", ErpPropertyName = "CuitOrCuil", SyncTransformType = SyncTransformType.Direct },
                            new ColumnMappingRule { LegacyColumnName = "direccion", ErpPropertyName = "Address", SyncTransformType = SyncTransformType.Direct },
                            new ColumnMappingRule { LegacyColumnName = "telefono", ErpPropertyName = "Phone", SyncTransformType = SyncTransformType.Direct },
                            new ColumnMappingRule { LegacyColumnName = "email", ErpPropertyName = "Email", SyncTransformType = SyncTransformType.Direct },
                            new ColumnMappingRule { LegacyColumnName = "inactivo", ErpPropertyName = "Inactive", SyncTransformType = SyncTransformType.Direct }
                        }
                    }
                }
            };
        }
    }
}
