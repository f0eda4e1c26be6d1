/*
 * Filters each log entry by a minimum level and by a rule for the RenderTree category, formats the
 * entries that pass, and hands them to CrashReporter.Log with their category name.
 */
using Microsoft.Extensions.Logging;

namespace Syrilix.ERP.Desk.Services.Logging
{
    public sealed class FileLogger : ILogger
    {
        private readonly string _categoryName;
        private readonly LogLevel _minLevel;

        public FileLogger(string categoryName, LogLevel minLevel = LogLevel.Information)
        {
            _categoryName = categoryName;
            _minLevel = minLevel;
        }

        /// <summary>
        /// Scopes are not supported, so scope state never reaches the output.
        /// </summary>
        public IDisposable? BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel)
        {
            // If the minimum is None, every level is below it or equal to None, so nothing is
            // logged.
            if (logLevel < _minLevel || logLevel == LogLevel.None)
            {
                return false;
            }
            // Silencia el flooding de RenderTree en Debug/Trace, manteniendo errores
            if (_categoryName.StartsWith("Microsoft.AspNetCore.Components.RenderTree", StringComparison.OrdinalIgnoreCase)
                && logLevel < LogLevel.Warning)
            {
                // A Debug entry from a category beginning with that prefix is dropped here, but
                // its Warning or Error entries pass.
                return false;
            }
            return true;
        }

        public void Log<TState>(
            LogLevel logLevel,
            EventId eventId,
            TState state,
            Exception? exception,
            Func<TState, Exception?, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            string message = formatter(state, exception);
            // An entry with an empty message is still written when it carries an exception.
            if (string.IsNullOrEmpty(message) && exception is null)
            {
                return;
            }

            CrashReporter.Log(logLevel, _categoryName, message, exception);
        }
    }
}
