/*
 * Implements the ticket printer service contract without touching any device. Every print and test
 * method returns a completed task with true and closing does nothing, so callers that branch on
 * the result always take the success path.
 */
using System.Threading.Tasks;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models.Admin;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.ERP.Models.Admin.Provider;

namespace Syrilix.ERP.Desk.Services.TicketPrinter;

public class DummyPrinterService : ITicketPrinterService
{
    public async Task<bool> ImprimirTicketAsync(GetTicketResponse ticket, PointOfSaleItem currentPos, GetCompanyResponse company, byte[]? logoBytes = null)
    {
        return await Task.FromResult(true);
    }
    
    public async Task<bool> ImprimirTicketCambioAsync(GetTicketResponse ticket, PointOfSaleItem currentPos, GetCompanyResponse company)
    {
        return await Task.FromResult(true);
    }

    public async Task<bool> ImprimirConstanciaCompraAsync(GetPurchaseResponse purchase, PointOfSaleItem currentPos, GetCompanyResponse company, GetProviderResponse? provider = null)
    {
        return await Task.FromResult(true);
    }
    
    /// <summary>
    /// Port, baud rate and the test-page flag are ignored, so the connection test succeeds for any
    /// input, including an empty port or a zero baud rate.
    /// </summary>
    public async Task<bool> TestConnectionAsync(string port, int baudRate, bool printTestPage = true)
    {
        return await Task.FromResult(true);
    }

    public void CerrarImpresora()
    {
    }
}
