/*
 * Holds the UI theme choice and the content container width. Both are loaded from MAUI Preferences
 * in the constructor and each is written back whenever it changes. ToggleTheme, SetTheme and
 * SetContainerMaxWidth all assign through the properties, so saving and the change events happen
 * in one place. Errors reading or writing preferences are swallowed, and the in-memory value stays
 * authoritative for the session.
 */
namespace Syrilix.ERP.Client.Services;

public class SettingsService
{
    public const string DarkModeKey = "syrilix_erp_dark_mode";
    public const string ContainerMaxWidthKey = "syrilix_erp_container_max_width";
    private bool _isDarkMode;
    private MudBlazor.MaxWidth _containerMaxWidth;

    public SettingsService()
    {
        _isDarkMode = LoadSavedDarkMode();
        _containerMaxWidth = LoadSavedContainerMaxWidth();
    }

    public bool IsDarkMode
    {
        get => _isDarkMode;
        set
        {
            // Saving and notifying happen only on a real change, so assigning the current value
            // does nothing and wakes no subscribers. The new value is saved before OnThemeChanged
            // fires.
            if (_isDarkMode != value)
            {
                _isDarkMode = value;
                SaveDarkMode(value);
                OnThemeChanged?.Invoke();
            }
        }
    }

    public MudBlazor.MaxWidth ContainerMaxWidth
    {
        get => _containerMaxWidth;
        set
        {
            if (_containerMaxWidth != value)
            {
                _containerMaxWidth = value;
                SaveContainerMaxWidth(value);
                OnResolutionChanged?.Invoke();
            }
        }
    }

    public event Action? OnThemeChanged;
    public event Action? OnResolutionChanged;

    public void ToggleTheme()
    {
        IsDarkMode = !IsDarkMode;
    }

    public void SetTheme(bool isDarkMode)
    {
        IsDarkMode = isDarkMode;
    }

    public void SetContainerMaxWidth(MudBlazor.MaxWidth maxWidth)
    {
        ContainerMaxWidth = maxWidth;
    }

    private static bool LoadSavedDarkMode()
    {
        try
        {
            // Dark mode is the default both when no value is stored and when reading fails.
            return Microsoft.Maui.Storage.Preferences.Default.Get(DarkModeKey, true);
        }
        catch
        {
            return true;
        }
    }

    private static MudBlazor.MaxWidth LoadSavedContainerMaxWidth()
    {
        try
        {
            // The width is stored as the enum member name, written with ToString and read back
            // with Enum.TryParse. A missing, unparsable or unreadable value falls back to
            // MaxWidth.False.
            var savedResolution = Microsoft.Maui.Storage.Preferences.Default.Get(ContainerMaxWidthKey, MudBlazor.MaxWidth.False.ToString());
            if (Enum.TryParse<MudBlazor.MaxWidth>(savedResolution, out var maxWidth))
            {
                return maxWidth;
            }
        }
        catch
        {
            // Ignorar errores al leer de Preferences
        }
        return MudBlazor.MaxWidth.False;
    }

    private static void SaveDarkMode(bool isDark)
    {
        try
        {
            Microsoft.Maui.Storage.Preferences.Default.Set(DarkModeKey, isDark);
        }
        catch
        {
            // Ignorar errores al guardar en Preferences
        }
    }

    private static void SaveContainerMaxWidth(MudBlazor.MaxWidth maxWidth)
    {
        try
        {
            Microsoft.Maui.Storage.Preferences.Default.Set(ContainerMaxWidthKey, maxWidth.ToString());
        }
        catch
        {
            // Ignorar errores al guardar en Preferences
        }
    }
}
