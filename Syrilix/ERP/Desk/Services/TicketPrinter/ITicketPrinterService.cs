/*
 * Declares the operations of the till's thermal ticket printer. Three print methods each take the
 * document, the current point of sale and the company, and the sale ticket can optionally take
 * logo bytes. A connection test takes a port and baud rate, and a synchronous method closes the
 * printer.
 */
using System.Threading.Tasks;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models.Admin;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.ERP.Models.Admin.Provider;

namespace Syrilix.ERP.Desk.Services.TicketPrinter;

/// <summary>
/// Impresión de tickets y constancias en la impresora térmica ESC/POS de la caja.
/// </summary>
public interface ITicketPrinterService
{
    Task<bool> ImprimirTicketAsync(GetTicketResponse ticket, PointOfSaleItem currentPos, GetCompanyResponse company, byte[]? logoBytes = null);

    Task<bool> ImprimirTicketCambioAsync(GetTicketResponse ticket, PointOfSaleItem currentPos, GetCompanyResponse company);

    Task<bool> ImprimirConstanciaCompraAsync(GetPurchaseResponse purchase, PointOfSaleItem currentPos, GetCompanyResponse company, GetProviderResponse? provider = null);

    Task<bool> TestConnectionAsync(string port, int baudRate, bool printTestPage = true);

    void CerrarImpresora();
}
