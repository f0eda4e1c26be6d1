namespace Syrilix.ERP.Desk.Core.Client.Services;

/// <summary>
/// Dirección base de la API del ERP (ApiSettings:ErpApiUrl), fijada al registrar los servicios.
/// </summary>
public static class ApiEndpoints
{
    /// <summary>
    /// Null before registration and whenever ApiSettings:ErpApiUrl is absent.
    /// </summary>
    public static string? BaseApiUrl { get; set; }
}
