namespace Syrilix.Authorization.Contracts;

/// <summary>
/// Fuente única de verdad para las reglas de contraseñas en todo el sistema.
/// Evita que backend, frontend y puntos de entrada dupliquen las reglas.
/// </summary>
public static class PasswordPolicy
{
    /// <summary>
    /// Longitud mínima requerida para la contraseña.
    /// </summary>
    public const int MinimumLength = 8;

    /// <summary>
    /// Requerimientos descritos en formato de usuario final.
    /// </summary>
    public const string Description = "Mínimo 8 caracteres, al menos una mayúscula, una minúscula, un número y un caracter especial (ej. !#$%).";

    /// <summary>
    /// Valida las reglas de complejidad de la contraseña.
    /// </summary>
    /// <param name="password">Contraseña a validar.</param>
    /// <returns>Mensaje de error o null si la contraseña es válida.</returns>
    public static string? Validate(string? password)
    {
        // This runs first so later checks never touch null. Whitespace-only input gets past this
        // check and fails a later rule.
        if (string.IsNullOrEmpty(password))
        {
            return "La contraseña es requerida.";
        }

        // Length counts UTF-16 code units, so a surrogate pair counts as two characters.
        if (password.Length < MinimumLength)
        {
            return $"Debe tener al menos {MinimumLength} caracteres.";
        }

        // The check is Unicode-aware, so letters such as "Ñ" count as uppercase.
        if (!password.Any(char.IsUpper))
        {
            return "Debe incluir al menos una mayúscula.";
        }

        if (!password.Any(char.IsLower))
        {
            return "Debe incluir al menos una minúscula.";
        }

        if (!password.Any(char.IsDigit))
        {
            return "Debe incluir al menos un número.";
        }

        // Any character that is not a letter or digit counts as special, including spaces and
        // accented punctuation.
        if (!password.Any(c => !char.IsLetterOrDigit(c)))
        {
            return "Debe incluir al menos un caracter especial.";
        }

        // Only the first failing rule is reported. Null means valid, and IsValid depends on that.
        return null;
    }

    /// <summary>
    /// Comprueba si la contraseña cumple las reglas de complejidad.
    /// </summary>
    /// <param name="password">Contraseña a validar.</param>
    /// <returns>True si es válida.</returns>
    public static bool IsValid(string? password) => Validate(password) is null;
}
