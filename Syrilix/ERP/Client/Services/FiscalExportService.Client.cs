/*
 * Contract for fiscal exports by period. One call returns a typed report, the other three return
 * file contents as raw bytes, and all four take a year and a month to select the period.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Sale;

namespace Syrilix.ERP.Client.Services;

public interface IFiscalExportServiceClient
{
    Task<ServiceResponse<GetSifereReportResponse>> GetSifereReportAsync(int year, int month, CancellationToken ct = default);
    Task<ServiceResponse<byte[]>> DownloadSifereExcelAsync(int year, int month, CancellationToken ct = default);
    Task<ServiceResponse<byte[]>> DownloadLibroIvaComprobantesAsync(int year, int month, CancellationToken ct = default);
    Task<ServiceResponse<byte[]>> DownloadLibroIvaAlicuotasAsync(int year, int month, CancellationToken ct = default);
}
