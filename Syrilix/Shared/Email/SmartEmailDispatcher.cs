using System.Net;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Text;
using System.Text.Json;
using Syrilix.Shared.Models.Tenancy;
using Microsoft.Extensions.Configuration;

namespace Syrilix.Shared.Email;

/// <summary>
/// Despachador inteligente de emails que enruta el envío por **API HTTPS REST (Resend)**
/// o **SMTP SSL/TLS (System.Net.Mail)** de forma automática.
/// </summary>
public static class SmartEmailDispatcher
{
    /// <summary>
    /// Used only when the caller passes no HttpClient.
    /// </summary>
    private static readonly HttpClient SharedHttpClient = new() { Timeout = TimeSpan.FromSeconds(15) };
    private const string ResendApiEndpoint = "https://api.resend.com/emails";
    private const string DefaultSystemFromEmail = "no-reply@mailer.example";

    // ──────────────────────────────────────────────────────────────
    //  CONFIGURACIÓN (Secrets & Configuration binding)
    // ──────────────────────────────────────────────────────────────

    /// <summary>
    /// Resuelve la configuración SMTP de sistema desde IConfiguration
    /// (Smtp:Host/Port/Username|User/Password/EnableSsl/FromEmail|From/FromName)
    /// con fallback opcional a una sección legacy (ej. "Resend") que usa los mismos nombres de propiedad.
    /// </summary>
    /// <param name="configuration">Configuración del host que contiene la sección Smtp.</param>
    /// <param name="defaultFromName">Nombre comercial por defecto.</param>
    /// <param name="fallbackSectionPrefix">Sección legacy opcional (ej. "Resend").</param>
    /// <param name="defaultFromEmail">Remitente por defecto si no hay FromEmail, SupportEmail ni un Smtp:User con forma de email.</param>
    /// <returns>SmtpSettingsDto listo para SmartEmailDispatcher.SendAsync. Enabled=false si no hay servidor ni token de Resend.</returns>
    public static SmtpSettingsDto ResolveSystemSmtp(
        IConfiguration? configuration,
        string defaultFromName = "Syrilix Core",
        string? fallbackSectionPrefix = null,
        string defaultFromEmail = DefaultSystemFromEmail)
    {
        if (configuration is null)
        {
            return new SmtpSettingsDto { Enabled = false, FromEmail = defaultFromEmail, FromName = defaultFromName };
        }

        // Helper: busca Smtp:{key} o Smtp:{altKey} y luego la sección legacy.
        string? Get(string key, string? altKey = null)
        {
            // Lookup order is Smtp:key, Smtp:altKey, legacy:key, legacy:altKey. The first
            // non-blank value wins and is trimmed, and an all-blank result becomes null.
            string val = configuration[$"Smtp:{key}"];
            if (string.IsNullOrWhiteSpace(val) && !string.IsNullOrWhiteSpace(altKey))
                val = configuration[$"Smtp:{altKey}"];

            // Si aún no hay valor, buscar en la sección legacy (sea cual sea el prefijo)
            if (string.IsNullOrWhiteSpace(val) && !string.IsNullOrWhiteSpace(fallbackSectionPrefix))
            {
                val = configuration[$"{fallbackSectionPrefix}:{key}"];
                if (string.IsNullOrWhiteSpace(val) && !string.IsNullOrWhiteSpace(altKey))
                    val = configuration[$"{fallbackSectionPrefix}:{altKey}"];
            }

            return !string.IsNullOrWhiteSpace(val) ? val.Trim() : null;
        }

        var host = Get("Host");

        var port = Get("Port", "Port");
        // A missing, unparsable, zero or negative port falls back to 587, so "abc" and "0" both
        // give 587.
        var intPort = int.TryParse(port, out var pVal) && pVal > 0 ? pVal : 587;

        var user = Get("Username", "User");
        var pass = Get("Password");
        var sslStr = Get("EnableSsl");
        // SSL defaults to on. Only a value that parses as false (case-insensitive, e.g. "False")
        // turns it off; "no" or a missing value keep it on.
        var enableSsl = !bool.TryParse(sslStr, out var ssl) || ssl;

        // Remitente: Smtp:FromEmail (o alias Smtp:From); si falta, SupportEmail; el normalizador
        // cae al usuario SMTP (si tiene forma de email) y por último al remitente por defecto.
        var fromEmailFromConfig = Get("FromEmail", "From");
        // SupportEmail is read from the configuration root, not from Smtp or the legacy section.
        if (string.IsNullOrWhiteSpace(fromEmailFromConfig) && !string.IsNullOrWhiteSpace(configuration["SupportEmail"]))
            fromEmailFromConfig = configuration["SupportEmail"].Trim();

        var normalizedFromEmail = NormalizeFromEmail(fromEmailFromConfig, user, defaultFromEmail);

        var fromName = Get("FromName") ?? defaultFromName;

        // Habilitado si hay servidor o token de Resend.
        var enabled = !string.IsNullOrWhiteSpace(host) || IsResend(host, pass);

        // Enabled is also true with no Host when the password starts with "re_". An enabled result
        // may therefore have a null Host, and SendAsync then takes the Resend route.
        return new SmtpSettingsDto
        {
            Enabled = enabled,
            Host = host,
            Port = intPort,
            User = user,
            Password = pass,
            EnableSsl = enableSsl,
            FromEmail = normalizedFromEmail,
            FromName = fromName
        };
    }

    /// <summary>
    /// Normaliza el remitente: el FromEmail configurado si contiene '@'; si no, el usuario SMTP si contiene '@';
    /// en otro caso, el remitente por defecto.
    /// </summary>
    /// <param name="configuredFromEmail">Valor explícito de Smtp:FromEmail (o From).</param>
    /// <param name="smtpUser">Usuario SMTP, usado como fallback solo si tiene forma de email.</param>
    /// <param name="defaultFromEmail">Fallback final.</param>
    /// <returns>Remitente final para envíos.</returns>
    public static string NormalizeFromEmail(string? configuredFromEmail, string? smtpUser, string defaultFromEmail = DefaultSystemFromEmail)
    {
        // Only the presence of '@' is checked; the value is not otherwise validated. The default
        // is returned untrimmed.
        if (!string.IsNullOrWhiteSpace(configuredFromEmail) && configuredFromEmail.Contains('@'))
            return configuredFromEmail.Trim();

        if (!string.IsNullOrWhiteSpace(smtpUser) && smtpUser.Contains('@'))
            return smtpUser.Trim();

        return defaultFromEmail;
    }

    /// <summary>
    /// Detecta si la configuración corresponde a Resend por host o token API.
    /// </summary>
    public static bool IsResend(string? host, string? password)
    {
        // A blank password is never Resend, even with a resend.com host. Otherwise either a
        // case-insensitive host substring or a "re_" key prefix in any case is enough.
        if (string.IsNullOrWhiteSpace(password))
            return false;

        var h = host?.Trim();
        var p = password.Trim();

        return (!string.IsNullOrWhiteSpace(h) && h.Contains("resend.com", StringComparison.OrdinalIgnoreCase))
            || p.StartsWith("re_", StringComparison.OrdinalIgnoreCase);
    }

    // ──────────────────────────────────────────────────────────────
    //  MÉTODO PRINCIPAL (Enrutador Inteligente)
    // ──────────────────────────────────────────────────────────────

    /// <summary>
    /// Envía un mensaje de email usando Resend HTTPS si el host/token apuntan a Resend,
    /// o SMTP SSL/TLS nativo para cualquier otro proveedor.
    /// </summary>
    public static Task SendAsync(
        SmtpSettingsDto settings,
        string toEmail,
        string subject,
        string body,
        bool isHtml = true,
        HttpClient? httpClient = null,
        IEnumerable<EmailAttachmentDto>? attachments = null,
        CancellationToken ct = default)
    {
        // Null Host and Password pass through as they are. A non-positive Port becomes 587, and
        // missing sender fields get the system defaults.
        return SendAsync(
            host: settings.Host!,
            port: settings.Port > 0 ? settings.Port : 587,
            user: settings.User,
            password: settings.Password!,
            enableSsl: settings.EnableSsl,
            fromEmail: settings.FromEmail ?? DefaultSystemFromEmail,
            fromName: settings.FromName ?? "Syrilix Core",
            toEmail: toEmail,
            subject: subject,
            body: body,
            isHtml: isHtml,
            httpClient: httpClient,
            attachments: attachments,
            ct: ct);
    }

    /// <summary>
    /// Envía un email, opcionalmente con uno o varios adjuntos (PDF, docx, txt, etc.).
    /// </summary>
    public static async Task SendAsync(
        string host,
        int port,
        string? user,
        string password,
        bool enableSsl,
        string fromEmail,
        string fromName,
        string toEmail,
        string subject,
        string body,
        bool isHtml = true,
        HttpClient? httpClient = null,
        IEnumerable<EmailAttachmentDto>? attachments = null,
        CancellationToken ct = default)
    {
        var normalizedHost = host?.Trim();
        var normalizedUser = user?.Trim();
        var normalizedPass = password?.Trim();
        // The sender goes through NormalizeFromEmail again, so a fromEmail without '@' is replaced
        // by the user or the system default.
        var normalizedFrom = NormalizeFromEmail(fromEmail, normalizedUser);
        var normalizedFromName = string.IsNullOrWhiteSpace(fromName) ? "Syrilix Core" : fromName.Trim();
        var normalizedTo = toEmail.Trim();

        // The route depends only on host and password. The Resend path ignores port, user and
        // enableSsl, and it needs no host.
        if (IsResend(normalizedHost, normalizedPass))
        {
            // 🚀 USO DE API HTTPS REST OFICIAL DE RESEND (sin dependencias externas)
            await SendViaResendHttpApiAsync(
                apiKey: normalizedPass!,
                fromEmail: normalizedFrom,
                fromName: normalizedFromName,
                toEmail: normalizedTo,
                subject: subject,
                body: body,
                isHtml: isHtml,
                httpClient: httpClient ?? SharedHttpClient,
                attachments: attachments,
                ct: ct);
        }
        else
        {
            // 🚀 ENVÍO SMTP SSL/TLS, adjuntos vía System.Net.Mail.
            if (string.IsNullOrWhiteSpace(normalizedHost))
                throw new InvalidOperationException("No se ha configurado el servidor SMTP (Smtp:Host).");

            // Line breaks are removed so the subject stays a single header line: "A\r\nB" becomes
            // "AB".
            var cleanSubject = (subject ?? string.Empty)
                .Replace("\r", string.Empty)
                .Replace("\n", string.Empty)
                .Trim();

            // NormalizeFromEmail only checks for '@', so MailAddress can still throw
            // FormatException here.
            using var message = new MailMessage
            {
                From = new MailAddress(normalizedFrom, SanitizeDisplayName(normalizedFromName)),
                Subject = cleanSubject,
                Body = body,
                IsBodyHtml = isHtml
            };
            message.To.Add(new MailAddress(normalizedTo));

            var streams = new List<MemoryStream>();
            try
            {
                if (attachments is not null)
                {
                    // Attachments with empty content or a blank name are skipped silently. A blank
                    // ContentType becomes application/pdf.
                    foreach (var file in attachments.Where(a => a.Content is { Length: > 0 } && !string.IsNullOrWhiteSpace(a.FileName)))
                    {
                        var ms = new MemoryStream(file.Content);
                        streams.Add(ms);
                        message.Attachments.Add(new Attachment(
                            ms,
                            file.FileName,
                            string.IsNullOrWhiteSpace(file.ContentType) ? "application/pdf" : file.ContentType));
                    }
                }

                using var client = new SmtpClient(normalizedHost, port > 0 ? port : 587)
                {
                    EnableSsl = enableSsl,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    Timeout = 15_000
                };

                // Credentials are set only when both user and password are present; otherwise the
                // server is contacted without authentication.
                if (!string.IsNullOrWhiteSpace(normalizedUser) && !string.IsNullOrWhiteSpace(normalizedPass))
                {
                    client.Credentials = new NetworkCredential(normalizedUser, normalizedPass);
                }

                await client.SendMailAsync(message, ct);
            }
            finally
            {
                foreach (var s in streams) (s as IDisposable)?.Dispose();
            }
        }
    }

    /// <summary>
    /// Quita saltos de línea y corchetes angulares del nombre visible del remitente.
    /// </summary>
    private static string SanitizeDisplayName(string? displayName)
    {
        if (string.IsNullOrWhiteSpace(displayName))
            return string.Empty;

        return displayName
            .Replace("\r", string.Empty)
            .Replace("\n", string.Empty)
            .Replace("<", string.Empty)
            .Replace(">", string.Empty)
            .Trim();
    }

    // ──────────────────────────────────────────────────────────────
    //  INVOCACIÓN HTTPS (sin librerías externas)
    // ──────────────────────────────────────────────────────────────

    private static async Task SendViaResendHttpApiAsync(
        string apiKey,
        string fromEmail,
        string fromName,
        string toEmail,
        string subject,
        string body,
        bool isHtml,
        HttpClient httpClient,
        CancellationToken ct,
        IEnumerable<EmailAttachmentDto>? attachments = null)
    {
        var cleanName = SanitizeDisplayName(fromName);
        var fromHeader = string.IsNullOrWhiteSpace(cleanName)
            ? fromEmail
            : $"{cleanName} <{fromEmail}>";

        // Asunto sin CRLF
        var cleanSubject = (subject ?? string.Empty)
            .Replace("\r", string.Empty)
            .Replace("\n", string.Empty)
            .Trim();

        // Exactly one body field is sent, "html" or "text", chosen by isHtml.
        var payload = new Dictionary<string, object>
        {
            ["from"] = fromHeader,
            ["to"] = new[] { toEmail },
            ["subject"] = cleanSubject,
            [isHtml ? "html" : "text"] = body
        };

        // Resend API: adjuntos como arreglo {filename, content(Base64)}
        var attachmentsList = attachments?
            .Where(a => a.Content is { Length: > 0 } && !string.IsNullOrWhiteSpace(a.FileName))
            .Select(a => new Dictionary<string, string>
            {
                ["filename"] = a.FileName.Trim(),
                ["content"] = Convert.ToBase64String(a.Content!),
            })
            .ToList();

        // The attachments key is omitted when none survive the filter. Resend receives only the
        // name and Base64 data, with no content type.
        if (attachmentsList is { Count: > 0 })
        {
            payload["attachments"] = attachmentsList;
        }

        var jsonPayload = JsonSerializer.Serialize(payload);

        using var request = new HttpRequestMessage(HttpMethod.Post, ResendApiEndpoint)
        {
            Content = new StringContent(jsonPayload, Encoding.UTF8, "application/json")
        };

        // The key is set on the request, not on DefaultRequestHeaders, so a shared or
        // caller-supplied client is not modified.
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);

        using var response = await httpClient.SendAsync(request, ct);

        // Non-success statuses throw with the status code and the response body. A timeout
        // surfaces from HttpClient as TaskCanceledException instead.
        if (!response.IsSuccessStatusCode)
        {
            var errorContent = await response.Content.ReadAsStringAsync(ct);
            throw new HttpRequestException($"Error al enviar email vía Resend HTTPS API ({(int)response.StatusCode}): {errorContent}");
        }
    }
}
