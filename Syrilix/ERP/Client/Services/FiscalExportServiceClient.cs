/*
 * Client for fiscal exports. One method fetches a SIFERE summary through the inherited GetAsync.
 * Three others download spreadsheets by year and month through the shared private
 * DownloadFileAsync, which reads raw bytes from HttpClient and reports failures as error text in a
 * ServiceResponse. Year and month go into the query string as given, with no range check.
 */
namespace Syrilix.ERP.Client.Services;

using Syrilix.Shared.Messages;
using Syrilix.ERP.Models.Sale;
using Syrilix.Shared.Models;

public class FiscalExportServiceClient : BaseApiService, IFiscalExportServiceClient
{
    public FiscalExportServiceClient(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService) { }

    /// <summary>
    /// Obtiene el resumen tributario del SIFERE para un año y mes específicos.
    /// </summary>
    public async Task<ServiceResponse<GetSifereReportResponse>> GetSifereReportAsync(int year, int month, CancellationToken ct = default)
    {
        try
        {
            // Sets the header before the inherited GetAsync runs. Any exception from either step
            // becomes an error in the response through AddError(ex).
            EnsureAuthorizationHeader();
            return await GetAsync<GetSifereReportResponse>($"fiscal-export/sifere/summary?year={year}&month={month}", ct);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<GetSifereReportResponse>().AddError(ex);
        }
    }

    /// <summary>
    /// Descarga el Excel consolidado del SIFERE.
    /// </summary>
    public Task<ServiceResponse<byte[]>> DownloadSifereExcelAsync(int year, int month, CancellationToken ct = default) =>
        DownloadFileAsync($"fiscal-export/sifere/export?year={year}&month={month}", ct);

    /// <summary>
    /// Descarga los comprobantes del Libro IVA en Excel.
    /// </summary>
    public Task<ServiceResponse<byte[]>> DownloadLibroIvaComprobantesAsync(int year, int month, CancellationToken ct = default) =>
        DownloadFileAsync($"fiscal-export/libro-iva/comprobantes?year={year}&month={month}", ct);
    
    /// <summary>
    /// Descarga las alícuotas del Libro IVA en Excel.
    /// </summary>
    public Task<ServiceResponse<byte[]>> DownloadLibroIvaAlicuotasAsync(int year, int month, CancellationToken ct = default) =>
        DownloadFileAsync($"fiscal-export/libro-iva/alicuotas?year={year}&month={month}", ct);

    /// <summary>
    /// Shared by the three download methods. It never throws: it returns a response holding either
    /// the file bytes or one error message.
    /// </summary>
    private async Task<ServiceResponse<byte[]>> DownloadFileAsync(string uri, CancellationToken ct)
    {
        var response = new ServiceResponse<byte[]>();
        try
        {
            EnsureAuthorizationHeader();
            var httpResponse = await HttpClient.GetAsync(uri, ct);
            
            if (httpResponse.IsSuccessStatusCode)
            {
                response.Data = await httpResponse.Content.ReadAsByteArrayAsync(ct);
            }
            else
            {
                // On failure the body is read as text and embedded after the status name. For
                // example, a 404 gives a message containing "NotFound - " followed by the server's
                // text.
                var err = await httpResponse.Content.ReadAsStringAsync(ct);
                response.AddError($"Error al descargar el archivo desde el servidor: {httpResponse.StatusCode} - {err}");
            }
        }
        catch (Exception ex)
        {
            // This catch covers connection errors and cancellation through ct, and it keeps only
            // the exception message.
            response.AddError("Error al intentar descargar el archivo: " + ex.Message);
        }
        return response;
    }
}
