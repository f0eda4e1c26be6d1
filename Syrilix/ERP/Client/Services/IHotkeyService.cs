/*
 * Binds async handlers to key-plus-modifiers pairs; unregistering uses the same pair, and the
 * service is async-disposable.
 */
using System;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services
{
    public interface IHotkeyService : IAsyncDisposable
    {
        Task InitializeAsync();
        Task RegisterHotkeyAsync(string key, string modifiers, Func<Task> handler);
        Task UnregisterHotkeyAsync(string key, string modifiers);
    }
}
