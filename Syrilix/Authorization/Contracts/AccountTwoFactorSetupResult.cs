namespace Syrilix.Authorization.Contracts;

/// <summary>
/// Resultado detallado para la configuración inicial de 2FA de un usuario.
/// </summary>
/// <param name="IsSuccess">Indica si la operación fue exitosa.</param>
/// <param name="Message">Mensaje descriptivo del resultado.</param>
/// <param name="Data">Datos técnicos para la vinculación (Secreto y QR).</param>
public sealed record AccountTwoFactorSetupResult(
    bool IsSuccess,
    string Message,
    TwoFactorSetupResponse? Data = null)
{
    /// <summary>
    /// Crea una instancia de resultado exitoso para la configuración de 2FA.
    /// </summary>
    /// <param name="data">Datos técnicos generados.</param>
    /// <param name="message">Mensaje de éxito (por defecto: "Configuración de 2FA iniciada.").</param>
    /// <returns>Resultado exitoso.</returns>
    public static AccountTwoFactorSetupResult Success(TwoFactorSetupResponse data, string message = "Configuración de 2FA iniciada.") => new(true, message, data);

    /// <summary>
    /// Crea una instancia de resultado fallido para la configuración de 2FA.
    /// </summary>
    /// <param name="errorMessage">Detalle del error.</param>
    /// <returns>Resultado fallido.</returns>
    public static AccountTwoFactorSetupResult Fail(string errorMessage) => new(false, errorMessage);
}
