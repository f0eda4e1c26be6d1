/*
 * Removes files and shortcuts left by an earlier client once the app runs from an
 * installer-managed folder. It acts only when the running directory holds Syrilix.ERP.Desk.exe and
 * either its parent has Update.exe or it has sq.version. It then deletes the old executables and
 * removes or repoints desktop, Start menu and pinned taskbar shortcuts that use the old names or
 * targets. It also writes a canonical shortcut to the current executable. Shortcuts are read and
 * written through the WScript.Shell COM object by late binding, and every step catches its own
 * errors.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Syrilix.ERP.Desk.WinUI;

/// <summary>
/// One-time cleanup for legacy split-install artifacts from older split/legacy-Blazor client versions.
/// Removes stale *Blazor* files and legacy shortcuts without touching the Velopack-managed Current environment.
/// </summary>
internal static class LegacyClientMigrationHelper
{
    /// <summary>
    /// Shortcut names from the earlier client; each scanned folder is checked for these exact file
    /// names, and pinned taskbar entries are compared against them case-insensitively.
    /// </summary>
    private static readonly string[] LegacyShortcutNames =
    {
        "Syrilix Core ERP.lnk",
        "Syrilix ERP.lnk",
        "Syrilix.ERP.Blazor.lnk"
    };

    /// <summary>
    /// Detects split installs by the sibling Current folder + Update.exe marker and repairs stale hooks.
    /// </summary>
    public static void CleanupLegacyClientArtifacts()
    {
        try
        {
            // Trailing separators are trimmed so that GetParent returns the folder above; for
            // "C:\App\current\" it would otherwise return "C:\App\current" itself.
            var currentDir = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var currentExePath = Path.Combine(currentDir, "Syrilix.ERP.Desk.exe");

            var rootInstallDirInfo = Directory.GetParent(currentDir);
            // Without a parent folder or the expected executable, this is not the installer layout
            // and nothing is changed.
            if (rootInstallDirInfo == null || !File.Exists(currentExePath))
            {
                return;
            }

            var rootInstallDir = rootInstallDirInfo.FullName;
            // Either marker on its own is enough.
            var hasSplitMarkers = File.Exists(Path.Combine(rootInstallDir, "Update.exe"))
                                  || File.Exists(Path.Combine(currentDir, "sq.version"));
            if (!hasSplitMarkers)
            {
                return;
            }

            // 1) Delete stale Blazor executables and loose old root-install files/folders.
            CleanupLegacyFiles(rootInstallDir, currentDir);

            // 2) Fix shortcuts / pinned taskbar items that still point to deleted Blazor targets.
            MigrateClientShortcuts(currentDir, currentExePath);
        }
        catch
        {
            // Best effort cleanup should never crash startup.
        }
    }

    private static void CleanupLegacyFiles(string rootInstallDir, string currentDir)
    {
        // The old executables were placed in the install root, one level above the current folder.
        var legacyFiles = new[]
        {
            Path.Combine(rootInstallDir, "Syrilix Core ERP.exe"),
            Path.Combine(rootInstallDir, "Syrilix.ERP.Blazor.exe")
        };

        foreach (var filePath in legacyFiles)
        {
            TryDeleteFile(filePath);
        }

        try
        {
            // Deletes each top-level file in the current folder whose name starts with
            // "Syrilix.ERP.Blazor."; an enumeration error abandons only this step.
            foreach (var filePath in Directory.EnumerateFiles(currentDir, "Syrilix.ERP.Blazor.*", SearchOption.TopDirectoryOnly))
            {
                TryDeleteFile(filePath);
            }
        }
        catch
        {
            // Ignore directory enumeration issues.
        }
    }

    private static void MigrateClientShortcuts(string currentDir, string currentExePath)
    {
        // Null when the ProgID is not registered, in which case all shortcut migration is skipped.
        var shellType = Type.GetTypeFromProgID("WScript.Shell");
        if (shellType == null)
        {
            return;
        }

        var shell = Activator.CreateInstance(shellType);
        if (shell == null)
        {
            return;
        }

        var iconPath = Path.Combine(currentDir, "syrilix_icon.ico");
        // Falls back to the executable's own icon when the .ico file is missing.
        if (!File.Exists(iconPath))
        {
            iconPath = currentExePath;
        }

        // Empty or missing special folders are dropped, and duplicates are removed
        // case-insensitively so no folder is processed twice.
        var scanRoots = new[]
        {
            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
            Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory),
            Environment.GetFolderPath(Environment.SpecialFolder.Programs),
            Environment.GetFolderPath(Environment.SpecialFolder.StartMenu)
        }.Where(static folder => !string.IsNullOrWhiteSpace(folder) && Directory.Exists(folder!))
         .Distinct(StringComparer.OrdinalIgnoreCase)
         .Select(static folder => folder!)
         .ToArray();

        foreach (var scanRoot in scanRoots)
        {
            // Records whether this folder lost a shortcut, which decides below whether a canonical
            // one is written here.
            var removedLegacyNamedShortcut = false;

            foreach (var shortcutName in LegacyShortcutNames)
            {
                var legacyPath = Path.Combine(scanRoot, shortcutName);
                if (!File.Exists(legacyPath))
                {
                    continue;
                }

                TryDeleteFile(legacyPath);
                removedLegacyNamedShortcut = true;
            }

            // Catch odd shortcut names that still point to a deleted Blazor exe.
            try
            {
                // The canonical "Syrilix ERP Desk.lnk" also matches this pattern but is kept,
                // because its target is not a legacy one.
                foreach (var lnkPath in Directory.EnumerateFiles(scanRoot, "*Syrilix*.lnk", SearchOption.TopDirectoryOnly))
                {
                    var target = GetShortcutTarget(shellType, shell, lnkPath);
                    if (!IsLegacyTarget(target))
                    {
                        continue;
                    }

                    TryDeleteFile(lnkPath);
                    removedLegacyNamedShortcut = true;
                }
            }
            catch
            {
                // Ignore shortcut enumeration issues.
            }

            // Only the per-user desktop and programs folders always get a canonical shortcut; the
            // common desktop and the Start menu get one only after a removal.
            var isDesktopRoot = string.Equals(scanRoot, Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), StringComparison.OrdinalIgnoreCase);
            var isProgramsRoot = string.Equals(scanRoot, Environment.GetFolderPath(Environment.SpecialFolder.Programs), StringComparison.OrdinalIgnoreCase);

            // Restore a canonical shortcut where legacy ones were cleaned up, and always keep one on the desktop and in programs.
            if (removedLegacyNamedShortcut || isDesktopRoot || isProgramsRoot)
            {
                // Overwrites any existing shortcut with this name, so a later run simply rewrites
                // it.
                var canonicalShortcutPath = Path.Combine(scanRoot, "Syrilix ERP Desk.lnk");
                CreateOrUpdateShortcut(shellType, shell, canonicalShortcutPath, currentExePath, currentDir, iconPath);
            }
        }

        // Repair pinned taskbar items (including the "Item 2.lnk" style entries) if they still point at Blazor.
        var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        if (string.IsNullOrWhiteSpace(appDataPath))
        {
            return;
        }

        // This is the per-user folder where Windows keeps pinned taskbar shortcuts.
        var taskbarPinnedDir = Path.Combine(appDataPath, "Microsoft", "Internet Explorer", "Quick Launch", "User Pinned", "TaskBar");
        if (!Directory.Exists(taskbarPinnedDir))
        {
            return;
        }

        try
        {
            foreach (var lnkPath in Directory.EnumerateFiles(taskbarPinnedDir, "*.lnk", SearchOption.TopDirectoryOnly))
            {
                var fileName = Path.GetFileName(lnkPath);
                var target = GetShortcutTarget(shellType, shell, lnkPath);
                var isLegacyTarget = IsLegacyTarget(target);
                var hasLegacyName = LegacyShortcutNames.Contains(fileName, StringComparer.OrdinalIgnoreCase);

                // Pinned items are repointed in place rather than deleted, so the pin itself
                // remains.
                if (!isLegacyTarget && !hasLegacyName)
                {
                    continue;
                }

                // Repoint pinned items that target or are named after the legacy client.
                CreateOrUpdateShortcut(shellType, shell, lnkPath, currentExePath, currentDir, iconPath);
            }
        }
        catch
        {
            // Ignore taskbar pinned enumeration issues.
        }
    }

    private static bool IsLegacyTarget(string? targetPath)
    {
        if (string.IsNullOrWhiteSpace(targetPath))
        {
            return false;
        }

        // A case-insensitive suffix match, so either old executable counts as legacy no matter
        // which folder holds it.
        return targetPath.EndsWith("Syrilix.ERP.Blazor.exe", StringComparison.OrdinalIgnoreCase)
               || targetPath.EndsWith("Syrilix Core ERP.exe", StringComparison.OrdinalIgnoreCase);
    }

    private static string? GetShortcutTarget(Type shellType, object shell, string lnkPath)
    {
        try
        {
            // CreateShortcut opens the existing .lnk at this path; any failure returns null, which
            // IsLegacyTarget treats as not legacy.
            var shortcut = shellType.InvokeMember(
                "CreateShortcut",
                BindingFlags.InvokeMethod,
                null,
                shell,
                new object[] { lnkPath });

            if (shortcut == null)
            {
                return null;
            }

            return shortcut.GetType().InvokeMember(
                "TargetPath",
                BindingFlags.GetProperty,
                null,
                shortcut,
                null) as string;
        }
        catch
        {
            return null;
        }
    }

    private static void CreateOrUpdateShortcut(
        Type shellType,
        object shell,
        string lnkPath,
        string targetExePath,
        string workingDir,
        string iconPath)
    {
        try
        {
            // For an existing path this loads that shortcut, and for a new path it starts a blank
            // one; nothing is written to disk until Save.
            var shortcut = shellType.InvokeMember(
                "CreateShortcut",
                BindingFlags.InvokeMethod,
                null,
                shell,
                new object[] { lnkPath });

            if (shortcut == null)
            {
                return;
            }

            var shortcutType = shortcut.GetType();
            shortcutType.InvokeMember("TargetPath", BindingFlags.SetProperty, null, shortcut, new object[] { targetExePath });
            shortcutType.InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, shortcut, new object[] { workingDir });
            shortcutType.InvokeMember("Description", BindingFlags.SetProperty, null, shortcut, new object[] { "Syrilix ERP Desk" });
            // ",0" selects the first icon in the file.
            shortcutType.InvokeMember("IconLocation", BindingFlags.SetProperty, null, shortcut, new object[] { iconPath + ",0" });
            shortcutType.InvokeMember("Save", BindingFlags.InvokeMethod, null, shortcut, null);
        }
        catch
        {
            // Shortcut maintenance should never block startup.
        }
    }

    private static void TryDeleteFile(string path)
    {
        try
        {
            // Missing files are skipped, and locked or protected files are left in place without
            // error.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        catch
        {
            // Ignore locked/in-use files.
        }
    }
}
