using Syrilix.ERP.Client.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Services.State;

/// <summary>
/// Guarda borradores de formularios (p. ej. las ventas abiertas del POS) en memoria y en el almacenamiento local,
/// para que sobrevivan a la navegación y al reinicio de la aplicación.
/// </summary>
public class FormDraftManager
{
    private const string KeyPrefix = "draft_";
    private readonly ILocalPersistenceService _localPersistence;
    private readonly Dictionary<string, object?> _drafts = new();
    /// <summary>
    /// Each storage write is chained after the previous one, so writes reach storage in the order
    /// SetDraft and RemoveDraft were called.
    /// </summary>
    private Task _pendingWrite = Task.CompletedTask;

    public FormDraftManager(ILocalPersistenceService localPersistence)
    {
        _localPersistence = localPersistence;
    }

    public async Task<T?> LoadDraftAsync<T>(string key)
    {
        if (_drafts.TryGetValue(key, out var draft))
        {
            // The cast throws if the stored draft is of another type than T.
            return (T?)draft;
        }

        // Waits for queued writes first, so a removed draft is not read back from storage.
        await _pendingWrite;
        return await _localPersistence.GetItemAsync<T>(KeyPrefix + key);
    }

    public void SetDraft<T>(string key, T value)
    {
        _drafts[key] = value;
        _pendingWrite = WriteAfterAsync(_pendingWrite, () => _localPersistence.SetItemAsync(KeyPrefix + key, value));
    }

    public void RemoveDraft(string key)
    {
        _drafts.Remove(key);
        _pendingWrite = WriteAfterAsync(_pendingWrite, () => _localPersistence.RemoveItemAsync(KeyPrefix + key));
    }

    private static async Task WriteAfterAsync(Task previous, Func<Task> write)
    {
        // Failures are swallowed so one failed write does not stop later writes; the in-memory
        // copy stays either way.
        try { await previous; } catch { }
        try { await write(); } catch { }
    }
}
