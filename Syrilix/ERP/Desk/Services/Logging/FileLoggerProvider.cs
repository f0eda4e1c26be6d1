/*
 * Creates one FileLogger per category, and every logger shares the minimum level given to the
 * constructor.
 */
using Microsoft.Extensions.Logging;

namespace Syrilix.ERP.Desk.Services.Logging
{
    public sealed class FileLoggerProvider : ILoggerProvider
    {
        private readonly LogLevel _minLevel;

        public FileLoggerProvider(LogLevel minLevel = LogLevel.Information)
        {
            _minLevel = minLevel;
        }

        public ILogger CreateLogger(string categoryName) => new FileLogger(categoryName, _minLevel);

        /// <summary>
        /// The provider holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
