using Syrilix.ERP.Models.Analytics;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using System.Net.Http.Json;
using Err = Syrilix.Shared.Messages.Err.Net;

namespace Syrilix.ERP.Client.Services.Analytics;

/// <summary>
/// Serviço para gestão de relatórios de lucratividade
/// </summary>
public class ProfitReportServiceClient : BaseApiService, IProfitReportServiceClient
{
    public ProfitReportServiceClient(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    /// <summary>
    /// Gera relatório de lucratividade para o período especificado
    /// </summary>
    public async Task<ServiceResponse<ProfitReportResponse>> GetProfitReportAsync(
        ProfitReportRequest request, CancellationToken ct = default)
    {
        // Although this only reads a report, it uses POST, so the period and filters travel in the
        // request object rather than in the URL.
        return await PostAsync<ProfitReportResponse>("profitability/report", request, ct);
    }
}
