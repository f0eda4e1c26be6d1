using System.Globalization;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Syrilix.ERP.Client.Services.Converters;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using Microsoft.AspNetCore.Components.Forms;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Base class for API services. Provides convenient methods to perform
    /// common HTTP operations (GET, POST, PUT, PATCH, DELETE) and handle
    /// structured responses from the server using a <see cref="ServiceResponse{T}"/>.
    /// </summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> to use to make requests.</param>
    public abstract class BaseApiService(HttpClient httpClient, IAuthStateService authStateService)
    {
        private readonly IAuthStateService _authStateService = authStateService;
        protected HttpClient HttpClient { get; } = httpClient;
        /// <summary>
        /// Built once and shared by every service instance; the per-instance field below points at
        /// this same object.
        /// </summary>
        private static readonly JsonSerializerOptions SharedJsonSerializerOptions = CreateDefaultOptions();

        /// <summary>
        /// Creates the default JSON serializer options for the ERP client:
        /// the shared default options plus the local DateTime converters.
        /// </summary>
        private static JsonSerializerOptions CreateDefaultOptions()
        {
            // Copies the shared defaults, then appends the two converters. System.Text.Json uses
            // the first matching converter, so a DateTime converter already in the defaults would
            // take precedence.
            return new JsonSerializerOptions(JsonHelper.DefaultOptions)
            {
                Converters =
                {
                    new DateTimeLocalConverter(),
                    new NullableDateTimeLocalConverter()
                }
            };
        }

        private readonly JsonSerializerOptions _jsonSerializerOptions = SharedJsonSerializerOptions;

        /// <summary>
        /// Strips leading slashes and one "api/" prefix, case-insensitively. For example,
        /// "/api/creditnote/1" becomes "creditnote/1" and "//API/x" becomes "x". "api" alone is
        /// unchanged, and null or empty is returned as is. A leading slash would resolve from the
        /// host root and drop any path in the base address.
        /// </summary>
        private static string NormalizeEndpoint(string endpoint)
        {
            if (string.IsNullOrEmpty(endpoint))
            {
                return endpoint;
            }

            string normalized = endpoint.TrimStart('/');

            if (!normalized.StartsWith("api/", StringComparison.OrdinalIgnoreCase))
            {
                return normalized;
            }

            return normalized[4..];
        }

        /// <summary>
        /// Sets the header on this request only, leaving the shared client untouched. With no token
        /// nothing is attached, so a default Authorization header set earlier through
        /// EnsureAuthorizationHeader can still be sent.
        /// </summary>
        private void AttachAuthorizationHeader(HttpRequestMessage request)
        {
            string? token = _authStateService.Token;

            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
        }

        protected async Task<ServiceResponse<T>> GetAsync<T>(string endpoint, CancellationToken ct = default)
        {
            return await SendCoreAsync<T>(HttpClient, HttpMethod.Get, endpoint, ct: ct);
        }

        /// <summary>
        /// Mutates the client's default headers, which every request on this HttpClient instance
        /// carries. The header is replaced only when the token differs, and removed when there is
        /// no token.
        /// </summary>
        protected void EnsureAuthorizationHeader()
        {
            string? token = _authStateService.Token;
            AuthenticationHeaderValue? current = HttpClient.DefaultRequestHeaders.Authorization;
            if (!string.IsNullOrEmpty(token))
            {
                if (!string.Equals(current?.Parameter, token, StringComparison.Ordinal))
                {
                    HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
            }
            else if (HttpClient.DefaultRequestHeaders.Authorization is not null)
            {
                HttpClient.DefaultRequestHeaders.Authorization = null;
            }
        }

        protected async Task<ServiceResponse<T>> QueryAsync<T>(string endpoint, object data, CancellationToken ct = default)
        {
            // QUERY is not a built-in HttpMethod; the server route must accept this verb with a
            // JSON body.
            return await SendCoreAsync<T>(HttpClient, new HttpMethod("QUERY"), endpoint,
                JsonContent.Create(data, options: _jsonSerializerOptions), ct: ct);
        }

        protected async Task<ServiceResponse<T>> PostAsync<T>(string endpoint, object data, CancellationToken ct = default)
        {
            return await SendCoreAsync<T>(HttpClient, HttpMethod.Post, endpoint,
                JsonContent.Create(data, options: _jsonSerializerOptions), ct: ct);
        }

        /// <summary>
        /// Variante de <see cref="PostAsync{T}(string, object, CancellationToken)"/> que permite
        /// adjuntar headers HTTP adicionales a la solicitud saliente. Util para operaciones
        /// que dependen de contexto transitorio (Idempotency-Key, X-Confirmed-Price, etc.).
        /// </summary>
        protected async Task<ServiceResponse<T>> PostAsync<T>(string endpoint, object data,
            IReadOnlyDictionary<string, string> customHeaders, CancellationToken ct = default)
        {
            return await SendCoreAsync<T>(HttpClient, HttpMethod.Post, endpoint,
                JsonContent.Create(data, options: _jsonSerializerOptions), customHeaders, ct);
        }

        protected async Task<ServiceResponse<T>> PutAsync<T>(string endpoint, object data, CancellationToken ct = default)
        {
            return await SendCoreAsync<T>(HttpClient, HttpMethod.Put, endpoint,
                JsonContent.Create(data, options: _jsonSerializerOptions), ct: ct);
        }

        protected async Task<ServiceResponse<T>> PatchAsync<T>(string endpoint, object data, CancellationToken ct = default)
        {
            return await SendCoreAsync<T>(HttpClient, HttpMethod.Patch, endpoint,
                JsonContent.Create(data, options: _jsonSerializerOptions), ct: ct);
        }

        protected async Task<ServiceResponse<T>> DeleteAsync<T>(string endpoint, CancellationToken ct = default)
        {
            return await SendCoreAsync<T>(HttpClient, HttpMethod.Delete, endpoint, ct: ct);
        }

        /// <summary>
        /// Sends a request through a specific <see cref="HttpClient"/> (not the
        /// one from this service). Useful when a single service needs to discuss
        /// with multiple APIs (e.g. ERP + IAM) sharing all the logic for headers,
        /// JSON serialization and error handling.
        /// </summary>
        protected async Task<ServiceResponse<T>> SendToClientAsync<T>(HttpClient targetClient, HttpMethod method,
            string endpoint, object? data = null, CancellationToken ct = default)
        {
            // Null data sends the request with no body.
            JsonContent? content = data is not null ? JsonContent.Create(data, options: _jsonSerializerOptions) : null;
            return await SendCoreAsync<T>(targetClient, method, endpoint, content, ct: ct);
        }

        /// <summary>
        /// Core compuesto que ejecuta cualquier request HTTP sobre el destino indicado.
        /// Centraliza la adjuncion del Bearer token, el manejo de errores y la respuesta
        /// estructurada para que todos los metodos publicos/protegidos compartan el patron.
        /// </summary>
        private async Task<ServiceResponse<T>> SendCoreAsync<T>(HttpClient targetClient, HttpMethod method,
            string endpoint, HttpContent? content = null, IReadOnlyDictionary<string, string>? customHeaders = null, CancellationToken ct = default)
        {
            try
            {
                using HttpRequestMessage request = new(method, NormalizeEndpoint(endpoint))
                {
                    Content = content
                };

                AttachAuthorizationHeader(request);

                if (customHeaders is not null)
                {
                    foreach (KeyValuePair<string, string> header in customHeaders)
                    {
                        if (!string.IsNullOrWhiteSpace(header.Key) && !string.IsNullOrWhiteSpace(header.Value))
                        {
                            // TryAddWithoutValidation returns false instead of throwing, so a name
                            // that is not a valid request header is dropped silently.
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }

                using HttpResponseMessage response = await targetClient.SendAsync(request, ct);
                // The response is disposed as soon as this returns, so HandleResponse must read
                // everything it needs from the body.
                return await HandleResponse<T>(response);
            }
            catch (HttpRequestException httpEx)
            {
                return new ServiceResponse<T>().AddError(Err.Net.ConnectionError, httpEx.Message);
            }
            catch (TaskCanceledException timeoutEx)
            {
                // TaskCanceledException covers both a client timeout and caller cancellation; both
                // are reported as RequestTimeout.
                return new ServiceResponse<T>().AddError(Err.Net.RequestTimeout, timeoutEx.Message);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<T>().AddError(Err.Common.UnexpectedError, ex.Message);
            }
        }

        /// <summary>
        /// Resolution order: an empty body gives status only; an envelope gives the envelope plus
        /// NormalizeFailureStatus; then a bare T; finally the raw text. Any error while reading the
        /// body becomes ResponseProcessingDetails.
        /// </summary>
        protected async Task<ServiceResponse<T>> HandleResponse<T>(HttpResponseMessage response)
        {
            try
            {
                // Replicamos el contenido de la respuesta HTTP en un string
                string content = await response.Content.ReadAsStringAsync();

                // Comprobamos si el contenido está vacío o es un mensaje de error
                if (string.IsNullOrWhiteSpace(content))
                {
                    ServiceResponse<T> emptyResponse = new();

                    // An empty 2xx body yields a response with no error and default Data.
                    if (!response.IsSuccessStatusCode)
                    {
                        emptyResponse.AddError(Err.Net.HttpError,
                            (int)response.StatusCode, response.ReasonPhrase);
                    }

                    return emptyResponse;
                }

                // Intentamos deserializar el contenido como ServiceResponse
                try
                {
                    // Error statuses are always tried as an envelope. Success bodies are tried
                    // only when they have the envelope shape, so a bare T is not read as one.
                    ServiceResponse<T>? standardResponse = !response.IsSuccessStatusCode || JsonHelper.HasEnvelopeShape(content)
                        ? JsonSerializer.Deserialize<ServiceResponse<T>>(content, _jsonSerializerOptions)
                        : null;
                    // A JSON "null" body deserializes to null and falls through to the bare-T
                    // attempt.
                    if (standardResponse is not null)
                    {
                        NormalizeFailureStatus(response, content, standardResponse);
                        return standardResponse;
                    }
                }
                catch (JsonException)
                {
                    // Si falla, intentamos deserializar como T
                }

                // Intentamos deserializar el contenido como directamente T
                try
                {
                    T? dataOnly = JsonSerializer.Deserialize<T>(content, _jsonSerializerOptions);

                    // Creamos una respuesta exitosa con los datos
                    ServiceResponse<T> successResponse = new();

                    // On an error status the parsed value is discarded; only the status code and
                    // reason phrase are kept.
                    if (response.IsSuccessStatusCode)
                    {
                        successResponse.Data = dataOnly;
                    }
                    else
                    {
                        successResponse.AddError(Err.Net.HttpError,
                            (int)response.StatusCode, response.ReasonPhrase);
                    }

                    return successResponse;
                }
                catch (JsonException)
                {
                    // Si no se puede deserializar ni como ServiceResponse ni como T,
                    // verificamos si es un mensaje de error o algún otro formato
                    ServiceResponse<T> errorResponse = new();

                    if (response.IsSuccessStatusCode)
                    {
                        // Si es exitosa pero no se puede deserializar, intentamos como string
                        if (typeof(T) == typeof(string))
                        {
                            errorResponse.Data = (T)(object)content;
                        }
                        else
                        {
                            // Si todo falla, lo consideramos como mensaje informativo
                            errorResponse.Message = content;
                        }
                    }
                    else
                    {
                        // On an error status the raw body text itself becomes the error message.
                        errorResponse.AddError(content);
                    }

                    return errorResponse;
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse<T>().AddError(Err.Net.ResponseProcessingDetails, ex.Message);
            }
        }

        /// <summary>
        /// Checked in this order; the first non-blank string wins, with camelCase before
        /// PascalCase.
        /// </summary>
        private static readonly string[] JsonErrorPropertyNames = ["message", "Message", "detail", "Detail", "title", "Title"];

        /// <summary>
        /// Refleja en el <see cref="ServiceResponse{T}"/> un <c>status: false</c> serializado en el JSON
        /// o un código HTTP de fallo, de modo que los consumidores solo revisen
        /// <see cref="ServiceResponse{T}.Status"/> y <c>Error</c> sin tener que inspeccionar la respuesta
        /// HTTP cruda. Algunos controladores devuelven un HTTP 200 aunque la operación haya fallado
        /// lógicamente (p.ej. IAM), por lo que hay que detectarlo en el cuerpo de la respuesta.
        /// Solo actúa si la respuesta deserializada aún indica éxito.
        /// </summary>
        private static void NormalizeFailureStatus<T>(HttpResponseMessage httpResponse, string rawContent, ServiceResponse<T> parsed)
        {
            // Envelopes that already report failure are left as they are, so their errors are not
            // duplicated.
            if (!parsed.Status)
            {
                return;
            }

            bool bodyStatusFailed = false;
            string? backendMessage = null;
            try
            {
                using JsonDocument doc = JsonDocument.Parse(rawContent);
                if (doc.RootElement.ValueKind == JsonValueKind.Object)
                {
                    JsonElement root = doc.RootElement;

                    // Only the JSON literal false counts; a string "false" or the number 0 does
                    // not.
                    bodyStatusFailed = (root.TryGetProperty("status", out JsonElement statusProp)
                                        || root.TryGetProperty("Status", out statusProp))
                                       && statusProp.ValueKind == JsonValueKind.False;

                    if (!httpResponse.IsSuccessStatusCode || bodyStatusFailed)
                    {
                        foreach (string name in JsonErrorPropertyNames)
                        {
                            if (root.TryGetProperty(name, out JsonElement prop) && prop.ValueKind == JsonValueKind.String)
                            {
                                string? errorText = prop.GetString();
                                if (!string.IsNullOrWhiteSpace(errorText))
                                {
                                    backendMessage = errorText;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Cuerpo no parseable como JSON: se usa el code de error generico
            }

            // A 2xx whose body status is not false needs no correction.
            if (httpResponse.IsSuccessStatusCode && !bodyStatusFailed)
            {
                return;
            }

            // The envelope's own Message wins over the body fields. For example, a 200 with
            // {"status":false} and no message fields gives "La solicitud fue rechazada por el
            // servidor." with SERVER_REJECTED. A 404 with none gives "Error 404: Not Found" with
            // HTTP_404.
            string message = string.IsNullOrWhiteSpace(parsed.Message)
                ? (backendMessage ?? (httpResponse.IsSuccessStatusCode
                    ? "La solicitud fue rechazada por el servidor."
                    : $"Error {(int)httpResponse.StatusCode}: {httpResponse.ReasonPhrase}"))
                : parsed.Message;
            string errorCode = httpResponse.IsSuccessStatusCode
                ? "SERVER_REJECTED"
                : $"HTTP_{(int)httpResponse.StatusCode}";

            parsed.AddError(errorCode, message);
        }

        /// <summary>
        /// Envia un archivo al endpoint indicado como <c>multipart/form-data</c>,
        /// respeta la politica de autenticacion JWT (si hay token) y deserializa
        /// la respuesta del servidor en el contrato estandar
        /// <see cref="ServiceResponse{T}"/>.
        ///
        /// El nombre del campo del form es siempre <c>file</c>.
        /// </summary>
        /// <typeparam name="T">Tipo del payload que retorna el controller.</typeparam>
        /// <param name="endpoint">Ruta a la que se sube el archivo.</param>
        /// <param name="file">Archivo provisto por el componente Blazor InputFile.</param>
        /// <param name="ct">Token de cancelacion para abort del stream en navegacion.</param>
        protected async Task<ServiceResponse<T>> UploadFileAsync<T>(string endpoint, IBrowserFile file, CancellationToken ct = default)
        {
            using MultipartFormDataContent content = new();
            // 5242880 bytes is 5 × 1024 × 1024. This call sits outside SendCoreAsync's try, so an
            // exception from it reaches the caller rather than becoming a ServiceResponse error.
            await using Stream fileStream = file.OpenReadStream(maxAllowedSize: 5242880L, ct);

            using StreamContent streamContent = new(fileStream);
            streamContent.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);

            content.Add(streamContent, "file", file.Name);

            return await SendCoreAsync<T>(HttpClient, HttpMethod.Post, endpoint, content, null, ct);
        }

        /// <summary>
        /// Envía múltiples archivos en un solo request al endpoint indicado como
        /// <c>multipart/form-data</c>. Usa la convención CLIENTE ↔ SERVIDOR: el
        /// servidor recoge los items con <c>request.Form.Files.GetFiles("files")</c>.
        ///
        /// Todos los archivos se añaden bajo el mismo nombre de campo ("files"),
        /// de modo que el lote viaja en una llamada única en lugar de hacer una
        /// subida individual por archivo.
        /// </summary>
        protected async Task<ServiceResponse<T>> UploadFilesAsync<T>(string endpoint, IReadOnlyList<IBrowserFile> files, CancellationToken ct = default)
        {
            using MultipartFormDataContent content = new();

            foreach (IBrowserFile file in files)
            {
                // No using per stream: disposing the multipart content disposes each part and its
                // stream. The size limit applies per file, not to the whole batch, and an empty
                // list sends a request with no parts.
                StreamContent streamContent = new(file.OpenReadStream(maxAllowedSize: 5242880L, ct));
                streamContent.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);
                content.Add(streamContent, "files", file.Name);
            }

            return await SendCoreAsync<T>(HttpClient, HttpMethod.Post, endpoint, content, null, ct);
        }

        /// <summary>
        /// Make POST request expecting byte array response (for file downloads)
        /// </summary>
        /// <param name="uri">Request URI</param>
        /// <param name="data">Request data</param>
        /// <param name="ct">Token de cancelacion</param>
        /// <returns>Byte array response</returns>
        /// <exception cref="InvalidOperationException">Thrown when HTTP request fails</exception>
        protected async Task<byte[]> PostAndDownloadAsync(string uri, object data, CancellationToken ct = default)
        {
            using HttpRequestMessage request = new(HttpMethod.Post, NormalizeEndpoint(uri))
            {
                Content = JsonContent.Create(data, options: _jsonSerializerOptions)
            };
            AttachAuthorizationHeader(request);

            using HttpResponseMessage response = await HttpClient.SendAsync(request, ct);

            // Unlike the other helpers, this throws on a non-2xx response, and transport errors
            // also propagate to the caller.
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsByteArrayAsync(ct);
            }
            else
            {
                string errorContent = await response.Content.ReadAsStringAsync(ct);
                throw new InvalidOperationException($"Error descargando archivo: {response.StatusCode} - {errorContent}");
            }
        }

        /// <summary>
        /// Descarga el contenido binario del endpoint indicado, devolviendo los bytes del archivo
        /// o <c>null</c> si el servidor responde con un código no exitoso. Útil para abrir
        /// el archivo en una nueva pestaña vía Blob Url desde el cliente.
        /// </summary>
        protected async Task<byte[]?> GetBytesAsync(string endpoint, CancellationToken ct = default)
        {
            using HttpRequestMessage request = new(HttpMethod.Get, NormalizeEndpoint(endpoint));
            AttachAuthorizationHeader(request);

            using HttpResponseMessage response = await HttpClient.SendAsync(request, ct);
            // Returns null on a non-2xx response; transport errors and cancellation propagate as
            // exceptions.
            return response.IsSuccessStatusCode ? await response.Content.ReadAsByteArrayAsync(ct) : null;
        }

        /// <summary>
        /// Extrae información de paginación desde los headers HTTP de la respuesta.
        /// </summary>
        /// <param name="response">Respuesta HTTP del servidor</param>
        /// <returns>Tupla con (TotalCount, TotalPages, CurrentPage, PageSize)</returns>
        protected static (int TotalCount, int TotalPages, int CurrentPage, int PageSize) ExtractPaginationHeaders(
            HttpResponseMessage response)
        {
            // These defaults apply when a header is missing or not an integer: 0 total, 0 pages,
            // page 1, size 50. Only the first value of each header is read, and only response
            // headers are searched, not content headers.
            int totalCount = 0;
            int totalPages = 0;
            int currentPage = 1;
            int pageSize = 50;

            if (response.Headers.Contains("X-Total-Count") &&
                int.TryParse(response.Headers.GetValues("X-Total-Count").FirstOrDefault(),
                    CultureInfo.InvariantCulture, out int parsedTotal))
            {
                totalCount = parsedTotal;
            }

            if (response.Headers.Contains("X-Total-Pages") &&
                int.TryParse(response.Headers.GetValues("X-Total-Pages").FirstOrDefault(),
                    CultureInfo.InvariantCulture, out int parsedTotalPages))
            {
                totalPages = parsedTotalPages;
            }

            if (response.Headers.Contains("X-Current-Page") &&
                int.TryParse(response.Headers.GetValues("X-Current-Page").FirstOrDefault(),
                    CultureInfo.InvariantCulture, out int parsedCurrentPage))
            {
                currentPage = parsedCurrentPage;
            }

            if (response.Headers.Contains("X-Page-Size") &&
                int.TryParse(response.Headers.GetValues("X-Page-Size").FirstOrDefault(),
                    CultureInfo.InvariantCulture, out int parsedPageSize))
            {
                pageSize = parsedPageSize;
            }

            return (totalCount, totalPages, currentPage, pageSize);
        }
    }
}
