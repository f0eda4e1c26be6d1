using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Services.License;
using Syrilix.ERP.Desk.Services.TicketPrinter;
using Syrilix.ERP.Models.Payment;
using Syrilix.Shared.Models.Admin;
using Syrilix.Shared.Models.System;
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Services.Pos;

/// <summary>
/// Resolves which point of sale this machine is, caches that configuration locally, and polls
/// peripheral status every minute. Listeners are told through OnChange.
/// </summary>
public class PosConfigurationService : IDisposable
{
    private readonly IPointOfSaleServiceClient _posClient;
    private readonly ILicenseValidationService _licenseService;
    private readonly ILocalPersistenceService _persistenceService;
    private readonly IConnectivityStatusService _connectivityService;
    private readonly IAuthStateService _authStateService;
    private readonly IPaymentIntegrationClientService _paymentIntegrationService;
    private readonly ITicketPrinterService _ticketPrinterService;

    private CancellationTokenSource? _cts;
    private Task? _timerTask;

    public PointOfSaleItem? CurrentPos { get; private set; }
    /// <summary>
    /// When offline, an authenticated user counts as identified even with no configuration loaded
    /// at all.
    /// </summary>
    public bool IsIdentified => (CurrentPos != null && !CurrentPos.Inactive) || (_connectivityService.IsOffline && _authStateService.IsAuthenticated);

    // Estado de hardware periférico
    public bool IsPosNetOnline { get; private set; } = false;
    public bool IsMercadoPagoOnline { get; private set; } = false;
    /// <summary>
    /// Starts as true, matching the rule below that an unchecked printer is assumed operational.
    /// </summary>
    public bool IsPrinterOnline { get; private set; } = true;
    public string HardwareId { get; private set; } = "UNKNOWN";

    public event Action? OnChange;

    public PosConfigurationService(
        IPointOfSaleServiceClient posClient,
        ILicenseValidationService licenseService,
        ILocalPersistenceService persistenceService,
        IConnectivityStatusService connectivityService,
        IAuthStateService authStateService,
        IPaymentIntegrationClientService paymentIntegrationService,
        ITicketPrinterService ticketPrinterService)
    {
        _posClient = posClient;
        _licenseService = licenseService;
        _persistenceService = persistenceService;
        _connectivityService = connectivityService;
        _authStateService = authStateService;
        _paymentIntegrationService = paymentIntegrationService;
        _ticketPrinterService = ticketPrinterService;

        // Both handlers are removed in Dispose. Without that, the longer-lived services would keep
        // this instance alive.
        _connectivityService.OnChange += OnConnectivityChange;
        _authStateService.OnUserChanged += OnAuthUserChanged;
    }

    /// <summary>
    /// Never throws to the caller. Every outcome, including failure, ends with OnChange firing from
    /// the finally block.
    /// </summary>
    public async Task InitializeAsync(CancellationToken ct = default)
    {
        try
        {
            try
            {
                HardwareId = await _licenseService.GetHardwareIdAsync();

                // While offline, the cached copy is used as is. Only active configurations are
                // ever written to the cache.
                if (_connectivityService.IsOffline)
                {
                    CurrentPos = await _persistenceService.GetItemAsync<PointOfSaleItem>("CachedPosConfig");
                }
                else
                {
                    var response = await _posClient.GetPointOfSaleByHardwareIdAsync(HardwareId, ct);

                    if (response.Status && response.Data != null)
                    {
                        CurrentPos = response.Data;

                        // An inactive configuration from the server is treated as no
                        // configuration, and the stale cache entry is removed.
                        if (!CurrentPos.Inactive)
                        {
                            await _persistenceService.SetItemAsync("CachedPosConfig", CurrentPos);
                            await CheckPeripheralsAsync();
                        }
                        else
                        {
                            // An inactive configuration is not kept here, so IsIdentified cannot
                            // become true through it.
                            CurrentPos = null;
                            await _persistenceService.RemoveItemAsync("CachedPosConfig");
                        }
                    }
                    else
                    {
                        // El servidor no encontró configuración vinculada a este hardware, o falló la consulta.
                        // Para evitar quedar atascados con una configuración obsoleta o inactiva en caché local, 
                        // evaluamos si el error es de "No encontrado" (configuración inactiva/borrada) 
                        // o de error de red/interno.
                        
                        bool isDefinitiveError = response.Error != null && response.Message != null && 
                                               (response.Message.Contains("No se encontró un puesto de venta vinculado a este equipo"));
                        
                        var cachedPos = await _persistenceService.GetItemAsync<PointOfSaleItem>("CachedPosConfig");
                        // The cache is kept only for errors that do not match the server's "not
                        // found" message. Any error carrying that message clears the cache.
                        if (cachedPos != null && !isDefinitiveError)
                        {
                            // Fallo transitorio (error técnico/red temporales): Mantenemos caché local operativa
                            CurrentPos = cachedPos;
                        }
                        else
                        {
                            // Error definitivo (inactiva/eliminada): Limpiamos caché local
                            CurrentPos = null;
                            await _persistenceService.RemoveItemAsync("CachedPosConfig");
                        }
                    }
                }

                // Reiniciar el polling de hardware en segundo plano con un CancellationTokenSource propio
                if (_cts != null)
                {
                    // Stops any earlier polling loop before starting a new one, so repeated calls
                    // leave only one loop running.
                    _cts.Cancel();
                    _cts.Dispose();
                    _cts = null;
                }
                _cts = new CancellationTokenSource();

                // Iniciar el polling de hardware en segundo plano
                _timerTask = PollPeripheralsAsync(_cts.Token);
            }
            catch
            {
                // No se pudo obtener el HardwareId o hubo un error fatal.
                // Intentamos recuperar la caché local general como respaldo.
                if (CurrentPos == null)
                {
                    // Reached when an exception is thrown before CurrentPos is set. In that case
                    // no polling loop is started on this call.
                    try
                    {
                        CurrentPos = await _persistenceService.GetItemAsync<PointOfSaleItem>("CachedPosConfig");
                    }
                    catch
                    {
                        CurrentPos = null;
                    }
                }
            }
        }
        finally
        {
            // OnChange is raised even when loading failed, so the UI can show the unidentified
            // state.
            OnChange?.Invoke();
        }
    }

    /// <summary>
    /// Checks run only on ticks, so the first poll comes one minute after start. Any exception
    /// other than cancellation ends the loop silently until InitializeAsync starts a new one.
    /// </summary>
    private async Task PollPeripheralsAsync(CancellationToken ct)
    {
        using var timer = new PeriodicTimer(TimeSpan.FromMinutes(1));
        try
        {
            // WaitForNextTickAsync throws OperationCanceledException on cancellation, and the
            // catch below handles it.
            while (!ct.IsCancellationRequested && await timer.WaitForNextTickAsync(ct))
            {
                // CurrentPos can change between ticks, so each tick checks it again.
                if (CurrentPos != null && !CurrentPos.Inactive)
                {
                    await CheckPeripheralsAsync();
                    OnChange?.Invoke();
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation handled gracefully
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Evalúa la conectividad física/lógica de los periféricos asignados a este puesto de venta.
    /// Utiliza el HealthCheckResponse de la última sincronización de red si está disponible.
    /// </summary>
    public async Task CheckPeripheralsAsync()
    {
        // With no configuration, all status flags keep their previous values.
        if (CurrentPos == null) return;

        bool hasPayway = false;
        bool hasMercadoPago = false;

        // 1. Verificar si el servidor reportó integraciones activas de pagos en el último health check
        if (_connectivityService.LastReport is HealthCheckResponse report)
        {
            // The last health-check report takes precedence, and no integration query is made when
            // one exists.
            hasPayway = report.PosNetEnabled;
            hasMercadoPago = report.MercadoPagoEnabled;
        }
        else
        {
            // Si no hay caché o carece del flag, hacemos una consulta rápida de integraciones para determinar si realmente está en uso
            if (_authStateService.IsAuthenticated && !_connectivityService.IsOffline)
            {
                try
                {
                    var intResponse = await _paymentIntegrationService.GetIntegrationsAsync();
                    if (intResponse.Status && intResponse.Data != null)
                    {
                        // Either "Payway" or "PosNet" enables the same card-terminal check.
                        hasPayway = intResponse.Data.Any(x => (x.Provider == "Payway" || x.Provider == "PosNet") && !x.Inactive);
                        hasMercadoPago = intResponse.Data.Any(x => x.Provider == "MercadoPago" && !x.Inactive);
                    }
                }
                catch
                {
                    // En caso de error de conexión/red, asumimos por seguridad (fallback) que podrían estar activos
                    hasPayway = true;
                    hasMercadoPago = true;
                }
            }
            else
            {
                // Si estamos offline, no estamos autenticados o no hay reporte previo, evitamos mostrar alertas falsas
                hasPayway = false;
                hasMercadoPago = false;
            }
        }

        // 2. Evaluar PosNet / Payway
        if (hasPayway)
        {
            // A non-empty TerminalId selects the cloud host check. Otherwise the configured local
            // IP and port are probed.
            if (!string.IsNullOrEmpty(CurrentPos.TerminalId))
            {
                // Payway Sandbox/Cloud: Verificar conectividad hacia Payway
                IsPosNetOnline = await CheckTcpConnectionAsync("api-sandbox.payway.com.ar", 443);
            }
            else
            {
                // PosNet local legacy: Verificar el puerto TCP local del POS
                IsPosNetOnline = await CheckTcpConnectionAsync(CurrentPos.PosNetIp, CurrentPos.PosNetPort);
            }
        }
        else
        {
            IsPosNetOnline = false;
        }

        // 3. Evaluar Mercado Pago
        if (hasMercadoPago)
        {
            IsMercadoPagoOnline = await CheckTcpConnectionAsync("api.mercadopago.com", 443);
        }
        else
        {
            IsMercadoPagoOnline = false;
        }

        // 4. Verificar Impresora Fiscal / Térmica
        if (CurrentPos.UseTicketPrinter && !string.IsNullOrEmpty(CurrentPos.TicketPort))
        {
            // 115200 is used when no baud rate is configured.
            IsPrinterOnline = await _ticketPrinterService.TestConnectionAsync(CurrentPos.TicketPort, CurrentPos.TicketBaudRate ?? 115200);
        }
        else
        {
            IsPrinterOnline = true; // Si no está configurada para chequeo, asumimos operativa
        }
    }

    private async Task<bool> CheckTcpConnectionAsync(string? ip, int? port)
    {
        // Missing host, missing port or port 0 count as offline without any network attempt.
        if (string.IsNullOrEmpty(ip) || port == null || port == 0) return false;

        try
        {
            using var client = new TcpClient();
            var connectTask = client.ConnectAsync(ip, port.Value);
            // The 2000 ms delay caps each probe. When it wins, the using block disposes the client
            // while the connect may still be pending.
            var timeoutTask = Task.Delay(2000); // 2 segundos de timeout

            var completedTask = await Task.WhenAny(connectTask, timeoutTask);
            // A connect that fails fast also completes first, but Connected is then false. Its
            // exception is never awaited, so the result is false rather than a throw.
            return completedTask == connectTask && client.Connected;
        }
        catch
        {
            return false;
        }
    }

    private void OnConnectivityChange()
    {
        TriggerPeripheralRefresh();
    }

    private void OnAuthUserChanged()
    {
        if (_authStateService.IsAuthenticated)
        {
            if (CurrentPos == null)
            {
                // Fire-and-forget. InitializeAsync handles its own errors and raises OnChange when
                // done.
                _ = InitializeAsync();
            }
            else
            {
                TriggerPeripheralRefresh();
            }
        }
    }

    private void TriggerPeripheralRefresh()
    {
        // Runs on the thread pool, so OnChange subscribers may be called off the UI thread. The
        // polling loop raises it the same way.
        _ = Task.Run(async () =>
        {
            try
            {
                await CheckPeripheralsAsync();
                OnChange?.Invoke();
            }
            catch (Exception) { }
        });
    }

    public void Dispose()
    {
        _connectivityService.OnChange -= OnConnectivityChange;
        _authStateService.OnUserChanged -= OnAuthUserChanged;
        // Cancelling ends the polling loop at its next wait. The loop task is not awaited here.
        _cts?.Cancel();
        _cts?.Dispose();
    }
}
