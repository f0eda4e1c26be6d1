namespace Syrilix.ERP.Client.Services;

using System.IO;
using Microsoft.Maui.Storage;

/// <summary>
/// Shared connection mode lets several LiteDatabase instances use one file. Upgrade=true converts
/// older-format database files when they are opened.
/// </summary>
public static class LiteDbDatabaseFactory
{
    /// <summary>Nombre del archivo de base de datos local</summary>
    private const string DatabaseFilename = "SyrilixLocal.db";

    /// <summary>
    /// Ruta completa al archivo de base de datos en el filesystem de la app
    /// </summary>
    public static string DatabasePath =>
        Path.Combine(FileSystem.AppDataDirectory, DatabaseFilename);

    /// <summary>
    /// Connection string para LiteDB
    /// </summary>
    public static string ConnectionString =>
        $"Filename={DatabasePath};Connection=shared;Upgrade=true";
}
