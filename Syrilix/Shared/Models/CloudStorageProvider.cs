namespace Syrilix.Shared.Models;

/// <summary>
/// Proveedores de almacenamiento cloud disponibles para la plataforma.
/// LocalServer es el valor por defecto — todos los tenants heredan LocalServer hasta que
/// el administrador complete el flujo OAuth2 con el proveedor correspondiente.
/// </summary>
public enum CloudStorageProvider
{
    /// <summary>
    /// Zero is the enum default, so an unset value means LocalServer.
    /// </summary>
    LocalServer        = 0,
    GoogleCloudStorage = 1,
    GoogleDrive        = 2,
    AwsS3              = 3,
    CloudflareR2       = 4,
    AzureBlobStorage   = 5,
}
