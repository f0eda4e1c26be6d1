/*
 * Mutable progress state for a legacy sync run; its defaults mark the run as running, at batch
 * one, with nothing processed.
 */
namespace Syrilix.ERP.Models.Sync.LegacyBridge;

public class LegacySyncProgressReport
{
    public int ProcessedCount { get; set; }
    public string Phase { get; set; } = "Iniciando";
    public string StatusMessage { get; set; } = "Preparando sincronización...";
    public string Details { get; set; } = string.Empty;
    public int CurrentBatch { get; set; } = 1;
    public bool IsRunning { get; set; } = true;
}
