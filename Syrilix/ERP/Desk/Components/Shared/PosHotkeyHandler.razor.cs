/*
 * Binds point-of-sale keyboard shortcuts to callbacks supplied by the parent, through an injected
 * hotkey service. After the first render, each callback parameter that is not null is registered
 * under a fixed key and modifier pair. Each entry of the custom dictionary is then parsed from a
 * "modifier+key" string and registered the same way. On disposal the same pairs are unregistered,
 * using the same null checks and the same parsing. Registration reads the parameter values at
 * first render, while disposal reads the values current when it runs.
 */
namespace Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Client.Services;
using Microsoft.AspNetCore.Components;

public partial class PosHotkeyHandler : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Every registration and unregistration goes through this service. Keys are passed as
    /// lowercase names, and an empty string stands for "no modifier".
    /// </summary>
    [Inject] private IHotkeyService HotkeyService { get; set; } = default!;

    /// <summary>
    /// A null callback means its key is neither registered nor unregistered. A non-null one is
    /// bound to exactly one key and modifier pair in RegisterHotkeys.
    /// </summary>
    [Parameter] public Func<Task>? OnEnter { get; set; }
    [Parameter] public Func<Task>? OnEscape { get; set; }
    [Parameter] public Func<Task>? OnDelete { get; set; }
    [Parameter] public Func<Task>? OnTab { get; set; }
    [Parameter] public Func<Task>? OnF1 { get; set; }
    [Parameter] public Func<Task>? OnF2 { get; set; }
    [Parameter] public Func<Task>? OnF3 { get; set; }
    [Parameter] public Func<Task>? OnF4 { get; set; }
    [Parameter] public Func<Task>? OnF5 { get; set; }
    [Parameter] public Func<Task>? OnF6 { get; set; }
    [Parameter] public Func<Task>? OnF7 { get; set; }
    [Parameter] public Func<Task>? OnF8 { get; set; }
    [Parameter] public Func<Task>? OnF9 { get; set; }
    [Parameter] public Func<Task>? OnF10 { get; set; }
    [Parameter] public Func<Task>? OnF11 { get; set; }
    [Parameter] public Func<Task>? OnF12 { get; set; }
    /// <summary>
    /// The Ctrl shortcuts pass the letter as the key and "ctrl" as the modifier, so OnCtrlS becomes
    /// key "s" with modifier "ctrl".
    /// </summary>
    [Parameter] public Func<Task>? OnCtrlS { get; set; }
    [Parameter] public Func<Task>? OnCtrlN { get; set; }
    [Parameter] public Func<Task>? OnCtrlP { get; set; }
    [Parameter] public Func<Task>? OnCtrlF { get; set; }
    /// <summary>
    /// These are bound as the bare symbol characters "+", "-" and "*" with no modifier.
    /// </summary>
    [Parameter] public Func<Task>? OnPlus { get; set; }
    [Parameter] public Func<Task>? OnMinus { get; set; }
    [Parameter] public Func<Task>? OnMultiply { get; set; }
    /// <summary>
    /// "f" and "p" are also used by the Ctrl shortcuts. They stay distinct pairs because the
    /// modifier here is "alt".
    /// </summary>
    [Parameter] public Func<Task>? OnAltF { get; set; }
    [Parameter] public Func<Task>? OnAltP { get; set; }
    [Parameter] public Func<Task>? OnAltT { get; set; }
    /// <summary>
    /// Each key is either "modifier+key" or a single key name. For example, "ctrl+k" becomes
    /// modifier "ctrl" and key "k", and "f1" becomes key "f1" with no modifier. Strings that split
    /// into three or more parts, such as "ctrl+shift+s", are skipped.
    /// </summary>
    [Parameter] public Dictionary<string, Func<Task>>? CustomHotkeys { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The guard runs registration once per component instance, so later re-renders do not
        // register the same pairs again.
        if (firstRender)
        {
            await RegisterHotkeys();
        }
    }

    private async Task RegisterHotkeys()
    {
        // Each check and call pair is matched one-for-one in DisposeAsync. A new shortcut needs
        // both a registration line and an unregistration line using identical strings.
        if (OnEnter != null) await HotkeyService.RegisterHotkeyAsync("enter", "", OnEnter);
        if (OnEscape != null) await HotkeyService.RegisterHotkeyAsync("escape", "", OnEscape);
        if (OnDelete != null) await HotkeyService.RegisterHotkeyAsync("delete", "", OnDelete);
        if (OnTab != null) await HotkeyService.RegisterHotkeyAsync("tab", "", OnTab);
        if (OnF1 != null) await HotkeyService.RegisterHotkeyAsync("f1", "", OnF1);
        if (OnF2 != null) await HotkeyService.RegisterHotkeyAsync("f2", "", OnF2);
        if (OnF3 != null) await HotkeyService.RegisterHotkeyAsync("f3", "", OnF3);
        if (OnF4 != null) await HotkeyService.RegisterHotkeyAsync("f4", "", OnF4);
        if (OnF5 != null) await HotkeyService.RegisterHotkeyAsync("f5", "", OnF5);
        if (OnF6 != null) await HotkeyService.RegisterHotkeyAsync("f6", "", OnF6);
        if (OnF7 != null) await HotkeyService.RegisterHotkeyAsync("f7", "", OnF7);
        if (OnF8 != null) await HotkeyService.RegisterHotkeyAsync("f8", "", OnF8);
        if (OnF9 != null) await HotkeyService.RegisterHotkeyAsync("f9", "", OnF9);
        if (OnF10 != null) await HotkeyService.RegisterHotkeyAsync("f10", "", OnF10);
        if (OnF11 != null) await HotkeyService.RegisterHotkeyAsync("f11", "", OnF11);
        if (OnF12 != null) await HotkeyService.RegisterHotkeyAsync("f12", "", OnF12);
        
        if (OnCtrlS != null) await HotkeyService.RegisterHotkeyAsync("s", "ctrl", OnCtrlS);
        if (OnCtrlN != null) await HotkeyService.RegisterHotkeyAsync("n", "ctrl", OnCtrlN);
        if (OnCtrlP != null) await HotkeyService.RegisterHotkeyAsync("p", "ctrl", OnCtrlP);
        if (OnCtrlF != null) await HotkeyService.RegisterHotkeyAsync("f", "ctrl", OnCtrlF);
        
        if (OnPlus != null) await HotkeyService.RegisterHotkeyAsync("+", "", OnPlus);
        if (OnMinus != null) await HotkeyService.RegisterHotkeyAsync("-", "", OnMinus);
        if (OnMultiply != null) await HotkeyService.RegisterHotkeyAsync("*", "", OnMultiply);
        
        if (OnAltF != null) await HotkeyService.RegisterHotkeyAsync("f", "alt", OnAltF);
        if (OnAltP != null) await HotkeyService.RegisterHotkeyAsync("p", "alt", OnAltP);
        if (OnAltT != null) await HotkeyService.RegisterHotkeyAsync("t", "alt", OnAltT);
        
        // Register custom hotkeys
        if (CustomHotkeys != null)
        {
            foreach (var hotkey in CustomHotkeys)
            {
                // Splitting on '+' means a key of just "+" yields two empty parts. It then takes
                // the two-part branch with an empty modifier and an empty key.
                var parts = hotkey.Key.Split('+');
                if (parts.Length == 2)
                {
                    var modifier = parts[0];
                    var key = parts[1];
                    // The modifier comes first in the string but is the second argument here,
                    // matching the order used for the fixed shortcuts.
                    await HotkeyService.RegisterHotkeyAsync(key, modifier, hotkey.Value);
                }
                else if (parts.Length == 1)
                {
                    // A single-part key is treated like the fixed no-modifier shortcuts, with an
                    // empty modifier string.
                    await HotkeyService.RegisterHotkeyAsync(parts[0], "", hotkey.Value);
                }
            }
        }
    }

    /// <summary>
    /// Unregisters by key and modifier only, with no callback passed. The strings must match those
    /// used in RegisterHotkeys exactly for the service to find each binding.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (OnEnter != null) await HotkeyService.UnregisterHotkeyAsync("enter", "");
        if (OnEscape != null) await HotkeyService.UnregisterHotkeyAsync("escape", "");
        if (OnDelete != null) await HotkeyService.UnregisterHotkeyAsync("delete", "");
        if (OnTab != null) await HotkeyService.UnregisterHotkeyAsync("tab", "");
        if (OnF1 != null) await HotkeyService.UnregisterHotkeyAsync("f1", "");
        if (OnF2 != null) await HotkeyService.UnregisterHotkeyAsync("f2", "");
        if (OnF3 != null) await HotkeyService.UnregisterHotkeyAsync("f3", "");
        if (OnF4 != null) await HotkeyService.UnregisterHotkeyAsync("f4", "");
        if (OnF5 != null) await HotkeyService.UnregisterHotkeyAsync("f5", "");
        if (OnF6 != null) await HotkeyService.UnregisterHotkeyAsync("f6", "");
        if (OnF7 != null) await HotkeyService.UnregisterHotkeyAsync("f7", "");
        if (OnF8 != null) await HotkeyService.UnregisterHotkeyAsync("f8", "");
        if (OnF9 != null) await HotkeyService.UnregisterHotkeyAsync("f9", "");
        if (OnF10 != null) await HotkeyService.UnregisterHotkeyAsync("f10", "");
        if (OnF11 != null) await HotkeyService.UnregisterHotkeyAsync("f11", "");
        if (OnF12 != null) await HotkeyService.UnregisterHotkeyAsync("f12", "");
        
        if (OnCtrlS != null) await HotkeyService.UnregisterHotkeyAsync("s", "ctrl");
        if (OnCtrlN != null) await HotkeyService.UnregisterHotkeyAsync("n", "ctrl");
        if (OnCtrlP != null) await HotkeyService.UnregisterHotkeyAsync("p", "ctrl");
        if (OnCtrlF != null) await HotkeyService.UnregisterHotkeyAsync("f", "ctrl");
        
        if (OnPlus != null) await HotkeyService.UnregisterHotkeyAsync("+", "");
        if (OnMinus != null) await HotkeyService.UnregisterHotkeyAsync("-", "");
        if (OnMultiply != null) await HotkeyService.UnregisterHotkeyAsync("*", "");
        
        if (OnAltF != null) await HotkeyService.UnregisterHotkeyAsync("f", "alt");
        if (OnAltP != null) await HotkeyService.UnregisterHotkeyAsync("p", "alt");
        if (OnAltT != null) await HotkeyService.UnregisterHotkeyAsync("t", "alt");
        
        // Unregister custom hotkeys
        if (CustomHotkeys != null)
        {
            foreach (var hotkey in CustomHotkeys)
            {
                // The parsing repeats RegisterHotkeys so each custom entry resolves to the same
                // pair it was registered under. Three-part keys are skipped here as they were at
                // registration.
                var parts = hotkey.Key.Split('+');
                if (parts.Length == 2)
                {
                    var modifier = parts[0];
                    var key = parts[1];
                    await HotkeyService.UnregisterHotkeyAsync(key, modifier);
                }
                else if (parts.Length == 1)
                {
                    await HotkeyService.UnregisterHotkeyAsync(parts[0], "");
                }
            }
        }
    }
}
