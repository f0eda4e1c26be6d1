using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models;
namespace Syrilix.ERP.Desk.Components.Shared;
/// <summary>
/// Component that handles global keyboard shortcuts for the application
/// </summary>
public class HotkeyHandler : ComponentBase, IAsyncDisposable
{
	[Inject] private IHotkeyService HotkeyService { get; set; } = null!;

	/// <summary>
	/// Action to execute when Save hotkey (Ctrl+S) is pressed
	/// </summary>
	[Parameter] public Func<Task>? OnSave { get; set; }

	/// <summary>
	/// Action to execute when Cancel hotkey (Escape) is pressed
	/// </summary>
	[Parameter] public Func<Task>? OnCancel { get; set; }

	/// <summary>
	/// Action to execute when Delete hotkey (Ctrl+Delete) is pressed
	/// </summary>
	[Parameter] public Func<Task>? OnDelete { get; set; }

	/// <summary>
	/// Action to execute when Search hotkey (Ctrl+F) is pressed
	/// </summary>
	[Parameter] public Func<Task>? OnSearch { get; set; }

	/// <summary>
	/// Action to execute when New hotkey (Ctrl+N) is pressed
	/// </summary>
	[Parameter] public Func<Task>? OnNew { get; set; }

	/// <summary>
	/// Dictionary of custom hotkeys: key => action
	/// Example: { "ctrl+k": SomeMethod }
	/// </summary>
	[Parameter] public Dictionary<string, Func<Task>>? CustomHotkeys { get; set; }

	/// <summary>
	/// Hotkeys are registered only once, after the first render. Parameters that change later are
	/// not registered again.
	/// </summary>
	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		if (firstRender)
		{
			await RegisterHotkeys();
		}
	}

	private async Task RegisterHotkeys()
	{
		// Register standard hotkeys if they have handlers
		if (OnSave != null)
			await HotkeyService.RegisterHotkeyAsync("s", "ctrl", OnSave);

		// Escape takes no modifier, so an empty modifier string is passed.
		if (OnCancel != null)
			await HotkeyService.RegisterHotkeyAsync("escape", "", OnCancel);

		if (OnDelete != null)
			await HotkeyService.RegisterHotkeyAsync("delete", "ctrl", OnDelete);

		if (OnSearch != null)
			await HotkeyService.RegisterHotkeyAsync("f", "ctrl", OnSearch);

		if (OnNew != null)
			await HotkeyService.RegisterHotkeyAsync("n", "ctrl", OnNew);

		// Register custom hotkeys
		if (CustomHotkeys != null)
		{
			foreach (var (hotkey, action) in CustomHotkeys)
			{
				// Parse hotkey string (e.g., "ctrl+k")
				var parts = hotkey.Split('+');
				// Only "modifier+key" with exactly one '+' is used; "ctrl+k" gives modifier "ctrl"
				// and key "k". Entries like "k" or "ctrl+shift+k" are skipped silently.
				if (parts.Length == 2)
				{
					var modifier = parts[0];
					var key = parts[1];
					await HotkeyService.RegisterHotkeyAsync(key, modifier, action);
				}
			}
		}
	}

	/// <summary>
	/// Must mirror RegisterHotkeys key for key. It reads the current parameters, so changing either
	/// method means changing both.
	/// </summary>
	public async ValueTask DisposeAsync()
	{
		// An exception caught below stops any unregistrations still left in the sequence.
		try
		{
			// Unregister all hotkeys
			if (OnSave != null)
				await HotkeyService.UnregisterHotkeyAsync("s", "ctrl");

			if (OnCancel != null)
				await HotkeyService.UnregisterHotkeyAsync("escape", "");

			if (OnDelete != null)
				await HotkeyService.UnregisterHotkeyAsync("delete", "ctrl");

			if (OnSearch != null)
				await HotkeyService.UnregisterHotkeyAsync("f", "ctrl");

			if (OnNew != null)
				await HotkeyService.UnregisterHotkeyAsync("n", "ctrl");

			if (CustomHotkeys != null)
			{
				foreach (var (hotkey, _) in CustomHotkeys)
				{
					var parts = hotkey.Split('+');
					// Uses the same one-'+' split as registration, so only entries that were
					// registered are unregistered.
					if (parts.Length == 2)
					{
						var modifier = parts[0];
						var key = parts[1];
						await HotkeyService.UnregisterHotkeyAsync(key, modifier);
					}
				}
			}
		}
		catch (JSDisconnectedException)
		{
			// Circuit is disconnected, safe to ignore during disposal
		}
		catch (JSException ex) when (ex.Message.Contains("does not exist") || ex.Message.Contains("disposed"))
		{
			// Circuit or JS runtime is disconnected/disposed, safe to ignore during disposal
		}
		catch (ObjectDisposedException)
		{
			// Component already disposed, ignore
		}
	}
}
