namespace Syrilix.Authorization.Contracts;

/// <summary>
/// Resultado básico de las operaciones de seguridad de cuentas.
/// </summary>
/// <param name="IsSuccess">Indica si la operación fue exitosa.</param>
/// <param name="Message">Mensaje descriptivo del resultado.</param>
public readonly record struct AccountSecurityResult(bool IsSuccess, string Message)
{
    /// <summary>
    /// Crea un resultado de operación exitosa.
    /// </summary>
    /// <param name="message">Mensaje de confirmación.</param>
    /// <returns>Resultado exitoso.</returns>
    public static AccountSecurityResult Success(string message = "") => new(true, message);

    /// <summary>
    /// Crea un resultado de operación fallida.
    /// </summary>
    /// <param name="errorMessage">Detalle del error.</param>
    /// <returns>Resultado fallido.</returns>
    public static AccountSecurityResult Fail(string errorMessage) => new(false, errorMessage);
}
