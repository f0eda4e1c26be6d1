namespace Syrilix.ERP.Desk.Services
{
    /// <summary>
    /// Lectura de peso de una balanza por puerto serie.
    /// </summary>
    public interface IScaleService
    {
        List<string> GetAvailableComPorts();

        Task<bool> IsWebSerialSupportedAsync();

        Task<bool> RequestPortAsync();

        /// <summary>
        /// A null portName falls back to the first available port. The callback receives the weight
        /// and whether it is stable.
        /// </summary>
        Task<bool> ConnectAsync(int baudRate, string protocol, Action<decimal, bool> onWeightCallback, string? portName = null);

        Task DisconnectAsync();
    }
}
