using Syrilix.Shared.Serialization;

namespace Syrilix.Shared.Models.Tenancy;

/// <summary>
/// Configuración SMTP para envío de emails.
/// </summary>
public record SmtpSettingsDto
{
    /// <summary>
    /// Si está habilitado el envío de SMTP.
    /// </summary>
    public bool Enabled { get; init; }

    /// <summary>
    /// Host del servidor SMTP (ej: smtp.gmail.com).
    /// </summary>
    public string? Host { get; init; }

    /// <summary>
    /// Puerto SMTP (ej: 587, 465).
    /// </summary>
    public int Port { get; init; } = 587;

    /// <summary>
    /// Usuario o email para autenticación SMTP.
    /// </summary>
    public string? User { get; init; }

    /// <summary>
    /// Contraseña o App Password para autenticación SMTP.
    /// </summary>
    [Sensitive]
    public string? Password { get; init; }

    /// <summary>
    /// Si debe usarse SSL/TLS explícito.
    /// </summary>
    public bool EnableSsl { get; init; } = true;

    /// <summary>
    /// Correo de origen que aparecerá en los recibos y alertas.
    /// </summary>
    public string? FromEmail { get; init; }

    /// <summary>
    /// Nombre de origen que aparecerá en los recibos y alertas.
    /// </summary>
    public string? FromName { get; init; }
}
