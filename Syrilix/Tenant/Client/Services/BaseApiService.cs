using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using Syrilix.Tenant.Client.Services.Converters;
using Syrilix.Tenant.Client.Services.Security;

namespace Syrilix.Tenant.Client.Services
{
    /// <summary>
    /// Base class of the tenant client services: sends JSON requests with the bearer token of
    /// <see cref="IAuthStateService"/> and reads the server's <see cref="ServiceResponse{T}"/>,
    /// turning HTTP and network failures into an error of the response.
    /// </summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> to use to make requests.</param>
    public abstract class BaseApiService(HttpClient httpClient, IAuthStateService authStateService)
    {
        private readonly IAuthStateService _authStateService = authStateService;
        protected HttpClient HttpClient { get; } = httpClient;

        private static readonly JsonSerializerOptions _jsonSerializerOptions = new(JsonHelper.DefaultOptions)
        {
            Converters =
            {
                new DateTimeLocalConverter(),
                new NullableDateTimeLocalConverter()
            }
        };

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
            return await SendCoreAsync<T>(HttpMethod.Get, endpoint, ct: ct);
        }

        protected async Task<ServiceResponse<T>> PostAsync<T>(string endpoint, object data, CancellationToken ct = default)
        {
            return await SendCoreAsync<T>(HttpMethod.Post, endpoint,
                JsonContent.Create(data, options: _jsonSerializerOptions), ct);
        }

        protected async Task<ServiceResponse<T>> PutAsync<T>(string endpoint, object data, CancellationToken ct = default)
        {
            return await SendCoreAsync<T>(HttpMethod.Put, endpoint,
                JsonContent.Create(data, options: _jsonSerializerOptions), ct);
        }

        protected async Task<ServiceResponse<T>> DeleteAsync<T>(string endpoint, CancellationToken ct = default)
        {
            return await SendCoreAsync<T>(HttpMethod.Delete, endpoint, ct: ct);
        }

        private async Task<ServiceResponse<T>> SendCoreAsync<T>(HttpMethod method, string endpoint,
            HttpContent? content = null, CancellationToken ct = default)
        {
            try
            {
                using HttpRequestMessage request = new(method, endpoint) { Content = content };
                AttachAuthorizationHeader(request);

                using HttpResponseMessage response = await HttpClient.SendAsync(request, ct);
                return await HandleResponse<T>(response);
            }
            catch (HttpRequestException httpEx)
            {
                return new ServiceResponse<T>().AddError(Err.Net.ConnectionError, httpEx.Message);
            }
            catch (TaskCanceledException timeoutEx)
            {
                return new ServiceResponse<T>().AddError(Err.Net.RequestTimeout, timeoutEx.Message);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<T>().AddError(Err.Common.UnexpectedError, ex.Message);
            }
        }

        protected async Task<ServiceResponse<T>> HandleResponse<T>(HttpResponseMessage response)
        {
            try
            {
                string content = await response.Content.ReadAsStringAsync();

                if (string.IsNullOrWhiteSpace(content))
                {
                    ServiceResponse<T> emptyResponse = new();

                    if (!response.IsSuccessStatusCode)
                    {
                        emptyResponse.AddError(Err.Net.HttpError, (int)response.StatusCode, response.ReasonPhrase ?? string.Empty);
                    }

                    return emptyResponse;
                }

                try
                {
                    ServiceResponse<T>? standardResponse = !response.IsSuccessStatusCode || JsonHelper.HasEnvelopeShape(content)
                        ? JsonSerializer.Deserialize<ServiceResponse<T>>(content, _jsonSerializerOptions)
                        : null;
                    if (standardResponse is not null)
                    {
                        if (!response.IsSuccessStatusCode && standardResponse.Status)
                        {
                            standardResponse.AddError(Err.Net.HttpError, (int)response.StatusCode, response.ReasonPhrase ?? string.Empty);
                        }

                        return standardResponse;
                    }
                }
                catch (JsonException)
                {
                    // Not an envelope: the body may be the data alone
                }

                ServiceResponse<T> errorResponse = new();
                if (!response.IsSuccessStatusCode)
                {
                    return errorResponse.AddError(Err.Net.HttpError, (int)response.StatusCode, response.ReasonPhrase ?? string.Empty);
                }

                try
                {
                    errorResponse.Data = JsonSerializer.Deserialize<T>(content, _jsonSerializerOptions);
                }
                catch (JsonException)
                {
                    if (typeof(T) == typeof(string))
                    {
                        errorResponse.Data = (T)(object)content;
                    }
                    else
                    {
                        errorResponse.AddError(Err.Net.ResponseProcessingError);
                    }
                }

                return errorResponse;
            }
            catch (Exception ex)
            {
                return new ServiceResponse<T>().AddError(Err.Net.ResponseProcessingDetails, ex.Message);
            }
        }

        /// <summary>
        /// POST whose answer is a file: its bytes, or the server's error.
        /// </summary>
        protected async Task<ServiceResponse<byte[]>> PostAndDownloadAsync(string endpoint, object data, CancellationToken ct = default)
        {
            ServiceResponse<Stream> streamResponse = await PostStreamAsync(endpoint, data, ct);
            if (!streamResponse.Status || streamResponse.Data is null)
            {
                return new ServiceResponse<byte[]>().Attach(streamResponse);
            }

            await using Stream stream = streamResponse.Data;
            using MemoryStream buffer = new();
            await stream.CopyToAsync(buffer, ct);
            return new ServiceResponse<byte[]>().Ok(buffer.ToArray());
        }

        /// <summary>
        /// POST whose answer is a file, read as a stream (the caller disposes it).
        /// </summary>
        protected async Task<ServiceResponse<Stream>> PostStreamAsync(string endpoint, object data, CancellationToken ct = default)
        {
            return await SendStreamAsync(HttpMethod.Post, endpoint,
                JsonContent.Create(data, options: _jsonSerializerOptions), ct);
        }

        /// <summary>
        /// GET whose answer is a file, read as a stream (the caller disposes it).
        /// </summary>
        protected async Task<ServiceResponse<Stream>> GetStreamAsync(string endpoint, CancellationToken ct = default)
        {
            return await SendStreamAsync(HttpMethod.Get, endpoint, null, ct);
        }

        private async Task<ServiceResponse<Stream>> SendStreamAsync(HttpMethod method, string endpoint, HttpContent? content, CancellationToken ct)
        {
            try
            {
                using HttpRequestMessage request = new(method, endpoint) { Content = content };
                AttachAuthorizationHeader(request);

                HttpResponseMessage response = await HttpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct);
                if (!response.IsSuccessStatusCode)
                {
                    using (response)
                    {
                        return await HandleResponse<Stream>(response);
                    }
                }

                return new ServiceResponse<Stream>().Ok(await response.Content.ReadAsStreamAsync(ct));
            }
            catch (HttpRequestException httpEx)
            {
                return new ServiceResponse<Stream>().AddError(Err.Net.ConnectionError, httpEx.Message);
            }
            catch (TaskCanceledException timeoutEx)
            {
                return new ServiceResponse<Stream>().AddError(Err.Net.RequestTimeout, timeoutEx.Message);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<Stream>().AddError(Err.Common.UnexpectedError, ex.Message);
            }
        }
    }
}
