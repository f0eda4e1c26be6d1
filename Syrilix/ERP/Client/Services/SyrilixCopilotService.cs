/*
 * Calls the Copilot endpoints directly through the injected HttpClient with the shared JsonHelper
 * options, not through BaseApiService. Send and usage read a whole ServiceResponse. Streaming
 * reads the body line by line as server-sent events and passes each parsed chunk to the caller's
 * callback. Any non-success HTTP status throws from EnsureSuccessStatusCode and is not turned into
 * a ServiceResponse error.
 */
using Syrilix.ERP.Models.AI;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace Syrilix.ERP.Client.Services;

public class SyrilixCopilotService : ISyrilixCopilotService
{
    private readonly HttpClient _httpClient;
    private readonly JsonSerializerOptions _jsonOptions = JsonHelper.DefaultOptions;

    public SyrilixCopilotService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<ServiceResponse<CopilotResponse>> SendMessageAsync(SendCopilotMessageRequest request)
    {
        // This call takes no cancellation token, so it cannot be cancelled by the caller.
        var response = await _httpClient.PostAsJsonAsync("Copilot/send", request, _jsonOptions);
        response.EnsureSuccessStatusCode();
        // A body that deserializes to null, such as the JSON literal null, becomes an error
        // response with a fixed message.
        return await response.Content.ReadFromJsonAsync<ServiceResponse<CopilotResponse>>(_jsonOptions) 
            ?? new ServiceResponse<CopilotResponse>().AddError("No se recibió respuesta del servidor.");
    }

    public async Task StreamMessageAsync(SendCopilotMessageRequest request, Action<CopilotStreamChunk> onChunkReceived, CancellationToken ct = default)
    {
        var json = JsonSerializer.Serialize(request, _jsonOptions);
        using var content = new StringContent(json, Encoding.UTF8, "application/json");

        using var httpRequest = new HttpRequestMessage(HttpMethod.Post, "Copilot/stream");
        httpRequest.Content = content;

        // ResponseHeadersRead lets reading start as soon as the headers arrive, so chunks are
        // handled as the server sends them and the body is not buffered first.
        using var response = await _httpClient.SendAsync(httpRequest, HttpCompletionOption.ResponseHeadersRead, ct);
        response.EnsureSuccessStatusCode();

        using var stream = await response.Content.ReadAsStreamAsync(ct);
        using var reader = new StreamReader(stream);

        // The loop ends on cancellation, at end of stream (a null line) or on a "[DONE]" payload.
        // Blank lines are skipped, and lines that do not start with exactly "data: ", including
        // the space, are ignored.
        while (!ct.IsCancellationRequested)
        {
            var line = await reader.ReadLineAsync(ct);
            if (line == null) break;
            if (string.IsNullOrWhiteSpace(line)) continue;

            // Formato SSE esperado: data: { ... json ... }
            if (line.StartsWith("data: "))
            {
                var dataStr = line.Substring("data: ".Length);
                if (dataStr == "[DONE]") break;

                try
                {
                    // The callback runs synchronously for each parsed chunk. A chunk whose JSON is
                    // malformed is dropped and the stream keeps going.
                    var chunk = JsonSerializer.Deserialize<CopilotStreamChunk>(dataStr, _jsonOptions);
                    if (chunk != null)
                    {
                        onChunkReceived(chunk);
                    }
                }
                catch (JsonException)
                {
                    // Ignorar chunks malformados o incompletos
                }
            }
        }
    }

    public async Task<ServiceResponse<CopilotUsageDto>> GetUsageAsync(CancellationToken ct = default)
    {
        var response = await _httpClient.GetAsync("Copilot/usage", ct);
        response.EnsureSuccessStatusCode();
        // A null body falls back to an error response, the same way SendMessageAsync does.
        return await response.Content.ReadFromJsonAsync<ServiceResponse<CopilotUsageDto>>(_jsonOptions, ct)
            ?? new ServiceResponse<CopilotUsageDto>().AddError("No se recibió respuesta de cuota del servidor.");
    }
}
