/*
 * Reads weights from a serial scale and hands each one to the callback given to ConnectAsync. A
 * native .NET serial port is tried first. If no port is known or it fails to open, the browser Web
 * Serial API is driven through JavaScript, which reports back via OnWeightReceived. Native data is
 * buffered into line-terminated frames, and the weight is taken from the last complete frame.
 * Disconnecting closes both paths.
 */
using Microsoft.JSInterop;
using System.Globalization;
using System.Text.RegularExpressions;
using System.IO.Ports;

namespace Syrilix.ERP.Desk.Services
{
    /// <summary>
    /// Implementación de IScaleService que usa el puerto serie nativo y, en su defecto, la Web Serial API de JavaScript.
    /// </summary>
    public partial class ScaleService : IScaleService, IAsyncDisposable
    {
        private readonly IJSRuntime _js;
        private DotNetObjectReference<ScaleService>? _dotNetRef;
        private Action<decimal, bool>? _onWeightCallback;

        // Puerto serial nativo para Escritorio Nativo Blazor Hybrid (.NET MAUI)
        private System.IO.Ports.SerialPort? _nativeSerialPort;
        private string _nativeBuffer = string.Empty;

        public ScaleService(IJSRuntime jsRuntime)
        {
            _js = jsRuntime;
        }

        public List<string> GetAvailableComPorts()
        {
            try
            {
                if (OperatingSystem.IsWindows() || OperatingSystem.IsLinux() || OperatingSystem.IsMacOS())
                {
                    return System.IO.Ports.SerialPort.GetPortNames()
                        .Distinct()
                        .OrderBy(x => x)
                        .ToList();
                }
            }
            catch { }
            return new List<string>();
        }

        public async Task<bool> IsWebSerialSupportedAsync()
        {
            // Any native port counts as support, so this returns true even where Web Serial is
            // unavailable.
            if (GetAvailableComPorts().Any())
            {
                return true;
            }

            try
            {
                return await _js.InvokeAsync<bool>("SyrilixScale.isWebSerialSupported");
            }
            catch
            {
                return false;
            }
        }

        public async Task<bool> RequestPortAsync()
        {
            try
            {
                return await _js.InvokeAsync<bool>("SyrilixScale.requestPort");
            }
            catch
            {
                return false;
            }
        }

        public async Task<bool> ConnectAsync(int baudRate, string protocol, Action<decimal, bool> onWeightCallback, string? portName = null)
        {
            _onWeightCallback = onWeightCallback;

            var availablePorts = GetAvailableComPorts();
            // Without an explicit name, the first port in sorted order is used; with no ports at
            // all, the native step is skipped.
            var targetPort = portName ?? availablePorts.FirstOrDefault();

            // 1. Priorizar Puerto COM Nativo de .NET (Escritorio Local Desktop Hybrid o Servidor)
            if (!string.IsNullOrWhiteSpace(targetPort))
            {
                try
                {
                    // Closes any earlier native port first, so repeated connects don't leave two
                    // ports feeding the callback.
                    DisconnectNativePort();

                    _nativeSerialPort = new SerialPort(targetPort, baudRate, Parity.None, 8, StopBits.One)
                    {
                        ReadTimeout = 1000,
                        WriteTimeout = 1000
                    };

                    _nativeSerialPort.DataReceived += OnNativeSerialDataReceived;
                    _nativeSerialPort.Open();

                    return true;
                }
                catch
                {
                    // A failed open falls through to the Web Serial attempt below instead of
                    // returning false.
                    DisconnectNativePort();
                }
            }

            // 2. Fallback a Web Serial API nativa del navegador (Interoperabilidad JS)
            try
            {
                // One reference is created and reused across connects, so JavaScript keeps calling
                // this same instance until DisposeAsync releases it. The protocol argument is used
                // only on this path.
                _dotNetRef ??= DotNetObjectReference.Create(this);
                return await _js.InvokeAsync<bool>("SyrilixScale.connectAndRead", baudRate, protocol, _dotNetRef);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// SerialPort raises this event on a secondary thread, so the weight callback runs there
        /// and not on the caller's thread.
        /// </summary>
        private void OnNativeSerialDataReceived(object? sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                if (_nativeSerialPort == null || !_nativeSerialPort.IsOpen) return;

                var rawData = _nativeSerialPort.ReadExisting();
                if (string.IsNullOrEmpty(rawData)) return;

                _nativeBuffer += rawData;
                // Data can arrive split mid-frame, so only text up to the last CR or LF is parsed
                // and the tail is kept for the next event; of the complete frames, only the last
                // non-blank one is used. Example: the buffer "ST 1.250\r\nST 1.2" yields the frame
                // "ST 1.250" and keeps "ST 1.2".
                var lastBreak = _nativeBuffer.LastIndexOfAny(new[] { '\r', '\n' });
                if (lastBreak < 0) return;
                var frames = _nativeBuffer.Substring(0, lastBreak).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                _nativeBuffer = _nativeBuffer.Substring(lastBreak + 1);
                rawData = frames.LastOrDefault(f => !string.IsNullOrWhiteSpace(f)) ?? string.Empty;
                if (string.IsNullOrWhiteSpace(rawData)) return;

                // Extracción de peso a través de RegEx (decimales con punto)
                var match = WeightRegex().Match(rawData);
                // The weight is the first match of 1–3 digits, a dot and 2–3 decimals standing as
                // a whole word, parsed with the invariant culture; a zero reading is dropped. A
                // frame counts as stable unless it contains "US" without "ST". Example: "ST,GS,
                // 012.345 kg" reports 12.345 as stable.
                if (match.Success && decimal.TryParse(match.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsedWeight) && parsedWeight > 0)
                {
                    // Detección de estabilidad: ST (Stable) o US (Unstable)
                    bool isStable = rawData.Contains("ST") || !rawData.Contains("US");
                    
                    _onWeightCallback?.Invoke(parsedWeight, isStable);
                }
            }
            catch { }
        }

        /// <summary>
        /// Called from the JavaScript reader; the weight arrives already parsed and goes straight
        /// to the same callback.
        /// </summary>
        [JSInvokable]
        public void OnWeightReceived(decimal weight, bool isStable)
        {
            _onWeightCallback?.Invoke(weight, isStable);
        }

        private void DisconnectNativePort()
        {
            try
            {
                if (_nativeSerialPort != null)
                {
                    if (_nativeSerialPort.IsOpen)
                    {
                        _nativeSerialPort.Close();
                    }
                    _nativeSerialPort.Dispose();
                    _nativeSerialPort = null;
                    // Clearing the buffer stops a partial frame from an old port from being joined
                    // to data from the next one.
                    _nativeBuffer = string.Empty;
                }
            }
            catch { }
        }

        public async Task DisconnectAsync()
        {
            DisconnectNativePort();

            try
            {
                await _js.InvokeVoidAsync("SyrilixScale.disconnect");
            }
            catch { }
        }

        public async ValueTask DisposeAsync()
        {
            await DisconnectAsync();
            _dotNetRef?.Dispose();
            _dotNetRef = null;
            GC.SuppressFinalize(this);
        }

        [GeneratedRegex(@"\b\d{1,3}\.\d{2,3}\b")]
        private static partial Regex WeightRegex();
    }
}
