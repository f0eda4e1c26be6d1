/*
 * Builds the PostgreSQL text for a change-capture setup on a legacy database, and checks
 * identifiers and literals before they are put into that text. The install script creates three
 * things in one schema: an id map, an outbox table and a trigger function; it then adds one row
 * trigger per mapped table. Each trigger sends its table's primary key column name to the shared
 * function. For each insert, update or delete, the function writes an outbox row and sends a
 * notification. A session setting of 'ERP' stops this capture, so changes made by the ERP are not
 * picked up again. The all-tables introspection query skips system schemas, views and the
 * _syrilix_ helper tables, and it flags primary key columns through a left join.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Syrilix.ERP.Client.Services.LegacySync;

public static class LegacySqlTemplates
{
    /// <summary>
    /// Name of the custom session setting that the trigger function reads with current_setting. The
    /// SQL literals below repeat this name, so any rename must change all of them together.
    /// </summary>
    public const string SyncOriginSettingName = "syrilix.sync_origin";
    /// <summary>
    /// When the setting holds this value, the trigger function returns without writing to the
    /// outbox or notifying.
    /// </summary>
    public const string SyncOriginErpValue = "ERP";
    /// <summary>
    /// The pg_notify channel that the trigger function uses. The LISTEN and UNLISTEN strings repeat
    /// it as a literal.
    /// </summary>
    public const string SyncNotifyChannel = "syrilix_legacy_sync";

    // Database-level configuration and session commands
    public const string SetLocalSyncOriginSql = "SET LOCAL syrilix.sync_origin = 'ERP';";
    /// <summary>
    /// Clears the session value. SET LOCAL already lapses when its transaction ends, so this
    /// matters only when the setting was made without LOCAL.
    /// </summary>
    public const string ResetSyncOriginSql = "RESET syrilix.sync_origin;";
    /// <summary>
    /// A connection that runs this receives JSON payloads of the form {table, op, pk} for each
    /// change that is captured.
    /// </summary>
    public const string ListenNotificationSql = "LISTEN syrilix_legacy_sync;";
    public const string UnlistenNotificationSql = "UNLISTEN syrilix_legacy_sync;";

    /// <summary>
    /// Gets the SQL query to introspect all columns, types, and constraints of all base tables in public schema.
    /// </summary>
    public const string IntrospectAllTablesAndColumnsSql = @"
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
ORDER BY t.table_schema, t.table_name, c.ordinal_position;";

    /// <summary>
    /// Gets the SQL query to introspect columns and constraints for a specific table.
    /// </summary>
    public static string BuildIntrospectColumnsSql(string schema, string tableName)
    {
        // Uses the same columns as the all-tables query, but filters on one schema and table,
        // which are passed as escaped string literals through QuoteLiteral. It does not exclude
        // system schemas or helper tables.
        return $@"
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
WHERE t.table_schema = {QuoteLiteral(schema)}
  AND t.table_name = {QuoteLiteral(tableName)}
ORDER BY c.ordinal_position;";
    }

    /// <summary>
    /// Gives the schema qualifier for the helper objects. "public" stays unquoted and is written in
    /// lower case. Any other schema is double-quoted, so "admin" becomes "admin" with double
    /// quotes, and "PUBLIC" becomes public.
    /// </summary>
    private static string FormatSchemaPrefix(string schema)
    {
        return string.Equals(schema, "public", StringComparison.OrdinalIgnoreCase)
            ? "public"
            : QuoteIdentifier(schema);
    }

    /// <summary>
    /// Gets the SQL query to create the id map table to bridge legacy and modern keys.
    /// </summary>
    public static string BuildCreateIdMapTableSql(string schema = "admin")
    {
        // The primary key (entity_name, legacy_id) and the UNIQUE constraint on (entity_name,
        // erp_id) give a one-to-one mapping per entity in both directions. Because of IF NOT
        // EXISTS, the script can be run again without error.
        return $@"
CREATE TABLE IF NOT EXISTS {FormatSchemaPrefix(schema)}._syrilix_id_map (
    entity_name varchar(64) NOT NULL,
    legacy_id int NOT NULL,
    erp_id uuid NOT NULL,
    updated_at timestamptz NOT NULL DEFAULT now(),
    PRIMARY KEY (entity_name, legacy_id),
    UNIQUE (entity_name, erp_id)
);
CREATE INDEX IF NOT EXISTS idx_syrilix_id_map_erp ON {FormatSchemaPrefix(schema)}._syrilix_id_map (entity_name, erp_id);";
    }

    /// <summary>
    /// Gets the SQL query to create the central outbox table to queue database changes.
    /// </summary>
    public static string BuildCreateSyncOutboxTableSql(string schema = "admin")
    {
        // The bigserial id gives a growing order of events. The partial index covers only rows
        // whose processed_at is NULL, so looking up pending rows stays cheap as processed rows
        // build up.
        return $@"
CREATE TABLE IF NOT EXISTS {FormatSchemaPrefix(schema)}._syrilix_sync_outbox (
    id bigserial PRIMARY KEY,
    table_name varchar(128) NOT NULL,
    operation varchar(16) NOT NULL,
    legacy_pk int NOT NULL,
    payload jsonb,
    old_payload jsonb,
    created_at timestamptz NOT NULL DEFAULT now(),
    processed_at timestamptz NULL,
    error_message text NULL
);
CREATE INDEX IF NOT EXISTS idx_syrilix_outbox_unprocessed ON {FormatSchemaPrefix(schema)}._syrilix_sync_outbox (id) WHERE processed_at IS NULL;";
    }

    /// <summary>
    /// Gets the SQL query to create the capture trigger function.
    /// </summary>
    public static string BuildCreateCaptureTriggerFunctionSql(string schema = "admin")
    {
        // The function must sit in the same schema as the outbox it writes to, because both names
        // are built from one schema value. TG_ARGV[0] holds the primary key column name, and its
        // value is read from the row's JSON and cast to int. A value that cannot be cast raises an
        // error, which aborts the statement that fired the trigger. The inner EXCEPTION block
        // turns any error while reading the setting into NULL, so capture goes ahead. The triggers
        // run AFTER the change, so the value the function returns does not change the row.
        return $@"
CREATE OR REPLACE FUNCTION {FormatSchemaPrefix(schema)}._syrilix_fn_capture_sync()
RETURNS trigger AS $$
DECLARE
    v_origin text;
    v_pk_val int;
    v_new_data jsonb;
    v_old_data jsonb;
BEGIN
    BEGIN
        v_origin := current_setting('syrilix.sync_origin', true);
    EXCEPTION WHEN OTHERS THEN
        v_origin := NULL;
    END;

    IF v_origin = 'ERP' THEN
        IF TG_OP = 'DELETE' THEN
            RETURN OLD;
        ELSE
            RETURN NEW;
        END IF;
    END IF;

    IF TG_OP = 'DELETE' THEN
        v_old_data := to_jsonb(OLD);
        v_pk_val := (v_old_data ->> TG_ARGV[0])::int;
        INSERT INTO {FormatSchemaPrefix(schema)}._syrilix_sync_outbox (table_name, operation, legacy_pk, payload, old_payload)
        VALUES (TG_TABLE_NAME, TG_OP, v_pk_val, NULL, v_old_data);
        PERFORM pg_notify('syrilix_legacy_sync', json_build_object('table', TG_TABLE_NAME, 'op', TG_OP, 'pk', v_pk_val)::text);
        RETURN OLD;
    ELSIF TG_OP = 'UPDATE' THEN
        v_new_data := to_jsonb(NEW);
        v_old_data := to_jsonb(OLD);
        v_pk_val := (v_new_data ->> TG_ARGV[0])::int;
        INSERT INTO {FormatSchemaPrefix(schema)}._syrilix_sync_outbox (table_name, operation, legacy_pk, payload, old_payload)
        VALUES (TG_TABLE_NAME, TG_OP, v_pk_val, v_new_data, v_old_data);
        PERFORM pg_notify('syrilix_legacy_sync', json_build_object('table', TG_TABLE_NAME, 'op', TG_OP, 'pk', v_pk_val)::text);
        RETURN NEW;
    ELSIF TG_OP = 'INSERT' THEN
        v_new_data := to_jsonb(NEW);
        v_old_data := to_jsonb(OLD);
        v_pk_val := (v_new_data ->> TG_ARGV[0])::int;
        INSERT INTO {FormatSchemaPrefix(schema)}._syrilix_sync_outbox (table_name, operation, legacy_pk, payload, old_payload)
        VALUES (TG_TABLE_NAME, TG_OP, v_pk_val, v_new_data, NULL);
        PERFORM pg_notify('syrilix_legacy_sync', json_build_object('table', TG_TABLE_NAME, 'op', TG_OP, 'pk', v_pk_val)::text);
        RETURN NEW;
    END IF;

    RETURN NULL;
END;
$$ LANGUAGE plpgsql;";
    }

    /// <summary>
    /// These build the "public" schema variants again on each access. The Build methods themselves
    /// default to "admin".
    /// </summary>
    public static string CreateIdMapTableSql => BuildCreateIdMapTableSql("public");
    public static string CreateSyncOutboxTableSql => BuildCreateSyncOutboxTableSql("public");
    public static string CreateCaptureTriggerFunctionSql => BuildCreateCaptureTriggerFunctionSql("public");

    /// <summary>
    /// Gets the SQL query to create a DML trigger on a specific table.
    /// </summary>
    public static string BuildCreateTriggerForTableSql(string schema, string tableName, string pkColumnName, string? functionSchema = null)
    {
        // When no function schema is given, the function is looked up in the same schema as the
        // table.
        var sFunctionSchema = string.IsNullOrWhiteSpace(functionSchema) ? schema : functionSchema;
        // The drop method uses the same naming pattern, so the two must change together or drops
        // will miss the triggers. For example, table "orders" gets the trigger
        // _syrilix_trg_orders.
        var triggerName = $"_syrilix_trg_{tableName}";
        var qTableName = $"{QuoteIdentifier(schema)}.{QuoteIdentifier(tableName)}";
        var qTriggerName = QuoteIdentifier(triggerName);
        // The key column name is passed as a string literal argument, which becomes TG_ARGV[0],
        // and not as an identifier. For example, id becomes 'id'.
        var qPkColumnName = QuoteLiteral(pkColumnName);

        // Leaves "public" unquoted, as FormatSchemaPrefix does, so the name matches the function
        // it created.
        var sFunctionCall = string.Equals(sFunctionSchema, "public", StringComparison.OrdinalIgnoreCase)
            ? $"public._syrilix_fn_capture_sync({qPkColumnName})"
            : $"{QuoteIdentifier(sFunctionSchema)}._syrilix_fn_capture_sync({qPkColumnName})";

        // The drop before the create makes re-running replace an existing trigger and not fail.
        // The trigger fires once per affected row, after the change.
        return $@"
DROP TRIGGER IF EXISTS {qTriggerName} ON {qTableName};
CREATE TRIGGER {qTriggerName}
AFTER INSERT OR UPDATE OR DELETE ON {qTableName}
FOR EACH ROW EXECUTE FUNCTION {sFunctionCall};";
    }

    public static string BuildDropTriggerForTableSql(string schema, string tableName)
    {
        var triggerName = $"_syrilix_trg_{tableName}";
        var qTableName = $"{QuoteIdentifier(schema)}.{QuoteIdentifier(tableName)}";
        var qTriggerName = QuoteIdentifier(triggerName);
        // IF EXISTS makes the drop a no-op when no trigger is present.
        return $"DROP TRIGGER IF EXISTS {qTriggerName} ON {qTableName};";
    }

    /// <summary>
    /// Generates the complete SQL script with all infrastructure and triggers for the given tables.
    /// </summary>
    public static string GenerateCompleteInstallScriptSql(IEnumerable<(string TableName, string PkColumnName)> mappedTables, string schema = "admin")
    {
        // The order matters: the tables and the function are created before any CREATE TRIGGER
        // that runs the function. If mappedTables is empty, the script holds only the
        // infrastructure.
        var sb = new StringBuilder();
        sb.AppendLine(BuildCreateIdMapTableSql(schema));
        sb.AppendLine();
        sb.AppendLine(BuildCreateSyncOutboxTableSql(schema));
        sb.AppendLine();
        sb.AppendLine(BuildCreateCaptureTriggerFunctionSql(schema));
        sb.AppendLine();

        foreach (var mapping in mappedTables)
        {
            var tableName = mapping.TableName;
            var pkColumnName = mapping.PkColumnName;
            // The install schema is passed as both the table schema and the function schema, so
            // each mapped table is expected to live in that same schema.
            sb.AppendLine(BuildCreateTriggerForTableSql(schema, tableName, pkColumnName, schema));
            sb.AppendLine();
        }

        return sb.ToString();
    }

    /// <summary>
    /// Safely quotes a PostgreSQL identifier (like table/column names) to prevent SQL injection and handle special characters.
    /// </summary>
    public static string QuoteIdentifier(string identifier)
    {
        // Null, empty and whitespace-only names are rejected, because "" is not a valid PostgreSQL
        // identifier.
        if (string.IsNullOrWhiteSpace(identifier))
        {
            throw new ArgumentException("Identifier cannot be null or empty.", nameof(identifier));
        }
        // Escape embedded double quotes and enclose in double quotes.
        return $"\"{identifier.Replace("\"", "\"\"")}\"";
    }

    /// <summary>
    /// Safely encodes a string to prevent SQL injection when embedded into literal strings.
    /// </summary>
    public static string QuoteLiteral(string? value)
    {
        // Null becomes the unquoted keyword NULL, so in a WHERE equality it matches no rows.
        if (value == null)
        {
            return "NULL";
        }
        // Doubles each single quote. For example, O'Brien becomes 'O''Brien'.
        return $"'{value.Replace("'", "''")}'";
    }
}
