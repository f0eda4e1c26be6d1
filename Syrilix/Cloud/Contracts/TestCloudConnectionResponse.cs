using System;

namespace Syrilix.Cloud.Contracts;

/// <summary>
/// Respuesta de prueba de conexión a la nube.
/// </summary>
public class TestCloudConnectionResponse
{
    /// <summary>
    /// Indica si la conexión fue exitosa.
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    /// Mensaje descriptivo del resultado o latencia.
    /// </summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// Fecha y hora en que se realizó la prueba.
    /// </summary>
    public DateTime VerifiedAt { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Fecha en que se probó.
    /// </summary>
    public DateTime TestedAt
    {
        // TestedAt has no storage of its own; it reads VerifiedAt.
        get
        {
            return VerifiedAt;
        }
        // Setting TestedAt overwrites VerifiedAt. A JSON payload with both ends up with whichever
        // was applied last.
        set
        {
            VerifiedAt = value;
        }
    }
}
