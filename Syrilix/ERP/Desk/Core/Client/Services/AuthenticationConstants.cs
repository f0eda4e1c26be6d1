namespace Syrilix.ERP.Desk.Core.Client.Services;

/// <summary>
/// Nombres de los encabezados HTTP de inquilino que el cliente adjunta a cada solicitud.
/// </summary>
public static class AuthenticationConstants
{
    /// <summary>Código del inquilino activo.</summary>
    public const string TenantCodeHeader = "X-Tenant-Code";

    /// <summary>Inquilino destino de una sesión de suplantación administrativa.</summary>
    public const string ImpersonationCodeHeader = "X-Impersonation-Code";
}
