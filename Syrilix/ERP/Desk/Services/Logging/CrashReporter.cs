/*
 * Writes plain-text diagnostic logs to per-day files under the user's local application data
 * folder, with ordinary entries in app_yyyyMMdd.log and fatal dumps in crash_yyyyMMdd.log.
 * Initialize prepares the folder, deletes old logs and writes startup lines. Every entry then goes
 * through Log or LogFatalCrash into WriteRaw, which opens, appends to and closes the day's file
 * under one shared lock. I/O failures are caught at each level, so a logging call does not throw
 * because of the file system.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Syrilix.ERP.Desk.Services.Logging;

public static class CrashReporter
{
    /// <summary>
    /// Guards both the one-time setup and every file append. Initialize holds it while calling
    /// LogInfo, which works because Monitor locks are reentrant on the same thread.
    /// </summary>
    private static readonly object _syncLock = new();
    /// <summary>
    /// Set only after setup and the startup lines succeed, so a failed Initialize leaves it false
    /// and a later call tries again.
    /// </summary>
    private static bool _isInitialized = false;

    /// <summary>
    /// Inicializa el reporter, crea el directorio de logs y purga archivos antiguos.
    /// DEBE invocarse en lo más temprano posible en el constructor de App.xaml.cs.
    /// </summary>
    public static void Initialize()
    {
        if (_isInitialized) return;

        lock (_syncLock)
        {
            // Checked again under the lock because two threads can both pass the unlocked check
            // before either one finishes setup.
            if (_isInitialized) return;

            try
            {
                var dir = GetLogsDirectory();
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // Purgar archivos antiguos (> 30 días) para no saturar el disco
                PurgeOldLogs(dir, daysToKeep: 30);

                var appVersion = typeof(CrashReporter).Assembly.GetName().Version?.ToString() ?? "1.0.0";

                LogInfo($"=== INICIO DE SYRILIX CORE ERP v{appVersion} ===", "AppLifecycle");
                LogInfo($"OS: {Environment.OSVersion} | 64-bit OS: {Environment.Is64BitOperatingSystem} | 64-bit Proc: {Environment.Is64BitProcess} | .NET: {Environment.Version}", "AppLifecycle");
                LogInfo($"Directorio de Logs: {dir}", "AppLifecycle");

                _isInitialized = true;
            }
            catch (Exception)
            {
                // Fallback silencioso si no se pueden escribir los logs por permisos
            }
        }
    }

    /// <summary>
    /// Retorna la ruta del directorio de logs en el perfil local del usuario.
    /// </summary>
    public static string GetLogsDirectory()
    {
        var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        // Yields <LocalApplicationData>\SyrilixCoreERP\Logs. Initialize, OpenLogsFolder and
        // WriteRaw all get the folder through this method.
        return Path.Combine(localAppData, "SyrilixCoreERP", "Logs");
    }

    /// <summary>
    /// Abre el explorador de archivos en la carpeta de logs.
    /// </summary>
    public static void OpenLogsFolder()
    {
        try
        {
            var dir = GetLogsDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // With UseShellExecute and a directory as FileName, the shell opens the folder with
            // its default handler instead of running a program.
            ProcessStartInfo psi = new()
            {
                FileName = dir,
                UseShellExecute = true,
                Verb = "open"
            };
            Process.Start(psi);
        }
        catch (Exception)
        {
            try
            {
                Process.Start("explorer.exe", GetLogsDirectory());
            }
            catch { }
        }
    }

    /// <summary>
    /// Registra una excepción fatal o caída del sistema en crash_YYYYMMdd.log con bloqueo y volcado completo.
    /// </summary>
    public static void LogFatalCrash(Exception ex, string source, string? additionalInfo = null)
    {
        var now = DateTime.Now;
        var utcNow = DateTime.UtcNow;

        var sb = new StringBuilder();
        sb.AppendLine(new string('=', 90));
        sb.AppendLine("FATAL CRASH / EXCEPCIÓN NO CONTROLADA DETECTADA");
        sb.AppendLine($"Fecha/Hora Local: {now:yyyy-MM-dd HH:mm:ss.fff} (UTC: {utcNow:yyyy-MM-dd HH:mm:ss.fff})");
        sb.AppendLine($"Origen: {source}");
        sb.AppendLine($"Máquina: {Environment.MachineName} | Usuario: {Environment.UserName}");
        sb.AppendLine($"PID: {Environment.ProcessId} | Hilos en Proceso: {Process.GetCurrentProcess().Threads.Count}");

        try
        {
            var proc = Process.GetCurrentProcess();
            // Bytes divided by 1048576 give megabytes; for example, a working set of 157286400
            // bytes prints as 150.0 MB.
            var memMb = proc.WorkingSet64 / 1048576.0;
            var privMb = proc.PrivateMemorySize64 / 1048576.0;
            var gcMem = GC.GetTotalMemory(false) / 1048576.0;
            sb.AppendLine($"Memoria: WorkingSet={memMb:F1} MB | PrivateBytes={privMb:F1} MB | GC={gcMem:F1} MB");
        }
        catch { }

        if (!string.IsNullOrWhiteSpace(additionalInfo))
        {
            sb.AppendLine($"Contexto Adicional: {additionalInfo}");
        }

        sb.AppendLine(new string('-', 90));

        // When ex is null, a fixed note replaces the exception details, and the header lines and
        // any additional context remain.
        if (ex != null)
        {
            sb.AppendLine($"Tipo de Excepción: {ex.GetType().FullName}");
            sb.AppendLine($"Mensaje: {ex.Message}");
            sb.AppendLine($"HResult: 0x{ex.HResult:X8}");
            sb.AppendLine("StackTrace:");
            sb.AppendLine(ex.StackTrace ?? "(StackTrace no disponible)");

            // Flatten unwraps nested aggregates so that each leaf exception gets its own numbered
            // entry.
            if (ex is AggregateException aggEx)
            {
                sb.AppendLine($"--- Excepciones Agregadas ({aggEx.InnerExceptions.Count}) ---");
                int i = 1;
                foreach (var inner in aggEx.Flatten().InnerExceptions)
                {
                    sb.AppendLine($"[Inner #{i}] {inner.GetType().FullName}: {inner.Message}");
                    sb.AppendLine(inner.StackTrace ?? "(Sin StackTrace)");
                    i++;
                }
            }
            else
            {
                // Walks the chain until InnerException is null, numbering from 1; for example, A
                // wrapping B wrapping C writes B as #1 and C as #2.
                var inner = ex.InnerException;
                int i = 1;
                while (inner != null)
                {
                    sb.AppendLine($"--- Excepción Interna #{i} ---");
                    sb.AppendLine($"Tipo: {inner.GetType().FullName}");
                    sb.AppendLine($"Mensaje: {inner.Message}");
                    sb.AppendLine("StackTrace:");
                    sb.AppendLine(inner.StackTrace ?? "(Sin StackTrace)");
                    inner = inner.InnerException;
                    i++;
                }
            }
        }
        else
        {
            sb.AppendLine("Detalle: No se proporcionó objeto de excepción (caída por señal nativa o proceso externo).");
        }

        sb.AppendLine(new string('=', 90));
        sb.AppendLine();

        // The whole dump goes out in one write, so under the lock its lines cannot interleave with
        // other entries.
        WriteRaw(sb.ToString(), isCrashFile: true);

        // Registrar también en app_YYYYMMdd.log para cronología en caliente
        Log(Microsoft.Extensions.Logging.LogLevel.Critical, source, "FATAL CRASH DETECTADO: " + (ex?.Message ?? additionalInfo ?? "Sin mensaje"), ex);
    }

    public static void LogInfo(string message, string source = "App")
    {
        Log(Microsoft.Extensions.Logging.LogLevel.Information, source, message);
    }

    public static void LogWarning(string message, string source = "App")
    {
        Log(Microsoft.Extensions.Logging.LogLevel.Warning, source, message);
    }

    public static void LogError(Exception ex, string message, string source = "App")
    {
        Log(Microsoft.Extensions.Logging.LogLevel.Error, source, message, ex);
    }

    public static void Log(Microsoft.Extensions.Logging.LogLevel level, string category, string message, Exception? ex = null)
    {
        var level_str = level switch
        {
            Microsoft.Extensions.Logging.LogLevel.Trace => "TRC",
            Microsoft.Extensions.Logging.LogLevel.Debug => "DBG",
            Microsoft.Extensions.Logging.LogLevel.Information => "INF",
            Microsoft.Extensions.Logging.LogLevel.Warning => "WRN",
            Microsoft.Extensions.Logging.LogLevel.Error => "ERR",
            Microsoft.Extensions.Logging.LogLevel.Critical => "CRT",
            _ => "LOG"
        };

        var time = DateTime.Now;
        // Produces one line such as "[yyyy-MM-dd HH:mm:ss.fff] [WRN] [App] message", with a local
        // timestamp that includes milliseconds.
        var line = $"[{time:yyyy-MM-dd HH:mm:ss.fff}] [{level_str}] [{category}] {message}";

        if (ex != null)
        {
            // Exception details follow on indented lines. Only the first inner exception is added
            // here, unlike the full chain that LogFatalCrash writes.
            line += $"{Environment.NewLine}  Excepción: {ex.GetType().FullName}: {ex.Message}{Environment.NewLine}  StackTrace: {ex.StackTrace}";
            if (ex.InnerException != null)
            {
                line += $"{Environment.NewLine}  Inner: {ex.InnerException.GetType().FullName}: {ex.InnerException.Message}";
            }
        }

        WriteRaw(line + Environment.NewLine, isCrashFile: false);
    }

    private static void WriteRaw(string content, bool isCrashFile)
    {
        lock (_syncLock)
        {
            try
            {
                var dir = GetLogsDirectory();
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // The file name comes from the local date on each write, so entries written after
                // midnight go to the next day's file with no rollover step.
                var datePart = DateTime.Now.ToString("yyyyMMdd");
                var fileName = isCrashFile ? $"crash_{datePart}.log" : $"app_{datePart}.log";
                var filePath = Path.Combine(dir, fileName);

                // Escritura con FileStream sin retención exclusiva para no bloquear Shell ni otros procesos lectores
                using var fs = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                // The BOM only lands in a new file, because StreamWriter skips the preamble when
                // the appended stream is already past position 0.
                using var sw = new StreamWriter(fs, new UTF8Encoding(encoderShouldEmitUTF8Identifier: true));
                sw.Write(content);
                sw.Flush();
                // flushToDisk makes the OS write its buffers to the device, so the entry is on
                // disk even if the process ends right after this call.
                fs.Flush(flushToDisk: true);
            }
            catch (Exception)
            {
                // Ignorar fallos de escritura de I/O para no desestabilizar la aplicación
            }
        }
    }

    private static void PurgeOldLogs(string directory, int daysToKeep)
    {
        try
        {
            // For example, with daysToKeep 30, a log last written 31 days ago falls before the
            // cutoff and is deleted, while one written 29 days ago is kept.
            var cutoffDate = DateTime.Now.AddDays(-daysToKeep);
            var dirInfo = new DirectoryInfo(directory);
            // Matches app_, crash_ and any other .log file in the folder. A file that cannot be
            // deleted is skipped without stopping the loop.
            foreach (var file in dirInfo.GetFiles("*.log"))
            {
                if (file.LastWriteTime < cutoffDate)
                {
                    try
                    {
                        file.Delete();
                    }
                    catch { }
                }
            }
        }
        catch { }
    }
}
