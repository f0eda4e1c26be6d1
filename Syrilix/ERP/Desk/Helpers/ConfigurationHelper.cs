/*
 * Builds the desktop app's configuration in layers, where each later source overrides keys from
 * earlier ones. The layers are appsettings.json from the executable directory or its embedded
 * copy, then the environment-specific file or its embedded copy, then environment variables. A
 * .env file beside the executable is loaded into process environment variables first, so its
 * values can set the environment name and also win in the final layer. The embedded
 * appsettings.json is written to disk when the file is missing, or replaces the disk copy when its
 * ConfigVersion is newer.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Versioning;
using System.Text.Json;

namespace Syrilix.ERP.Desk.Helpers;

/// <summary>
/// Helper for loading and managing application configuration.
/// Implements a Layered Configuration Strategy (Embedded -> External -> Environment Variables).
/// </summary>
public static class ConfigurationHelper
{
    /// <summary>
    /// Initializes application settings from embedded resources and external files.
    /// </summary>
    /// <param name="builder">The MAUI app builder.</param>
    public static void InitializeAppSettings(this IHostApplicationBuilder builder)
    {
        var assembly = typeof(ConfigurationHelper).Assembly;
        var assemblyName = "Syrilix.ERP.Desk.appsettings.json";
        var executableDirectory = AppContext.BaseDirectory;

        // Must run before the environment name is read and before AddEnvironmentVariables, so .env
        // values count in both.
        LoadEnvFile(executableDirectory);

        var appSettingsPath = Path.Combine(executableDirectory, "appsettings.json");

        // On first run the embedded defaults are extracted; if the directory is not writable the
        // file stays missing and the embedded stream is read further down.
        if (!File.Exists(appSettingsPath))
        {
            using var stream = assembly.GetManifestResourceStream(assemblyName);
            if (stream != null)
            {
                try
                {
                    using var fileStream = File.Create(appSettingsPath);
                    stream.CopyTo(fileStream);
                }
                catch (UnauthorizedAccessException)
                {
                    // Directory not writable; the embedded resource is used below
                }
                catch (IOException)
                {
                    // Directory not writable; the embedded resource is used below
                }
            }
        }
        else
        {
            // An existing file is replaced only when the embedded ConfigVersion is newer than the
            // one on disk.
            TryUpdateConfigFile(assembly, assemblyName, appSettingsPath, executableDirectory);
        }

        var environmentName = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");
        // An empty or unset name falls back to "Production".
        if (string.IsNullOrEmpty(environmentName))
        {
            // Fallback: If ASPNETCORE_ENVIRONMENT isn't set, default to "Production" to ensure
            // appsettings.Production.json is loaded instead of missing files.
            environmentName = "Production";
        }

        // Also exposes the resolved environment name under the "EnvironmentName" key.
        builder.Configuration["EnvironmentName"] = environmentName;

        if (File.Exists(appSettingsPath))
        {
            // Marked as required because its existence was just checked.
            builder.Configuration.AddJsonFile(appSettingsPath, optional: false, reloadOnChange: false);
        }
        else
        {
            // Uses the embedded defaults when extraction did not produce a file.
            using var stream = assembly.GetManifestResourceStream(assemblyName);
            if (stream != null)
            {
                builder.Configuration.AddJsonStream(stream);
            }
        }

        var envSettingsFileName = $"appsettings.{environmentName}.json";
        var envSettingsPath = Path.Combine(executableDirectory, envSettingsFileName);

        if (File.Exists(envSettingsPath))
        {
            // The file on disk takes priority over the embedded resource; only one of the two is
            // ever added.
            builder.Configuration.AddJsonFile(envSettingsPath, optional: true, reloadOnChange: false);
        }
        else
        {
            // For example, "Syrilix.ERP.Desk." plus "appsettings.Production.json" gives
            // "Syrilix.ERP.Desk.appsettings.Production.json".
            var embeddedEnvResource = $"{assemblyName.Replace("appsettings.json", "")}{envSettingsFileName}";
            using var stream = assembly.GetManifestResourceStream(embeddedEnvResource);
            if (stream != null)
            {
                builder.Configuration.AddJsonStream(stream);
            }
        }

        // Added last, so any environment variable, including those set from .env, overrides JSON
        // keys.
        builder.Configuration.AddEnvironmentVariables();
    }

    private static void LoadEnvFile(string directory)
    {
        var envPath = Path.Combine(directory, ".env");
        if (!File.Exists(envPath))
        {
            return;
        }

        try
        {
            // Any read error stops processing without notice, and variables already set stay set.
            var lines = File.ReadAllLines(envPath);
            foreach (var line in lines)
            {
                var trimmedLine = line.Trim();
                // Blank lines and lines starting with '#' are skipped.
                if (string.IsNullOrEmpty(trimmedLine) || trimmedLine.StartsWith('#'))
                {
                    continue;
                }

                // Splits on the first '=' only, so "A=b=c" sets A to "b=c"; lines with no '=' are
                // ignored.
                var parts = trimmedLine.Split('=', 2);
                if (parts.Length == 2)
                {
                    var key = parts[0].Trim();
                    var value = parts[1].Trim();

                    if (string.IsNullOrEmpty(key))
                    {
                        continue;
                    }

                    // Remove quotes if present
                    if (value.Length >= 2)
                    {
                        if ((value.StartsWith('"') && value.EndsWith('"')) ||
                            (value.StartsWith('\'') && value.EndsWith('\'')))
                        {
                            // Strips one matching pair of quotes, so "'abc'" becomes abc; a value
                            // of a single quote character is kept because the length must be at
                            // least 2.
                            value = value[1..^1];
                        }
                    }

                    // Handle common escaped characters (e.g. \n)
                    value = value.Replace("\\n", "\n");

                    // Sets the variable for this process only, so nothing is saved to the user or
                    // machine environment.
                    Environment.SetEnvironmentVariable(key, value, EnvironmentVariableTarget.Process);
                }
            }
        }
        catch
        {
            // Ignore malformed .env files
        }
    }

    private static void TryUpdateConfigFile(Assembly assembly, string resourceName, string appSettingsPath, string backupDirectory)
    {
        try
        {
            string? embeddedVersion = null;
            string? currentVersion = null;

            using (var resourceStream = assembly.GetManifestResourceStream(resourceName))
            {
                if (resourceStream != null)
                {
                    using var reader = new StreamReader(resourceStream);
                    using var embeddedJson = JsonDocument.Parse(reader.ReadToEnd());
                    if (embeddedJson.RootElement.TryGetProperty("ConfigVersion", out var embeddedElement))
                    {
                        embeddedVersion = embeddedElement.GetString();
                    }
                }
            }

            // If ConfigVersion is missing here, the file is left as is; if it is not a string,
            // GetString throws and the catch below leaves the file as is.
            using (var currentJson = JsonDocument.Parse(File.ReadAllText(appSettingsPath)))
            {
                if (currentJson.RootElement.TryGetProperty("ConfigVersion", out var currentElement))
                {
                    currentVersion = currentElement.GetString();
                }
            }

            // Replacement needs both versions present and parseable by Version; the comparison is
            // numeric per component, so "1.10" counts as newer than "1.2".
            if (currentVersion != null && embeddedVersion != null && Version.TryParse(currentVersion, out var curV) && Version.TryParse(embeddedVersion, out var embV))
            {
                if (embV > curV)
                {
                    // Backup existing config
                    var backupPath = Path.Combine(backupDirectory, $"appsettings.backup.{DateTime.Now:yyyyMMddHHmmss}.json");
                    // The backup name includes the local time in yyyyMMddHHmmss format, and an
                    // existing backup with the same name is overwritten.
                    File.Copy(appSettingsPath, backupPath, true);

                    // Overwrite with embedded
                    using var stream = assembly.GetManifestResourceStream(resourceName);
                    using var fileStream = File.Create(appSettingsPath);
                    stream?.CopyTo(fileStream);
                }
            }
        }
        catch
        {
            // Fail silently to avoid blocking app startup
        }
    }
}
