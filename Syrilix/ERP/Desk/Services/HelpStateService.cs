/*
 * Holds the open flag, topic and title of a help panel shared across the app, and raises OnChange
 * after every call that changes them so subscribers can re-render. CurrentFilePath turns the
 * stored topic into a markdown path under "help/".
 */
namespace Syrilix.ERP.Desk.Services
{
    /// <summary>
    /// Gestiona el estado global del panel de ayuda contextual (QuickHelp).
    /// Permite abrir y cerrar el panel desde cualquier lugar de la aplicación.
    /// </summary>
    public class HelpStateService
    {
        public bool IsOpen { get; private set; }
        public string CurrentTopic { get; private set; } = "index";
        public string? CurrentTitle { get; private set; }

        /// <summary>
        /// Example: OpenHelp("/ventas/facturas") stores "ventas/facturas", which gives
        /// "help/ventas/facturas.md". "help/index.MD" is returned unchanged, and a blank topic
        /// gives "help/index.md".
        /// </summary>
        public string CurrentFilePath 
        {
            get
            {
                string topic = string.IsNullOrWhiteSpace(CurrentTopic) ? "index" : CurrentTopic.Trim().TrimStart('/');
                if (!topic.EndsWith(".md", StringComparison.OrdinalIgnoreCase))
                {
                    topic += ".md";
                }
                if (!topic.StartsWith("help/", StringComparison.OrdinalIgnoreCase))
                {
                    return $"help/{topic}";
                }
                return topic;
            }
        }

        public event Action? OnChange;

        public void OpenHelp(string topic, string? title = null)
        {
            CurrentTopic = string.IsNullOrWhiteSpace(topic) ? "index" : topic.Trim().TrimStart('/');
            CurrentTitle = title;
            IsOpen = true;
            NotifyStateChanged();
        }

        public void CloseHelp()
        {
            IsOpen = false;
            NotifyStateChanged();
        }

        /// <summary>
        /// Only flips visibility; the last topic and title are kept, so reopening shows the same
        /// page.
        /// </summary>
        public void ToggleHelp()
        {
            IsOpen = !IsOpen;
            NotifyStateChanged();
        }

        private void NotifyStateChanged() => OnChange?.Invoke();
    }
}
