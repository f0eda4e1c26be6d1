/*
 * Deploys numbered PostgreSQL SQL scripts for one module and records each run in the
 * public."DbDeployScript" history table. ExecuteModuleDeployAsync first decides whether this is a
 * first deployment (table missing or empty), prepares the "log" schema and the history table, then
 * runs every *.sql file in name order whose name is not already recorded as successful.
 * AlwaysRun.sql is run on every deployment: first on an initial migration, otherwise last. Each
 * script is split into statements by SplitScript, run under a session advisory lock so concurrent
 * instances do not run the same script twice, and its outcome (hash, time, error) is inserted into
 * the history table.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Shared.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Syrilix.Shared.DbDeploy
{
    /// <summary>
    /// Keeps no state of its own: each method opens fresh connections from the supplied factory,
    /// and concurrent hosts coordinate through PostgreSQL advisory locks and the history table.
    /// </summary>
    public static class PostgresDbDeployEngine
    {
        /// <summary>
        /// Matched case-insensitively against file names; this file is never filtered by history,
        /// so it runs on every deployment.
        /// </summary>
        public const string AlwaysRunFileName = "AlwaysRun.sql";

        /// <summary>
        /// Resuelve la cadena de conexión con privilegios de DDL (ALTER SCHEMA / ALTER TABLE OWNER):
        /// prioriza <c>ConnectionStrings:OwnerConnection</c> y cae a <c>DefaultConnection</c> si aquella
        /// falta o contiene el marcador <c>OVERRIDE_VIA_ENV_VAR</c> (placeholder que, sin reemplazo por
        /// variable de entorno, debe tratarse como "configuración incompleta"). Devuelve cadena vacía
        /// cuando no hay ninguna válida, para los llamadores que prefieren pasar un string al runtime.
        /// </summary>
        public static string ResolveOwnerConnectionString(IConfiguration configuration)
        {
            string owner = configuration.GetConnectionString("OwnerConnection");
            if (!string.IsNullOrWhiteSpace(owner) &&
                !owner.Equals("OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase))
                return owner;

            string fallback = configuration.GetConnectionString("DefaultConnection");
            if (!string.IsNullOrWhiteSpace(fallback) &&
                !fallback.Equals("OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase))
                return fallback;

            // Both keys missing, blank or still holding the marker end here, so callers must treat
            // an empty result as "not configured".
            return string.Empty;
        }

        /// <summary>
        /// Cada proyecto Host conoce su propio prefijo de carpeta DAL (p.ej. "Local.DataAccess.DbDeployment-GalriTo").
        /// Este helper busca el primer directorio que coincida con el patrón "Scripts-{moduleSuffix}".
        /// </summary>
        public static string FindScriptsFolder(IConfiguration configuration, string dalProjectFolderName, string moduleSuffix)
        {
            // An explicit setting wins only when the directory actually exists; otherwise
            // discovery falls through to the directory walk.
            string configured = configuration["Settings:ScriptsFolder"];
            if (!string.IsNullOrEmpty(configured) && Directory.Exists(configured))
                return configured;

            var currentDir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks at most 10 levels upward from the application base directory, e.g.
            // bin/Debug/net8.0 up to the solution root, stopping early if the filesystem root is
            // reached.
            for (int i = 0; i < 10 && currentDir != null; i++, currentDir = currentDir.Parent)
            {
                string dalPath = Path.Combine(currentDir.FullName, dalProjectFolderName);
                if (Directory.Exists(dalPath))
                {
                    // Preference order inside the DAL folder: the exact module folder, then
                    // Scripts-Syrilix, then any Scripts-* folder, then a plain Scripts folder;
                    // with several Scripts-* matches, whichever GetDirectories returns first is
                    // used.
                    var moduleFolder = Directory.GetDirectories(dalPath, $"Scripts-{moduleSuffix}").FirstOrDefault()
                                    ?? Directory.GetDirectories(dalPath, "Scripts-Syrilix").FirstOrDefault()
                                    ?? Directory.GetDirectories(dalPath, "Scripts-*").FirstOrDefault()
                                    ?? Directory.GetDirectories(dalPath, "Scripts").FirstOrDefault();
                    if (moduleFolder != null)
                        return moduleFolder;
                }

                // The same four-step preference is also tried directly in the current level, so a
                // Scripts folder beside the binaries is found even without the DAL project folder.
                var foundInBase = Directory.GetDirectories(currentDir.FullName, $"Scripts-{moduleSuffix}").FirstOrDefault()
                               ?? Directory.GetDirectories(currentDir.FullName, "Scripts-Syrilix").FirstOrDefault()
                               ?? Directory.GetDirectories(currentDir.FullName, "Scripts-*").FirstOrDefault()
                               ?? Directory.GetDirectories(currentDir.FullName, "Scripts").FirstOrDefault();
                if (foundInBase != null)
                    return foundInBase;
            }

            // Returned even when this path does not exist; ExecuteModuleDeployAsync then logs a
            // warning and returns without running files.
            return Path.Combine(AppContext.BaseDirectory, "Scripts");
        }

        /// <summary>
        /// Returns 64 uppercase hex characters, which fits the VARCHAR(64) ScriptHash column; any
        /// change to the file text, including whitespace, gives a new hash.
        /// </summary>
        public static string ComputeHash(string input)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        }

        /// <summary>
        /// Splits on semicolons outside quotes, comments and dollar-quoted bodies, so a function
        /// body such as $$ BEGIN x; y; END $$ stays in one statement. Comment text is dropped
        /// rather than copied, and empty pieces (e.g. ";;") are skipped.
        /// </summary>
        public static List<string> SplitScript(string script)
        {
            var commands = new List<string>();
            var currentCommand = new StringBuilder();
            bool inString = false, inDoubleQuote = false, inLineComment = false, inBlockComment = false;
            bool inDollarQuote = false;
            // Holds the exact opening delimiter, such as "$$" or "$body$"; only the same text
            // closes the quoted body.
            string dollarTag = "";

            for (int i = 0; i < script.Length; i++)
            {
                char c = script[i];
                char next = (i + 1 < script.Length) ? script[i + 1] : '\0';

                // Inside a dollar-quoted body everything is copied verbatim, including semicolons,
                // quotes and "--", until the matching tag appears.
                if (inDollarQuote)
                {
                    if (c == '$')
                    {
                        int j = i + 1;
                        while (j < script.Length && script[j] != '$') j++;
                        // On each '$' the text up to the next '$' is compared with the opening
                        // tag; for tag "$fn$", the sequence "$x$" inside the body does not end it.
                        if (j < script.Length && script.Substring(i, j - i + 1) == dollarTag)
                        {
                            inDollarQuote = false;
                            currentCommand.Append(script.Substring(i, j - i + 1));
                            i = j;
                            continue;
                        }
                    }
                    currentCommand.Append(c);
                    continue;
                }

                // A '$' opens a dollar quote only if it is followed by letters, digits or
                // underscores and then another '$'; "$1" is not a tag, because the scan stops at a
                // character that is not '$'.
                if (!inString && !inLineComment && !inBlockComment && c == '$')
                {
                    int j = i + 1;
                    while (j < script.Length && script[j] != '$' && (char.IsLetterOrDigit(script[j]) || script[j] == '_'))
                        j++;
                    if (j < script.Length && script[j] == '$')
                    {
                        dollarTag = script.Substring(i, j - i + 1);
                        inDollarQuote = true;
                        currentCommand.Append(dollarTag);
                        i = j;
                        continue;
                    }
                }

                // Block and line comment markers are consumed with their second character (i++),
                // and nothing of the comment is appended to the current statement.
                if (!inString && !inLineComment && c == '/' && next == '*') { inBlockComment = true; i++; continue; }
                if (inBlockComment) { if (c == '*' && next == '/') { inBlockComment = false; i++; } continue; }
                if (!inString && c == '-' && next == '-') { inLineComment = true; i++; continue; }
                // The newline that ends a line comment is also skipped; the statement text simply
                // continues on the next line.
                if (inLineComment) { if (c == '\n' || c == '\r') inLineComment = false; continue; }

                // A doubled quote inside a string ('it''s') toggles twice and leaves inString
                // unchanged, so the string continues correctly.
                if (c == '\'' && !inDoubleQuote) inString = !inString;
                if (c == '"' && !inString) inDoubleQuote = !inDoubleQuote;

                if (!inString && !inDoubleQuote && c == ';')
                {
                    string cmd = currentCommand.ToString().Trim();
                    if (!string.IsNullOrEmpty(cmd)) commands.Add(cmd);
                    currentCommand.Clear();
                    continue;
                }

                currentCommand.Append(c);
            }
            // Text after the last semicolon still becomes a statement, so a script without a
            // trailing ';' is not lost.
            string lastCmd = currentCommand.ToString().Trim();
            if (!string.IsNullOrEmpty(lastCmd)) commands.Add(lastCmd);

            return commands;
        }

        /// <param name="onInitialMigrationBeforeScriptsAsync">Opcional: tras crear esquemas y antes de crear <c>DbDeployScript</c> y de correr SQL (p. ej. re-sellar ownership).</param>
        public static async Task ExecuteModuleDeployAsync(
            string moduleName,
            string scriptsFolder,
            Func<DbConnection> connectionFactory,
            ILogger logger,
            bool rethrowOnCriticalError = true,
            Func<CancellationToken, Task>? onInitialMigrationBeforeScriptsAsync = null,
            CancellationToken ct = default)
        {
            // Any failure in the steps below, including a failing script, ends up in the single
            // catch at the bottom, so one failed script stops the remaining files and
            // AlwaysRun.sql for this pass.
            try
            {
                // 0. Logging Inicial detallado
                logger.LogInformation("Iniciando DbDeploy [{Module}] en carpeta '{Folder}'...", moduleName, scriptsFolder);

                // 1. Verificar si necesitamos crear la tabla y esquemas (Primera ejecución)
                bool needsInitialMigration = await CheckIfNeedsInitialMigrationAsync(connectionFactory, ct);
                // Prevents AlwaysRun.sql from running twice in the same pass when it was already
                // used to build the initial infrastructure.
                bool alwaysRunExecutedEarly = false;
                if (needsInitialMigration)
                {
                    // Order on a first deployment: schema, then the optional callback, then the
                    // history table, then AlwaysRun.sql; the callback therefore sees the schemas
                    // but not yet the history table.
                    await EnsureSchemasExistAsync(connectionFactory, ct);
                    if (onInitialMigrationBeforeScriptsAsync != null)
                        await onInitialMigrationBeforeScriptsAsync(ct);
                    await EnsureTableExistsAsync(connectionFactory, ct);

                    // En migración inicial, forzamos ejecutar AlwaysRun.sql PRIMERO para construir la infraestructura/esquemas dinámicos necesarios (ej. geo)
                    if (Directory.Exists(scriptsFolder))
                    {
                        var alwaysFile = Directory.GetFiles(scriptsFolder, "*.sql")
                            .FirstOrDefault(f => Path.GetFileName(f).Equals(AlwaysRunFileName, StringComparison.OrdinalIgnoreCase));
                        if (alwaysFile != null)
                        {
                            await ExecuteSingleScriptAsync(moduleName, scriptsFolder, alwaysFile, alwaysRun: true, connectionFactory, logger, ct);
                            alwaysRunExecutedEarly = true;
                        }
                    }
                }
                else
                {
                    // Even on later runs the table step is repeated so an existing table gets the
                    // Module column, indexes and row-level-security setting brought up to date.
                    await EnsureTableExistsAsync(connectionFactory, ct);
                }

                // 2. Cargar qué scripts ya se han ejecutado DE ESTE MÓDULO (Despachador central)
                var executed = await LoadExecutedScriptNamesAsync(moduleName, connectionFactory, ct);

                // Checked only after the history is loaded, so a missing folder still leaves
                // schema and table in place but runs no scripts.
                if (!Directory.Exists(scriptsFolder))
                {
                    logger.LogWarning("Carpeta de scripts '{Folder}' no encontrada para módulo {Module}.", scriptsFolder, moduleName);
                    return;
                }

                // OrderBy uses the default string comparer, so "001_init.sql" runs before
                // "002_data.sql", but "10.sql" would sort before "9.sql"; zero-padded prefixes
                // keep the intended order.
                var allFiles = Directory.GetFiles(scriptsFolder, "*.sql").OrderBy(f => f).ToList();
                var alwaysRunFile = allFiles.FirstOrDefault(f => Path.GetFileName(f).Equals(AlwaysRunFileName, StringComparison.OrdinalIgnoreCase));
                var pendingFiles = allFiles.Where(f => !Path.GetFileName(f).Equals(AlwaysRunFileName, StringComparison.OrdinalIgnoreCase)).ToList();

                // Only the last path segment is used, e.g. ".../Scripts-Geo" gives "Scripts-Geo",
                // to build the folder-prefixed name that history rows may also carry.
                var folderName = new DirectoryInfo(scriptsFolder).Name;
                int executedCount = 0;

                foreach (var path in pendingFiles)
                {
                    var fileName = Path.GetFileName(path);
                    // New rows are always written as "{module}/{file}", while the check below also
                    // accepts the folder-prefixed form and the bare file name.
                    var prefixedModuleName = $"{moduleName}/{fileName}"; // El nombre único para la DB
                    var legacyPrefixedName = $"{folderName}/{fileName}"; // El nombre legacy con prefijo de carpeta

                    // Ejecutamos si el historial NO contiene el registro específico NI el registro legacy completo NI el nombre base antiguo
                    if (!executed.Contains(prefixedModuleName) && !executed.Contains(legacyPrefixedName) && !executed.Contains(fileName))
                    {
                        logger.LogInformation("Ejecutando script DbDeploy [{Module}]: {Script}", moduleName, fileName);

                        // IMPORTANTE: Ejecutamos la lectura del archivo para ejecutarlo
                        await ExecuteSingleScriptAsync(moduleName, scriptsFolder, path, alwaysRun: false, connectionFactory, logger, ct);
                        executedCount++;
                    }
                }

                // 5. Luego AlwaysRun.sql al final de cada ejecución (sólo si no se ejecutó ya temprano en migración inicial)
                if (alwaysRunFile != null && !alwaysRunExecutedEarly)
                {
                    await ExecuteSingleScriptAsync(moduleName, scriptsFolder, alwaysRunFile, alwaysRun: true, connectionFactory, logger, ct);
                }

                logger.LogInformation("DbDeploy [{Module}] completado ({Count} nuevos scripts ejecutados).", moduleName, executedCount);
            }
            catch (Exception ex)
            {
                // Transient connectivity errors are rethrown without logging here, presumably
                // leaving retries to the caller; other errors are logged and rethrown only when
                // rethrowOnCriticalError is true, otherwise deployment silently ends.
                if (rethrowOnCriticalError && DbDeployStartupRunner.IsTransientConnectivityError(ex))
                    throw;
                logger.LogError(ex, "Error durante la ejecución de DbDeploy para el módulo {Module}", moduleName);
                if (rethrowOnCriticalError) throw;
            }
        }

        /// <summary>
        /// Returns true when the history table is missing or has no rows at all (of any module),
        /// false when it has rows or a non-transient error occurs.
        /// </summary>
        private static async Task<bool> CheckIfNeedsInitialMigrationAsync(Func<DbConnection> connectionFactory, CancellationToken ct)
        {
            try
            {
                await using var conn = connectionFactory();
                await conn.OpenAsync(ct);

                await using var cmd = conn.CreateCommand();
                // Usamos un query que no falle incluso si el esquema no existe
                cmd.CommandText = "SELECT to_regclass('public.\"DbDeployScript\"') IS NOT NULL;";
                var exists = Convert.ToBoolean(await cmd.ExecuteScalarAsync(ct) ?? false);

                if (!exists) return true;

                cmd.CommandText = "SELECT COUNT(*) FROM public.\"DbDeployScript\"";
                var count = await cmd.ExecuteScalarAsync(ct);
                return Convert.ToInt32(count ?? 0) == 0;
            }
            catch (Exception ex) when (DbDeployStartupRunner.IsTransientConnectivityError(ex))
            {
                throw;
            }
            catch
            {
                // Ante cualquier otro error no se fuerza la migración inicial
                return false;
            }
        }

        /// <summary>
        /// The transaction-scoped advisory lock serializes concurrent instances and is released
        /// automatically at commit; EnsureTableExistsAsync uses the same key so schema and table
        /// creation never overlap.
        /// </summary>
        private static async Task EnsureSchemasExistAsync(Func<DbConnection> connectionFactory, CancellationToken ct)
        {
            await using var conn = connectionFactory();
            await conn.OpenAsync(ct);
            await using var tx = await conn.BeginTransactionAsync(ct);
            await using var cmd = conn.CreateCommand();
            cmd.Transaction = tx;
            cmd.CommandTimeout = 300;

            cmd.CommandText = @"
			SELECT pg_advisory_xact_lock(74839201);
			DO $$
			BEGIN
				IF NOT EXISTS (SELECT 1 FROM pg_namespace WHERE nspname = 'log') THEN
					CREATE SCHEMA IF NOT EXISTS ""log"";
				END IF;
			END $$;";
            await cmd.ExecuteNonQueryAsync(ct);
            await tx.CommitAsync(ct);
        }

        /// <summary>
        /// Creates the history table if missing; if it exists, changes it only when the current
        /// user has USAGE on the owning role, so a less privileged login leaves the table untouched
        /// instead of failing.
        /// </summary>
        private static async Task EnsureTableExistsAsync(Func<DbConnection> connectionFactory, CancellationToken ct)
        {
            await using var conn = connectionFactory();
            await conn.OpenAsync(ct);
            await using var tx = await conn.BeginTransactionAsync(ct);
            await using var cmd = conn.CreateCommand();
            cmd.Transaction = tx;
            cmd.CommandTimeout = 300;

            // The pg_indexes checks use lowercase names because PostgreSQL folds the unquoted
            // index names given in CREATE INDEX to lowercase.
            cmd.CommandText = @"
			SELECT pg_advisory_xact_lock(74839201);
			DO $$
			DECLARE
				tbl_oid OID;
				is_owner BOOLEAN := FALSE;
			BEGIN
				tbl_oid := to_regclass('public.""DbDeployScript""');
				IF tbl_oid IS NULL THEN
					CREATE TABLE IF NOT EXISTS public.""DbDeployScript"" (
						""Id"" SERIAL PRIMARY KEY,
						""ScriptName"" VARCHAR(255) NOT NULL,
						""Module"" VARCHAR(50) NULL,
						""ScriptHash"" VARCHAR(64),
						""ExecutedAt"" TIMESTAMP NOT NULL,
						""ExecutedBy"" VARCHAR(100),
						""Success"" BOOLEAN NOT NULL DEFAULT TRUE,
						""ErrorMessage"" TEXT,
						""ExecutionTimeMs"" BIGINT
					);
					CREATE INDEX IF NOT EXISTS idx_DbDeployScript_ScriptName ON public.""DbDeployScript""(""ScriptName"");
					CREATE INDEX IF NOT EXISTS idx_DbDeployScript_Module ON public.""DbDeployScript""(""Module"");
					ALTER TABLE public.""DbDeployScript"" DISABLE ROW LEVEL SECURITY;
				ELSE
					SELECT pg_catalog.pg_has_role(current_user, c.relowner, 'USAGE')
					INTO is_owner
					FROM pg_class c
					WHERE c.oid = tbl_oid;

					IF COALESCE(is_owner, FALSE) THEN
						IF NOT EXISTS (
							SELECT 1 FROM information_schema.columns
							WHERE table_schema = 'public' AND table_name = 'DbDeployScript' AND column_name = 'Module'
						) THEN
							ALTER TABLE public.""DbDeployScript"" ADD COLUMN IF NOT EXISTS ""Module"" VARCHAR(50) NULL;
						END IF;

						IF NOT EXISTS (
							SELECT 1 FROM pg_indexes
							WHERE schemaname = 'public' AND tablename = 'DbDeployScript' AND indexname = 'idx_dbdeployscript_scriptname'
						) THEN
							CREATE INDEX IF NOT EXISTS idx_DbDeployScript_ScriptName ON public.""DbDeployScript""(""ScriptName"");
						END IF;

						IF NOT EXISTS (
							SELECT 1 FROM pg_indexes
							WHERE schemaname = 'public' AND tablename = 'DbDeployScript' AND indexname = 'idx_dbdeployscript_module'
						) THEN
							CREATE INDEX IF NOT EXISTS idx_DbDeployScript_Module ON public.""DbDeployScript""(""Module"");
						END IF;

						IF EXISTS (
							SELECT 1 FROM pg_class c WHERE c.oid = tbl_oid AND c.relrowsecurity
						) THEN
							ALTER TABLE public.""DbDeployScript"" DISABLE ROW LEVEL SECURITY;
						END IF;
					END IF;
				END IF;
			END $$;";

            await cmd.ExecuteNonQueryAsync(ct);
            await tx.CommitAsync(ct);
        }

        /// <summary>
        /// Builds the set of names to skip: only successful rows of this module or rows with no
        /// Module value; failed rows are ignored, so a failed script is retried on the next
        /// deployment.
        /// </summary>
        private static async Task<HashSet<string>> LoadExecutedScriptNamesAsync(string moduleName, Func<DbConnection> connectionFactory, CancellationToken ct)
        {
            var executed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            await using var conn = connectionFactory();
            await conn.OpenAsync(ct);

            await using var checkCmd = conn.CreateCommand();
            checkCmd.CommandText = "SELECT to_regclass('public.\"DbDeployScript\"') IS NOT NULL;";
            // Returns an empty set instead of failing when the history table is not there yet.
            if (!Convert.ToBoolean(await checkCmd.ExecuteScalarAsync(ct) ?? false)) return executed;

            await using var cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT \"ScriptName\" FROM public.\"DbDeployScript\" WHERE \"Success\" = true AND (\"Module\" = @Module OR \"Module\" IS NULL)";
            AddParam(cmd, "Module", moduleName);

            await using var reader = await cmd.ExecuteReaderAsync(ct);
            while (await reader.ReadAsync(ct))
            {
                var scriptNameInDb = reader.GetString(0);
                // Both the stored name and its file part are added, e.g. "Geo/001_init.sql" also
                // adds "001_init.sql", so later lookups match under any of the three name forms.
                executed.Add(scriptNameInDb);
                executed.Add(Path.GetFileName(scriptNameInDb));
            }
            return executed;
        }

        /// <summary>
        /// Rechecks history twice for normal scripts: once cheaply before locking and once after
        /// acquiring the lock, because another instance may have finished the same script while
        /// this one waited.
        /// </summary>
        private static async Task ExecuteSingleScriptAsync(string moduleName, string scriptsFolder, string path, bool alwaysRun, Func<DbConnection> connectionFactory, ILogger logger, CancellationToken ct)
        {
            var fileName = Path.GetFileName(path);
            var scriptName = $"{moduleName}/{fileName}";
            var legacyScriptName = $"{new DirectoryInfo(scriptsFolder).Name}/{fileName}";
            // The start time is taken before the lock wait, so the recorded ExecutionTimeMs
            // includes time spent waiting for the lock.
            var sw = DateTime.UtcNow;

            try
            {
                if (!alwaysRun)
                {
                    // Evita re-ejecutar un script ya registrado con éxito (nombre actual, legacy o base)
                    await using var checkConn = connectionFactory();
                    await checkConn.OpenAsync(ct);
                    await using var checkCmd = checkConn.CreateCommand();
                    checkCmd.CommandText = @"SELECT EXISTS (
					SELECT 1 FROM public.""DbDeployScript"" 
					WHERE (""ScriptName"" = @Name OR ""ScriptName"" = @LegacyName OR ""ScriptName"" = @FileName) 
					  AND ""Success"" = true
				)";
                    AddParam(checkCmd, "Name", scriptName);
                    AddParam(checkCmd, "LegacyName", legacyScriptName);
                    AddParam(checkCmd, "FileName", fileName);
                    if (Convert.ToBoolean(await checkCmd.ExecuteScalarAsync(ct) ?? false))
                        return;
                }

                var scriptText = await File.ReadAllTextAsync(path, ct);
                var hash = ComputeHash(scriptText);

                await using (var conn = connectionFactory())
                {
                    await conn.OpenAsync(ct);
                    await using (var lockCmd = conn.CreateCommand())
                    {
                        // pg_advisory_lock is session-level, not tied to a transaction, so it must
                        // be released explicitly in the finally below on this same connection.
                        lockCmd.CommandText = "SELECT pg_advisory_lock(74839202);";
                        lockCmd.CommandTimeout = 300;
                        await lockCmd.ExecuteNonQueryAsync(ct);
                    }

                    try
                    {
                        if (!alwaysRun)
                        {
                            // Con el lock tomado, otra instancia pudo haber registrado el script mientras esperábamos
                            await using var recheckCmd = conn.CreateCommand();
                            recheckCmd.CommandText = "SELECT EXISTS (SELECT 1 FROM public.\"DbDeployScript\" WHERE (\"ScriptName\" = @Name OR \"ScriptName\" = @LegacyName OR \"ScriptName\" = @FileName) AND \"Success\" = true)";
                            AddParam(recheckCmd, "Name", scriptName);
                            AddParam(recheckCmd, "LegacyName", legacyScriptName);
                            AddParam(recheckCmd, "FileName", fileName);
                            if (Convert.ToBoolean(await recheckCmd.ExecuteScalarAsync(ct) ?? false))
                                return;
                        }

                        // Each statement runs on its own command with no surrounding transaction,
                        // so statements before a failing one remain applied and the script is
                        // retried from its start next time.
                        var commands = SplitScript(scriptText);
                        foreach (var sql in commands)
                        {
                            if (string.IsNullOrWhiteSpace(sql)) continue;
                            await using var c = conn.CreateCommand();
                            c.CommandText = sql;
                            c.CommandTimeout = 300;
                            await c.ExecuteNonQueryAsync(ct);
                        }

                        // The success row is written only after every statement succeeded;
                        // always-run scripts get a new row on each deployment.
                        await using var insertCmd = conn.CreateCommand();
                        insertCmd.CommandText = @"INSERT INTO public.""DbDeployScript""
                        (""ScriptName"", ""Module"", ""ScriptHash"", ""ExecutedAt"", ""ExecutedBy"", ""Success"", ""ExecutionTimeMs"")
                        VALUES (@Name, @Module, @Hash, @At, @By, true, @Time)";
                        AddParam(insertCmd, "Name", scriptName);
                        AddParam(insertCmd, "Module", moduleName);
                        AddParam(insertCmd, "Hash", hash);
                        AddParam(insertCmd, "At", DateTime.UtcNow);
                        AddParam(insertCmd, "By", Environment.UserName);
                        AddParam(insertCmd, "Time", (long)(DateTime.UtcNow - sw).TotalMilliseconds);
                        await insertCmd.ExecuteNonQueryAsync(ct);
                    }
                    finally
                    {
                        try
                        {
                            await using var unlockCmd = conn.CreateCommand();
                            unlockCmd.CommandText = "SELECT pg_advisory_unlock(74839202);";
                            // CancellationToken.None lets the unlock still be attempted after
                            // cancellation; unlock errors are swallowed so they cannot hide the
                            // original outcome.
                            await unlockCmd.ExecuteNonQueryAsync(CancellationToken.None);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and recorded with Success = false, then rethrown, so the
                // caller stops processing further scripts.
                logger.LogError(ex, "Error al ejecutar script DbDeploy {Name}", scriptName);
                try
                {
                    await using var conn = connectionFactory();
                    await conn.OpenAsync(ct);
                    await using var cmd = conn.CreateCommand();
                    // Uses a new connection, because the one used for the script may be the cause
                    // of the failure; if this insert also fails, only a critical log entry is
                    // left.
                    cmd.CommandText = @"INSERT INTO public.""DbDeployScript"" 
					(""ScriptName"", ""Module"", ""ExecutedAt"", ""ExecutedBy"", ""Success"", ""ErrorMessage"", ""ExecutionTimeMs"") 
					VALUES (@Name, @Module, @At, @By, false, @Msg, @Time)";
                    AddParam(cmd, "Name", scriptName);
                    AddParam(cmd, "Module", moduleName);
                    AddParam(cmd, "At", DateTime.UtcNow);
                    AddParam(cmd, "By", Environment.UserName);
                    AddParam(cmd, "Msg", ex.Message);
                    AddParam(cmd, "Time", (long)(DateTime.UtcNow - sw).TotalMilliseconds);
                    await cmd.ExecuteNonQueryAsync(ct);
                }
                catch (Exception logEx)
                {
                    logger.LogCritical(logEx, "Fallo crítico al registrar error de despliegue en DbDeployScript para {Name}", scriptName);
                }
                throw;
            }
        }

        private static void AddParam(DbCommand cmd, string name, object value)
        {
            // A null value is sent as DBNull.Value, so nullable columns receive SQL NULL instead
            // of an unset parameter.
            var p = cmd.CreateParameter(); p.ParameterName = name; p.Value = value ?? DBNull.Value; cmd.Parameters.Add(p);
        }
    }
}
