/*
 * Bridges keyboard shortcuts between a JavaScript module and .NET. Registering loads the module on
 * demand, stores a handler under an id built from modifiers and key, and gives the module a
 * reference to this object. The module later calls OnHotkeyPressedAsync with that id, which runs
 * the handler. Unregistering and disposing treat a disconnected or already disposed JavaScript
 * side as finished and clear the module, so the next registration imports it again.
 */
namespace Syrilix.ERP.Client.Services;
using Microsoft.JSInterop;
public class HotkeyService : IHotkeyService, IAsyncDisposable
{
    private readonly IJSRuntime _jsRuntime;
    private IJSObjectReference? _module;
    /// <summary>
    /// Keyed by "modifiers+key": modifiers "Ctrl" and key "S" give "Ctrl+S". Registering the same
    /// pair again replaces the earlier handler.
    /// </summary>
    private readonly Dictionary<string, Func<Task>> _hotkeyHandlers = new();

    public HotkeyService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async Task InitializeAsync()
    {
        _module = await _jsRuntime.InvokeAsync<IJSObjectReference>(
            "import", "./js/hotkeys.js");
    }

    public async Task RegisterHotkeyAsync(string key, string modifiers, Func<Task> handler)
    {
        // The module loads lazily on the first registration. It also reloads after an unregister
        // failure has cleared it.
        if (_module == null) await InitializeAsync();

        var hotkeyId = $"{modifiers}+{key}";
        _hotkeyHandlers[hotkeyId] = handler;

        // A null modifiers value reaches JavaScript as an empty string. The id built above is then
        // "+S" for key "S".
        await _module!.InvokeVoidAsync(
            "registerHotkey",
            key,
            modifiers ?? "",
            DotNetObjectReference.Create(this),
            hotkeyId);
    }

    public async Task UnregisterHotkeyAsync(string key, string modifiers)
    {
        // If no module is loaded, nothing is removed, not even the .NET handler.
        if (_module == null)
        {
            return;
        }

        try
        {
            var hotkeyId = $"{modifiers}+{key}";
            _hotkeyHandlers.Remove(hotkeyId);

            if (_module != null)
            {
                await _module.InvokeVoidAsync("unregisterHotkey", key, modifiers);
            }
        }
        catch (JSDisconnectedException)
        {
            // Each catch below clears the module, so the next RegisterHotkeyAsync imports it
            // again.
            _module = null;
        }
        catch (JSException ex) when (ex.Message.Contains("does not exist") || ex.Message.Contains("disposed"))
        {
            _module = null;
        }
        catch (ObjectDisposedException)
        {
            _module = null;
        }
        catch (InvalidOperationException ex) when (ex.Message.Contains("disposed") || ex.Message.Contains("disconnected"))
        {
            _module = null;
        }
    }

    [JSInvokable]
    public async Task OnHotkeyPressedAsync(string hotkeyId)
    {
        // Ids with no stored handler, such as ones already unregistered, are ignored.
        if (_hotkeyHandlers.TryGetValue(hotkeyId, out var handler))
        {
            await handler();
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_module != null)
        {
            try
            {
                await _module.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
                // Circuit already disconnected, module is already disposed
            }
            catch (JSException ex) when (ex.Message.Contains("does not exist") || ex.Message.Contains("disposed"))
            {
                // Module already disposed
            }
            catch (ObjectDisposedException)
            {
                // Module already disposed
            }
            catch (InvalidOperationException ex) when (ex.Message.Contains("disposed") || ex.Message.Contains("disconnected"))
            {
                // Module already disposed or circuit disconnected
            }
            finally
            {
                // The module reference is cleared whether or not disposal threw. Registered
                // handlers stay in the dictionary.
                _module = null;
            }
        }
    }
}
