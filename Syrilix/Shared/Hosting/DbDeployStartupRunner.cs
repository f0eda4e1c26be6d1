using System.Data.Common;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Syrilix.Shared.Hosting;

/// <summary>
/// Ejecuta SiteDbDeployRunner.DeployAsync (migrations + seeds) con política de reintentos con backoff
/// para PostgreSQL transitorio (arranque en frío, DNS, SocketException, 08xxx, failover).
///
/// Patrón de ejecución de arranque:
/// - Intenta migrations+seeds con delays incrementales (2,4,8,12,16s).
/// - Si la DB sigue inaccesible tras esos intentos, el deploy se difiere a un loop en segundo plano
///   que reintenta migrations y seeds cada 30s hasta que la DB esté accesible.
/// - Cualquier excepción no transitoria detiene los reintentos.
/// </summary>
public static partial class DbDeployStartupRunner
{
    /// <summary>
    /// Five delays allow up to six startup attempts, with 2+4+8+12+16 = 42s of waiting before the
    /// deploy is deferred.
    /// </summary>
    private static readonly TimeSpan[] DefaultRetryDelays =
    [
        TimeSpan.FromSeconds(2),
        TimeSpan.FromSeconds(4),
        TimeSpan.FromSeconds(8),
        TimeSpan.FromSeconds(12),
        TimeSpan.FromSeconds(16)
    ];

    /// <summary>
    /// Intervalo por defecto para el reintento diferido en segundo plano tras agotar los intentos de arranque.
    /// Configurable por servicio vía parámetro opcional.
    /// </summary>
    private static readonly TimeSpan DefaultDeferredInterval = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Indica si la excepción corresponde a un problema transitorio de conectividad con la base de datos
    /// (sockets, timeouts, E/S, SQLSTATE de conexión/cierre/serialización o <see cref="DbException.IsTransient"/>).
    /// </summary>
    public static bool IsTransientConnectivityError(Exception? exception)
    {
        // Cancellation is never treated as transient, so a cancelled token ends the retries
        // instead of looping.
        switch (exception)
        {
            case null:
                return false;
            case OperationCanceledException:
                return false;
            case SocketException or TimeoutException or EndOfStreamException:
                return true;
            case IOException:
                return true;
        }

        if (exception is DbException dbException)
        {
            // A non-empty SqlState decides alone. Class 08 and the listed codes are transient; any
            // other code returns false without looking at inner exceptions. IsTransient is
            // consulted only when SqlState is empty.
            var sqlState = dbException.SqlState;
            if (!string.IsNullOrEmpty(sqlState))
            {
                // Clase 08: errores de conexión.
                if (sqlState.StartsWith("08", StringComparison.Ordinal))
                    return true;

                // Cierre administrativo / arranque del servidor / demasiadas conexiones,
                // error interno, fallo de serialización y deadlock.
                return sqlState is "57P01" or "57P02" or "57P03" or "53300" or "XX000" or "40001" or "40P01";
            }

            if (dbException.IsTransient)
                return true;
        }
        else if (exception is AggregateException aggregate && aggregate.InnerExceptions.Count > 0)
        {
            // An aggregate is transient only if every inner exception is, so one permanent error
            // makes the whole failure permanent. An empty aggregate falls through to the
            // inner-exception check.
            return aggregate.InnerExceptions.All(IsTransientConnectivityError);
        }

        // Wrappers are unwrapped recursively, e.g. an InvalidOperationException around a
        // SocketException counts as transient.
        return exception.InnerException is not null && IsTransientConnectivityError(exception.InnerException);
    }

    /// <summary>
    /// Ejecuta el deploy con la política de reintentos por defecto y el reintento diferido en segundo plano habilitado.
    /// </summary>
    public static Task<bool> ExecuteWithStartupRetryAsync(
        IServiceProvider rootServices,
        string serviceName,
        Func<IServiceProvider, CancellationToken, Task> deployAction,
        CancellationToken stoppingToken = default)
        => ExecuteWithStartupRetryAsync(
            rootServices,
            serviceName,
            deployAction,
            retryDelays: null,
            enableDeferredBackgroundRetry: true,
            deferredRetryInterval: null,
            stoppingToken: stoppingToken);

    /// <summary>
    /// Ejecuta el deploy en un scope DI nuevo por intento. Ante un error transitorio reintenta tras cada demora;
    /// agotadas, difiere el deploy al loop en segundo plano (si está habilitado) y devuelve false.
    /// Un error no transitorio se propaga sin reintentos. Devuelve true si el deploy se completó en el arranque.
    /// </summary>
    public static async Task<bool> ExecuteWithStartupRetryAsync(
        IServiceProvider rootServices,
        string serviceName,
        Func<IServiceProvider, CancellationToken, Task> deployAction,
        IReadOnlyList<TimeSpan>? retryDelays,
        bool enableDeferredBackgroundRetry,
        TimeSpan? deferredRetryInterval,
        CancellationToken stoppingToken = default)
    {
        // An empty list means no startup retries: the first transient failure goes straight to the
        // deferral branch.
        var delays = retryDelays ?? DefaultRetryDelays;
        var logger = rootServices.GetService<ILoggerFactory>()?.CreateLogger(typeof(DbDeployStartupRunner));

        // attempt is 1-based and indexes delays[attempt - 1]. With five delays, failures 1–5 wait
        // and retry, and the sixth defers or propagates.
        for (var attempt = 1; ; attempt++)
        {
            // Exceptions matching neither filter propagate to the caller. That covers
            // non-transient errors, and transient ones after the delays when deferral is disabled.
            try
            {
                // A fresh scope per attempt disposes a failed attempt's scoped services instead of
                // reusing them.
                await using var scope = rootServices.CreateAsyncScope();
                await deployAction(scope.ServiceProvider, stoppingToken);
                return true;
            }
            catch (Exception ex) when (IsTransientConnectivityError(ex) && attempt <= delays.Count)
            {
                logger?.LogWarning(
                    "[DbDeploy:{ServiceName}] PostgreSQL no disponible en el intento #{Attempt} ({Reason}). Próximo reintento en {DelaySeconds:0.#}s.",
                    serviceName, attempt, ExtractConciseReason(ex), delays[attempt - 1].TotalSeconds);
                // Cancelling stoppingToken during the wait throws OperationCanceledException out
                // of this method.
                await Task.Delay(delays[attempt - 1], stoppingToken);
            }
            catch (Exception ex) when (IsTransientConnectivityError(ex) && enableDeferredBackgroundRetry)
            {
                var interval = deferredRetryInterval ?? DefaultDeferredInterval;
                logger?.LogWarning(
                    "[DbDeploy:{ServiceName}] PostgreSQL sigue sin estar disponible tras {Attempts} intentos ({Reason}); el deploy se difiere a segundo plano cada {IntervalSeconds:0.#}s.",
                    serviceName, attempt, ExtractConciseReason(ex), interval.TotalSeconds);
                // The task is not awaited, and the loop catches its own errors. The loop observes
                // stoppingToken itself; CancellationToken.None only keeps Task.Run from skipping
                // the start.
                _ = Task.Run(() => RunDeferredDeployLoopAsync(rootServices, serviceName, deployAction, interval, logger, stoppingToken), CancellationToken.None);
                // false means migrations and seeds have not run yet.
                return false;
            }
        }
    }

    /// <summary>
    /// Loop diferido para recuperar el deploy cuando PostgreSQL ya está en línea.
    /// Usa un scope DI nuevo por ciclo para respetar el ciclo de vida de los servicios scoped (DbContext, runners, etc.).
    /// </summary>
    private static async Task RunDeferredDeployLoopAsync(
        IServiceProvider rootServices,
        string serviceName,
        Func<IServiceProvider, CancellationToken, Task> deployAction,
        TimeSpan interval,
        ILogger? logger,
        CancellationToken stoppingToken)
    {
        var backgroundAttempt = 0;

        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                // The wait comes first, so the first deferred attempt runs one interval after
                // startup gave up.
                await Task.Delay(interval, stoppingToken);

                backgroundAttempt++;

                await using var scope = rootServices.CreateAsyncScope();
                var scopedProvider = scope.ServiceProvider;

                await deployAction(scopedProvider, stoppingToken);
                logger?.LogInformation(
                    "[DbDeploy:{ServiceName}] Inicialización diferida completada con éxito tras recuperar conectividad con PostgreSQL (ciclo diferido #{Attempt}).",
                    serviceName, backgroundAttempt);
                break;
            }
            catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
            {
                // Host stopping cancel — salimos limpio.
                break;
            }
            catch (Exception ex) when (IsTransientConnectivityError(ex))
            {
                logger?.LogWarning(
                    "[DbDeploy:{ServiceName}] PostgreSQL sigue sin estar disponible en ciclo diferido #{Attempt} ({Reason}). Próximo reintento en {IntervalSeconds:0.#}s.",
                    serviceName, backgroundAttempt, ExtractConciseReason(ex), interval.TotalSeconds);
            }
            catch (Exception ex)
            {
                // Any non-transient error ends the loop, including a cancellation not caused by
                // stoppingToken. No further automatic attempt follows.
                logger?.LogError(ex,
                    "[DbDeploy:{ServiceName}] Error crítico no transitorio al ejecutar DbDeploy diferido; se detienen los reintentos automáticos.",
                    serviceName);
                break;
            }
        }
    }

    /// <summary>
    /// Desciende por las excepciones internas hasta la primera con causa concreta
    /// (socket o SQLSTATE) y devuelve su mensaje.
    /// </summary>
    private static string ExtractConciseReason(Exception ex)
    {
        // Stops at the first SocketException or DbException with a SqlState, else at the innermost
        // exception. For example, wrapper → DbException 08006 → SocketException yields the
        // DbException message.
        var current = ex;

        while (current.InnerException is not null
               && current is not SocketException
               && current is not DbException { SqlState.Length: > 0 })
        {
            current = current.InnerException;
        }

        return current.Message;
    }
}
