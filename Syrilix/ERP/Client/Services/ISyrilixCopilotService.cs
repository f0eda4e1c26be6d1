/*
 * Contract for the assistant chat. SendMessageAsync returns one whole response, StreamMessageAsync
 * instead hands each CopilotStreamChunk to the supplied callback, and GetUsageAsync reports usage.
 */
using Syrilix.ERP.Models.AI;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{
    public interface ISyrilixCopilotService
    {
        Task<ServiceResponse<CopilotResponse>> SendMessageAsync(SendCopilotMessageRequest request);
        Task StreamMessageAsync(SendCopilotMessageRequest request, Action<CopilotStreamChunk> onChunkReceived, CancellationToken ct = default);
        Task<ServiceResponse<CopilotUsageDto>> GetUsageAsync(CancellationToken ct = default);
    }
}
