/*
 * Builds receipt layouts as ESC/POS byte streams and sends them to a serial thermal printer. The
 * layouts cover sales tickets, fiscal invoices, remitos, credit notes, exchange tickets and
 * purchase receipts. Each public print method first waits on _printLock, then takes the port and
 * baud rate from the point of sale (falling back to the company), then calls
 * EnsurePrinterConnection, which keeps one SerialPrinter in _printer and reuses it while the port
 * name stays the same. The layout builders assemble a whole ticket in a ByteArrayBuilder and write
 * it in one call; only the custom-template path writes piece by piece. Every layout is sized to
 * the 40-column LINE_WIDTH, and failures are logged and returned as false rather than thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using ESCPOS_NET;
using ESCPOS_NET.Emitters;
using ESCPOS_NET.Utilities;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.Shared.Utils.Common;

namespace Syrilix.ERP.Desk.Services.TicketPrinter;

using System.Collections.Generic;
using System.Text;

using System.Linq;
using System.Globalization;

/// <summary>
/// Manages ESC/POS thermal printer communication and ticket printing operations.
/// </summary>
internal class TicketPrinterService : ITicketPrinterService, IDisposable, IAsyncDisposable
{
    // Para comandos (Cajón, Cortes)
    private ESCPOS_NET.BasePrinter? _printer;
    /// <summary>
    /// One emitter, created in the constructor, produces every command byte array used by all
    /// layouts and by the connection setup.
    /// </summary>
    private readonly ESCPOS_NET.Emitters.ICommandEmitter _commandEmitter;
    private readonly Microsoft.Extensions.Logging.ILogger<TicketPrinterService> _logger;
    private readonly Microsoft.JSInterop.IJSRuntime _jsRuntime;
    private bool _disposed = false;
    /// <summary>
    /// Port name that the current _printer was opened on, which EnsurePrinterConnection compares to
    /// decide whether to reuse it. TestConnectionAsync and EnsurePrinterConnection set it, and
    /// DisposePrinter clears it together with _printer.
    /// </summary>
    private string? _currentConnectedPort;
    /// <summary>
    /// Column budget for every layout: separators are this long, product rows are padded to it, and
    /// FormatTotalRow right-aligns amounts against it.
    /// </summary>
    private const int LINE_WIDTH = 40; // Ancho estándar 80mm (Font A)
    /// <summary>
    /// Binary semaphore held for the whole of each public print or test call, so only one operation
    /// builds on and writes to _printer at a time. The private helpers rely on the caller already
    /// holding it.
    /// </summary>
    private readonly SemaphoreSlim _printLock = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Only stores dependencies; no port is opened until a test or print call arrives.
    /// </summary>
    public TicketPrinterService(Microsoft.Extensions.Logging.ILogger<TicketPrinterService> logger, Microsoft.JSInterop.IJSRuntime jsRuntime)
    {
        _commandEmitter = new EPSON();
        _logger = logger;
        _jsRuntime = jsRuntime;
    }

/// <summary>
/// Opens a fresh connection on the given port, dropping any existing one first, and sends an
/// initialize command. With printTestPage it also prints one line and cuts. On success the port is
/// recorded, so the next print on the same port reuses this connection. On any exception the
/// connection is closed and false is returned. The baud rate is not stored, so a later print with a
/// different baud rate on the same port still reuses this connection.
/// </summary>
public async Task<bool> TestConnectionAsync(string port, int baudRate, bool printTestPage = true)
    {
        // Awaited before the try, so the finally only releases a slot that was actually taken.
        await _printLock.WaitAsync();
        try
        {
            // Cerramos conexión previa si existe para asegurar limpieza
            if (_printer != null) DisposePrinter();

            // The inner catch disposes the half-opened printer, while the outer finally still
            // releases the lock in every case.
            try 
            {
                // Creamos la impresora SERIAL para la prueba
                _printer = new ESCPOS_NET.SerialPrinter(
                    portName: port,
                    baudRate: baudRate
                );

                // 1. Enviar Comando de Inicialización (flush buffer)
                _printer.Write(_commandEmitter.Initialize());
                
                // 2. Esperar un poco
                await Task.Delay(100); 

                // 3. Enviar texto simple (opcional)
                if (printTestPage)
                {
                    _printer.Write(_commandEmitter.PrintLine("TEST CONECTION OK"));
                    _printer.Write(_commandEmitter.FullCutAfterFeed(2));
                }

                // 4. Guardar el puerto de esta conexión como el activo
		_currentConnectedPort = port;
                _logger.LogInformation("Test de conexión exitoso en {Port}", port);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Fallo el test de conexión");
                DisposePrinter();
                return false;
            }
        }
        finally
        {
            _printLock.Release();
        }
    }
    
/// <summary>
/// Main sale-ticket entry point. It returns false without printing when the point of sale has
/// ticket printing switched off or no port resolves. Otherwise it connects, chooses between the
/// custom template and the built-in layouts, and writes. Any exception thrown after the lock is
/// taken is logged and shown as a browser alert, and the connection is disposed so the next call
/// reconnects.
/// </summary>
public async Task<bool> ImprimirTicketAsync(
        GetTicketResponse ticket,
        Syrilix.Shared.Models.Admin.PointOfSaleItem currentPos,
        Syrilix.ERP.Models.Admin.Company.GetCompanyResponse company,
        byte[]? logoBytes = null)
    {
        await _printLock.WaitAsync();
        try
        {
            _logger.LogInformation("Iniciando impresión Ticket: {TicketNumber}", ticket.InvoiceNumber);
            // Checked before any port work, so a disabled register never opens a connection; no
            // alert is shown for this case.
            if (!currentPos.UseTicketPrinter)
            {
                _logger.LogInformation("La impresión de tickets está desactivada para esta caja.");
                return false;
            }
            // Point-of-sale settings win; company values apply only where the point-of-sale field
            // is null. For example, a null TicketBaudRate on the register with 9600 on the company
            // gives 9600.
            string? portName = currentPos.TicketPort ?? company.TicketPort;
            int baudRate = currentPos.TicketBaudRate ?? company.TicketBaudRate;

            // An empty string on the point of sale does not fall back to the company port, because
            // ?? only replaces null, so that case ends here with an alert.
            if (string.IsNullOrEmpty(portName))
            {
                await NotificarUsuario("No hay puerto de impresora configurado.");
                return false;
            }
            // GESTIÓN DE CONEXIÓN CENTRALIZADA
            try
            {
                // Connection errors get their own message. EnsurePrinterConnection has already
                // cleared the recorded port when it throws.
                EnsurePrinterConnection(portName, baudRate, ticket.InvoiceNumber);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error conectando al puerto {Port}", portName);
                await NotificarUsuario($"Error de conexión: {ex.Message}");
                return false;
            }

            // 2. DETECCIÓN DE FACTURA FISCAL Y PLANTILLAS DE SISTEMA
            bool isFactura = !string.IsNullOrEmpty(ticket.CAE) || 
                         ticket.Source == "FacturaElectronica" ||
                         ticket.InvoiceType == "A" || ticket.InvoiceType == "B" || ticket.InvoiceType == "C" || ticket.InvoiceType == "M" ||
                         ticket.Source == "FacturaElectronica" ||
                         ticket.Source == "2";
            
            // The isFactura flag above treats a ticket as fiscal when it has a CAE, a fiscal
            // Source value, or invoice letter A, B, C or M. A template counts as the system one
            // when it contains one of the built-in column or ticket-number markers, or is just the
            // word Standard. Such templates go to the generated layout instead of placeholder
            // substitution.
            bool isSystemTemplate = !string.IsNullOrWhiteSpace(company.TicketTemplate) && (
                                    company.TicketTemplate.Contains("CANT  DESCRIPCION         PRECIO") || 
                                    company.TicketTemplate.Contains("Ticket: {{TicketNro}}") ||
                                    company.TicketTemplate.Trim().Equals("Standard", StringComparison.OrdinalIgnoreCase));

            // ==============================================================================
            // PLANTILLA PERSONALIZADA (Solo para tickets no fiscales)
            // ==============================================================================
            if (!isFactura && !string.IsNullOrWhiteSpace(company.TicketTemplate) && !isSystemTemplate)
            {
                // Only isFactura is checked here, so non-fiscal remitos and credit notes also take
                // the custom template when one is set. The template method catches its own errors
                // and returns false, so this path neither alerts the user nor disposes the
                // connection on failure.
                bool customRes = await ImprimirConPlantillaAsync(ticket, company, logoBytes, currentPos);
                return customRes;
            }

            // ==============================================================================
            // GENERACIÓN TIPO SUPERMERCADO (Ticket No Fiscal o Fiscal sin PDF/Custom)
            // ==============================================================================
            _printer!.Write(_commandEmitter.Initialize());
            await Task.Delay(50); // Espera CRÍTICA para inicialización de impresoras lentas

            // IMPRIMIR LOGOTIPO (Si fue provisto en bytes BMP) - Respetando el ancho nativo redimensionado
            if (logoBytes != null && logoBytes.Length > 0)
            {
                // Non-BMP logos are skipped inside the helper, and logo errors only log a warning,
                // so the text part still prints.
                await ImprimirLogoAsync(logoBytes);
            }

            // Remitos and credit notes are detected by Source. GenerateInvoiceTicketTextBytes
            // repeats the same checks to choose titles, letters and footers.
            bool esRemito = ticket.Source == "Remito" || ticket.Source == "6";
            bool esNotaCredito = ticket.Source == "CreditNote" || ticket.Source == "NotaCredito";
            
            // Fiscal tickets, remitos and credit notes use the invoice layout; everything else
            // gets the non-fiscal ticket. The whole layout, including the final cut, is built in
            // memory and sent with the single Write below.
            byte[] cmdData = (isFactura || esRemito || esNotaCredito) ? GenerateInvoiceTicketTextBytes(ticket, company, currentPos) : GenerateTicketTextBytes(ticket, company, currentPos);
            
            _printer.Write(cmdData);

            await Task.Delay(500); // Espera final para evitar race condition con desconexión USB

            _logger.LogInformation("Impresión finalizada correctamente.");
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error crítico durante la impresión");
            await NotificarUsuario("Error al imprimir: " + ex.Message);
            // Dropping the connection after a failure forces EnsurePrinterConnection to open a new
            // one on the next call instead of reusing a port that just failed.
            DisposePrinter();
            return false;
	    }
        finally
        {
            _printLock.Release();
        }
    }

    /// <summary>
    /// Reuses _printer only when one exists and was opened on the same port name. Otherwise it
    /// closes whatever is open, opens a new serial connection, and sends initialize and enable
    /// commands. If opening or those first writes throw, _currentConnectedPort is cleared and the
    /// exception is rethrown. The next call then sees no port match, disposes any partial
    /// connection and tries again.
    /// </summary>
    private void EnsurePrinterConnection(string portName, int baudRate, string ticketId)
    {
        // Reuse compares the port name only; a different baud rate for the same port keeps the
        // existing connection.
        if (_printer != null && _currentConnectedPort == portName) return;

        DisposePrinter();
        try
        {
            // Set before construction so the catch has something to undo; on success it marks the
            // connection as reusable.
            _currentConnectedPort = portName;
            _printer = new ESCPOS_NET.SerialPrinter(portName: portName, baudRate: baudRate);
            
            // Inicializar y preparar el buffer de la impresora ANTES de comenzar a imprimir
            _printer.Write(_commandEmitter.Initialize());
            _printer.Write(_commandEmitter.Enable());
        }
        catch 
        {
            _currentConnectedPort = null;
            throw;
        }
    }

    /// <summary>
    /// Sends the logo, centred, only when the byte array is longer than two bytes and starts with
    /// the BMP signature; anything else is ignored without a message. Errors are logged as a
    /// warning and swallowed, so a bad image never stops the ticket.
    /// </summary>
    private async Task ImprimirLogoAsync(byte[] logoBytes)
    {
        try
        {
            // Detectar si es un array de bytes BMP válido (empieza con "BM" -> 66, 77)
            if (logoBytes.Length > 2 && logoBytes[0] == 66 && logoBytes[1] == 77)
            {
                // Enviar el bloque de bits rasterizado completo (sin comprimir ni dividir con GS ( L)
                // Usamos centerAlign en vez de leftAlign para secciones centradas
_printer!.Write(ByteSplicer.Combine(
                    _commandEmitter.CenterAlign(),
                    _commandEmitter.PrintImage(logoBytes, true, false, -1, 1)
                ));
                // Pausa para dar tiempo a la impresora a procesar el gran bloque de memoria RAM
                await Task.Delay(350);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning("No se pudo imprimir el logo: {Message}", ex.Message);
        }
    }

    /// <summary>
    /// Builds one 40-column row with the label on the left and the amount flush right, prefixed by
    /// $, -$ or +$. For example, "TOTAL:" with 1234.5 in es-AR gives "$1.234,50" (9 chars), so
    /// labelSpace is 30, the label is padded to 31, and the row is 40 wide.
    /// </summary>
    private static string FormatTotalRow(string label, decimal amount, System.Globalization.CultureInfo cultura, bool isNegative = false, bool isPositive = false)
    {
        string amountStr = (isNegative ? "-$" : (isPositive ? "+$" : "$")) + amount.ToString("N2", cultura);
        // The extra 1 keeps at least one space between a truncated label and the amount.
        int labelSpace = LINE_WIDTH - amountStr.Length - 1;
        string paddedLabel = label.Length > labelSpace ? label.Substring(0, labelSpace) : label;
        return paddedLabel.PadRight(LINE_WIDTH - amountStr.Length) + amountStr;
    }

    /// <summary>
    /// Builds the non-fiscal ticket in order: company header, TICKET title, number, date, cashier
    /// and client, one or two lines per product, then promo, discount and surcharge rows, the
    /// total, payments, and a footer ending with a feed and full cut. SUBTOTAL is recomputed from
    /// the lines, while TOTAL is taken from ticket.Total as given.
    /// </summary>
    private byte[] GenerateTicketTextBytes(GetTicketResponse ticket, Syrilix.ERP.Models.Admin.Company.GetCompanyResponse company, Syrilix.Shared.Models.Admin.PointOfSaleItem? currentPos = null)
    {
        ByteArrayBuilder sb = new ByteArrayBuilder();
        // es-AR formatting uses "." for thousands and "," for decimals, so 1234.5 prints as
        // 1.234,50.
        CultureInfo culture = new CultureInfo("es-AR");

        // ENCABEZADO COMUN
        sb.Append(_commandEmitter.CenterAlign());
        sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold | PrintStyle.DoubleHeight | PrintStyle.DoubleWidth));
        sb.Append(_commandEmitter.PrintLine(company.Name));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
        if (!string.IsNullOrWhiteSpace(company.BusinessName)) sb.Append(_commandEmitter.PrintLine(company.BusinessName));
        if (!string.IsNullOrWhiteSpace(company.Address)) sb.Append(_commandEmitter.PrintLine(company.Address));
        if (!string.IsNullOrWhiteSpace(company.Phone)) sb.Append(_commandEmitter.PrintLine("Tel: " + company.Phone));
        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
        
        sb.Append(_commandEmitter.CenterAlign());
        sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold | PrintStyle.DoubleHeight));
        sb.Append(_commandEmitter.PrintLine("TICKET"));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.FontB));
        sb.Append(_commandEmitter.PrintLine("DOCUMENTO NO VALIDO COMO FACTURA"));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
        
        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
        
        sb.Append(_commandEmitter.LeftAlign());
        
        // Ticket Nro limpio
        string cleanTicketNo = long.TryParse(ticket.InvoiceNumber, out long n) ? n.ToString() : (ticket.InvoiceNumber?.TrimStart('0') ?? "0");
        // A numeric number loses leading zeros through the long parse, so "00012" gives "12". A
        // non-numeric one only has its leading zeros trimmed, so "00A1" gives "A1". An empty
        // result, which a null or empty number also produces, becomes "0".
        if (string.IsNullOrWhiteSpace(cleanTicketNo)) cleanTicketNo = "0";

        sb.Append(_commandEmitter.PrintLine("TICKET Nº: " + cleanTicketNo));
        sb.Append(_commandEmitter.PrintLine($"FECHA: {ticket.InvoiceDt.ToArgentinaTime():dd/MM/yyyy HH:mm:ss}"));
        
        // Cashier label falls back in this order: the ticket's PosName, the current register name,
        // "Puesto" with the ticket's point-of-sale number, "Puesto" with the company's
        // ArcaPointOfSale, and finally "Puesto 1".
        string posName = !string.IsNullOrWhiteSpace(ticket.PosName) ? ticket.PosName :
                         !string.IsNullOrWhiteSpace(currentPos?.Name) ? currentPos.Name :
                         (ticket.PointOfSale > 0 ? $"Puesto {ticket.PointOfSale}" : (company.ArcaPointOfSale.HasValue ? $"Puesto {company.ArcaPointOfSale.Value}" : "Puesto 1"));
        sb.Append(_commandEmitter.PrintLine("CAJERO: " + posName));
        // The client line goes through WrapTextForPrinter, so long names continue on the following
        // lines with accents replaced. A null name prints as Consumidor Final.
        foreach (var wrapLine in WrapTextForPrinter("CLIENTE: " + (ticket.ClientName ?? "Consumidor Final"), LINE_WIDTH))
        {
            sb.Append(_commandEmitter.PrintLine(wrapLine));
        }
        
        if (!string.IsNullOrWhiteSpace(ticket.DocNumber))
        {
             sb.Append(_commandEmitter.PrintLine("CUIT/DNI: " + ticket.DocNumber));
        }

        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
        
        // PRODUCTOS
        sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold));
        // Header columns match the product rows below: a 4-char unit, the description, an 8-char
        // unit price and a 9-char line total.
        sb.Append(_commandEmitter.PrintLine("CANT DESCRIPCION         P.UNIT     TOTAL"));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));

        decimal subtotalGeneral = 0;
        if (ticket.SaleProducts != null)
        {
            foreach (var p in ticket.SaleProducts)
            {
                // SUBTOTAL accumulates list value (quantity times unit price), not TotalLine, so
                // discounts and surcharges appear as separate rows beneath it.
                subtotalGeneral += (p.Quantity * p.Price); 
                
                // Unidad (rellenada a 4 caracteres)
                string u = Syrilix.ERP.Models.Shared.UnitHelper.FormatQuantity(p.Quantity, p.UnitAbbreviation);
                // Units shorter than 4 characters are padded; longer ones are kept whole, which
                // shrinks the description space for that row.
                string unit = u.Length < 4 ? u.PadRight(4) : u;

                // Descripción sin precios acoplados
                string name = SanitizeForPrinter((p.Description ?? "").Trim());

                // Columnas de precio (8 y 9 caracteres de ancho fijo alineados a la derecha, separadas por 1 espacio)
                string pStr = p.Price.ToString("N2", culture).PadLeft(8);
                string tStr = p.TotalLine.ToString("N2", culture).PadLeft(9);
                // The price block is 8 + 1 + 9 = 18 characters when both amounts fit their widths;
                // larger amounts make it wider.
                string rightSide = $"{pStr} {tStr}";

                // REGLAS DE IMPRESIÓN NATIVAS:
                int spaceForLeft = LINE_WIDTH - unit.Length - 2 - rightSide.Length;

                // With a 4-char unit and an 18-char price block, the two separating spaces leave
                // 40 - 4 - 2 - 18 = 16 characters for the description. A name that fits is padded
                // so the row is exactly 40 characters.
                if (spaceForLeft > 0 && name.Length <= spaceForLeft)
                {
                    // Enters unique right after price in first line
                    string paddedName = name.PadRight(spaceForLeft);
                    sb.Append(_commandEmitter.PrintLine($"{unit} {paddedName} {rightSide}"));
                }
                else
                {
                    // Item is too long: truncate it to 40 to guarantee 40 characters per line
                    string truncatedName = name.Length > LINE_WIDTH ? name.Substring(0, LINE_WIDTH) : name;
                    // A name too long for the shared row prints alone, cut at 40 characters, and
                    // the amounts move to the next line.
                    sb.Append(_commandEmitter.PrintLine(truncatedName));
                    
                    // Render price below
                    int secondLineSpace = Math.Max(1, LINE_WIDTH - unit.Length - rightSide.Length);
                    // Second line: unit on the left, price block on the right, with 40 - 4 - 18 =
                    // 18 spaces between in the usual case. Math.Max keeps at least one space when
                    // the amounts are very wide.
                    sb.Append(_commandEmitter.PrintLine(unit + new string(' ', secondLineSpace) + rightSide));
                }

                // Promociones y Descuentos/Recargos Ocultos
                if (p.IsPromo && !string.IsNullOrWhiteSpace(p.PromotionName))
                {
                    // A promo line takes precedence over the percent-discount line for the same
                    // product, while the surcharge line is independent and can follow either. The
                    // promo text is cut at 40 columns, and its amount uses the current culture's
                    // N2 rather than es-AR.
                    string promoTxt = p.PromoDiscountAmount > 0 
                        ? $"  * Promo: {p.PromotionName} (-${p.PromoDiscountAmount:N2})"
                        : $"  * Promo: {p.PromotionName}";
                    if (promoTxt.Length > LINE_WIDTH) promoTxt = promoTxt.Substring(0, LINE_WIDTH);
                    sb.Append(_commandEmitter.PrintLine(promoTxt));
                }
                else if (p.DiscountPercent > 0)
                {
                    // Percentages print with up to two decimals and no trailing zeros, so 10.50
                    // shows as 10.5.
                    sb.Append(_commandEmitter.PrintLine($"  * Desc: {p.DiscountPercent:0.##}%"));
                }

                if (p.SurchargePercent > 0)
                {
                    sb.Append(_commandEmitter.PrintLine($"  * Rec: {p.SurchargePercent:0.##}%"));
                }
            }
        }
        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));

        // --- RESUMEN DE PROMOCIONES / OFERTAS HELPER ---
        
        decimal calcSubtotalGeneral = subtotalGeneral;
        // The shared engine groups the products into one summary per promotion. Each summary gets
        // a savings row, and a combined row follows only when there are two or more.
        var promoSummaries = Syrilix.ERP.Models.Pricing.PromotionCalculationEngine.SummarizePromotions(ticket.SaleProducts);
        decimal totalAhorroPromos = promoSummaries.Sum(x => x.TotalDiscount);

        // 1. SUBTOTAL (Alineado a la derecha)
        sb.Append(_commandEmitter.PrintLine(FormatTotalRow("SUBTOTAL:", calcSubtotalGeneral, culture, isNegative: false)));

        if (promoSummaries.Count > 0)
        {
            foreach (var promo in promoSummaries)
            {
                sb.Append(_commandEmitter.PrintLine(FormatTotalRow($"AHORRO {promo.PromotionName.ToUpper()}:", promo.TotalDiscount, culture, isNegative: true)));
            }
            if (promoSummaries.Count > 1)
            {
                sb.Append(_commandEmitter.PrintLine(FormatTotalRow($"TOTAL AHORRO PROMOS:", totalAhorroPromos, culture, isNegative: true)));
            }
        }

        // The general discount sums DiscountAmountWhitTax only over lines that are not promos or
        // whose promo discount is zero, so lines with a nonzero promo discount stay out of this
        // row. The percentage in the label comes from ticket.Discount and appears only when it is
        // positive.
        decimal discountGeneral = ticket.SaleProducts?.Where(x => !x.IsPromo || x.PromoDiscountAmount == 0).Sum(x => x.DiscountAmountWhitTax) ?? 0;
        if (discountGeneral > 0)
        {
            string discLabel = ticket.Discount > 0 ? $"DESCUENTO GENERAL ({ticket.Discount:0.##}%):" : "DESCUENTO GENERAL:";
            sb.Append(_commandEmitter.PrintLine(FormatTotalRow(discLabel, discountGeneral, culture, isNegative: true)));
        }

        // Surcharges are summed over every line, whether it is a promo or not.
        decimal surchargeGeneral = ticket.SaleProducts?.Sum(x => x.SurchargeAmountWhitTax) ?? 0;
        if (surchargeGeneral > 0)
        {
            string surLabel = ticket.Surcharge > 0 ? $"RECARGO GENERAL ({ticket.Surcharge:0.##}%):" : "RECARGO GENERAL:";
            sb.Append(_commandEmitter.PrintLine(FormatTotalRow(surLabel, surchargeGeneral, culture, isPositive: true)));
        }

        sb.Append(_commandEmitter.PrintLine(new string('=', LINE_WIDTH)));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold | PrintStyle.DoubleHeight));
        // The total row uses double height but not double width, so the 40-column padding from
        // FormatTotalRow still fits the line.
        sb.Append(_commandEmitter.PrintLine(FormatTotalRow("TOTAL:", ticket.Total, culture)));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
        
        // FORMAS DE PAGO
        if (ticket.Payments != null && ticket.Payments.Any())
        {
            sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
            sb.Append(_commandEmitter.LeftAlign());
            sb.Append(_commandEmitter.PrintLine("FORMAS DE PAGO:"));
            foreach (var pay in ticket.Payments)
            {
                // One right-aligned row per payment; a null payment type prints as Pago.
                sb.Append(_commandEmitter.PrintLine(FormatTotalRow(pay.PaymentType ?? "Pago", pay.Amount, culture)));
            }
        }

        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
        
        // FOOTER COMUN
        sb.Append(_commandEmitter.CenterAlign());
        sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold));
        sb.Append(_commandEmitter.PrintLine("COMPROBANTE NO FISCAL"));
        sb.Append(_commandEmitter.PrintLine("DOCUMENTO NO VALIDO COMO FACTURA"));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));

        sb.Append(_commandEmitter.PrintLine("¡GRACIAS POR SU COMPRA!")); 
        if (!string.IsNullOrEmpty(company.Facebook) || !string.IsNullOrEmpty(company.Instagram))
        {
            sb.Append(_commandEmitter.PrintLine(null));
            if (!string.IsNullOrEmpty(company.Facebook)) sb.Append(_commandEmitter.PrintLine("FB: " + company.Facebook));
            if (!string.IsNullOrEmpty(company.Instagram)) sb.Append(_commandEmitter.PrintLine("IG: " + company.Instagram));
        }

        // Extra blank lines are fed before the feed-and-cut command that ends the ticket.
        sb.Append(_commandEmitter.PrintLine("\n\n\n"));
        sb.Append(_commandEmitter.FullCutAfterFeed(2));

        return sb.ToArray();
    }

    /// <summary>
    /// Builds the layout for fiscal tickets, remitos and credit notes. It includes the full company
    /// tax header, a title with letter, point of sale and number, client tax data, product rows
    /// whose columns depend on letter A, totals with VAT detail for A, a tax-content block for B,
    /// payments, a CAE block with QR, and a footer chosen by document kind. For letter A, line
    /// amounts are shown net of VAT; for other letters they include VAT.
    /// </summary>
    private byte[] GenerateInvoiceTicketTextBytes(GetTicketResponse ticket, Syrilix.ERP.Models.Admin.Company.GetCompanyResponse company, Syrilix.Shared.Models.Admin.PointOfSaleItem? currentPos = null)
    {
        ByteArrayBuilder sb = new ByteArrayBuilder();
        CultureInfo culture = new CultureInfo("es-AR");

        // ENCABEZADO COMUN
        sb.Append(_commandEmitter.CenterAlign());
        sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold | PrintStyle.DoubleHeight | PrintStyle.DoubleWidth));
        sb.Append(_commandEmitter.PrintLine(company.Name));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.None));

        if (!string.IsNullOrEmpty(company.Address)) sb.Append(_commandEmitter.PrintLine(company.Address));
        // The city line prints zip code and state even when they are empty, for example as "()
        // City - ".
        if (!string.IsNullOrEmpty(company.City)) sb.Append(_commandEmitter.PrintLine($"({company.ZipCode}) {company.City} - {company.State}"));
        if (!string.IsNullOrEmpty(company.Phone)) sb.Append(_commandEmitter.PrintLine("Tel: " + company.Phone));
        if (!string.IsNullOrEmpty(company.IvaName)) sb.Append(_commandEmitter.PrintLine(company.IvaName));
        if (!string.IsNullOrEmpty(company.CUIT)) sb.Append(_commandEmitter.PrintLine("CUIT: " + company.CUIT));
        if (!string.IsNullOrEmpty(company.IngBruto)) sb.Append(_commandEmitter.PrintLine("IIBB: " + company.IngBruto));
        if (company.StartDate.HasValue) sb.Append(_commandEmitter.PrintLine($"Inicio Act.: {company.StartDate.Value:dd/MM/yyyy}"));

        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
        
        // DETECCIÓN DE REMITO vs FACTURA vs NOTA DE CRÉDITO
        bool esRemito = ticket.Source == "Remito" || ticket.Source == "6"; 
        bool esNotaCredito = ticket.Source == "CreditNote" || ticket.Source == "NotaCredito";
        
        sb.Append(_commandEmitter.CenterAlign());
        
        if (esRemito)
        {
            sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold));
            sb.Append(_commandEmitter.PrintLine("DOCUMENTO NO VÁLIDO COMO FACTURA"));
            sb.Append(_commandEmitter.PrintLine("REMITO DE CONTINGENCIA"));
            sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
        }
        
        // Detectar si es un ticket fiscal retail (CAE o Source no vacíos y tipo válido)
        bool isFiscalReceipt = !string.IsNullOrEmpty(ticket.CAE) || 
                               ticket.Source == "FacturaElectronica" ||
                               ticket.Source == "2" ||
                               ticket.InvoiceType == "A" || ticket.InvoiceType == "B" || ticket.InvoiceType == "C" || ticket.InvoiceType == "M";
                               
        // Title selection: Remito takes precedence over everything. Source "CreditNote" gives
        // DEVOLUCIÓN DE TICKET with InvoiceType "X" and NOTA DE CRÉDITO with "B". A non-remito,
        // non-credit ticket with letter C gives TICKET FACTURA, and one with no fiscal marker
        // gives COMPROBANTE.
        string commprobanteType = esRemito ? "REMITO" : 
                                  esNotaCredito ? (ticket.InvoiceType == "X" ? "DEVOLUCIÓN DE TICKET" : "NOTA DE CRÉDITO") : 
                                  (isFiscalReceipt ? "TICKET FACTURA" : "COMPROBANTE");
                                  
        // The letter is R for remitos, otherwise the ticket's InvoiceType when set, otherwise X
        // for credit notes and B for everything else. A credit note with no InvoiceType therefore
        // prints NOTA DE CRÉDITO "X".
        string invoiceLetter = esRemito ? "R" : 
                               (!string.IsNullOrEmpty(ticket.InvoiceType) ? ticket.InvoiceType : 
                               (esNotaCredito ? "X" : "B"));
        
        // Cabecera de Documento: COMPROBANTE "B"
        sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold | PrintStyle.DoubleHeight));
        sb.Append(_commandEmitter.PrintLine($"{commprobanteType} \"{invoiceLetter}\""));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.None));

        // Suffixes and Number
        int pos = ticket.PointOfSale > 0 ? ticket.PointOfSale : (company.ArcaPointOfSale ?? 1);
        // The point of sale falls back to the company's ArcaPointOfSale and then to 1, and is
        // zero-padded to four digits, so 3 prints as 0003.
        string posStr = pos.ToString("D4");
        
        // Limpieza robusta para quitar ceros a la izquierda
        long.TryParse(ticket.InvoiceNumber, out long cleanNum);
        // A numeric invoice number is normalised to eight digits, so "1234" and "00001234" both
        // give 00001234. If parsing fails, cleanNum is 0, so a non-empty, non-numeric value such
        // as "A12" is left-padded instead and prints as 00000A12. Values longer than eight digits
        // print in full.
        string invStr = cleanNum.ToString("D8");
        if (invStr == "00000000" && !string.IsNullOrWhiteSpace(ticket.InvoiceNumber))
            invStr = ticket.InvoiceNumber.PadLeft(8, '0');
            
        string nroPrefix = esRemito ? "REMITO Nº" : (esNotaCredito ? (ticket.InvoiceType == "X" ? "DEVOLUCIÓN Nº" : "NC Nº") : "FACTURA Nº");
        sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold));
        sb.Append(_commandEmitter.PrintLine($"{nroPrefix}: {posStr}-{invStr}"));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
        
        sb.Append(_commandEmitter.PrintLine($"Fecha: {ticket.InvoiceDt.ToArgentinaTime():dd/MM/yyyy HH:mm:ss}"));

        // For credit notes, the reason line is taken from the ticket's DiscountComment field.
        if (esNotaCredito && !string.IsNullOrWhiteSpace(ticket.DiscountComment))
        {
            sb.Append(_commandEmitter.PrintLine("Motivo: " + ticket.DiscountComment));
        }

        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));

        // Same cashier fallback chain as the non-fiscal layout, written inline.
        sb.Append(_commandEmitter.PrintLine("CAJERO: " + (!string.IsNullOrWhiteSpace(ticket.PosName) ? ticket.PosName : (!string.IsNullOrWhiteSpace(currentPos?.Name) ? currentPos.Name : (ticket.PointOfSale > 0 ? $"Puesto {ticket.PointOfSale}" : (company.ArcaPointOfSale.HasValue ? $"Puesto {company.ArcaPointOfSale.Value}" : "Puesto 1")))))); 
        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
        sb.Append(_commandEmitter.LeftAlign());
        
        foreach (var wrapLine in WrapTextForPrinter("Cliente: " + (ticket.ClientName ?? "Consumidor Final"), LINE_WIDTH))
        {
            sb.Append(_commandEmitter.PrintLine(wrapLine));
        }
        if (!string.IsNullOrEmpty(ticket.DocNumber)) sb.Append(_commandEmitter.PrintLine("CUIT/DNI: " + ticket.DocNumber));
        // The client VAT condition defaults to Consumidor Final when it is missing.
        sb.Append(_commandEmitter.PrintLine("Cond. IVA: " + (ticket.ClientIvaName ?? "Consumidor Final")));
        if (!string.IsNullOrEmpty(ticket.ClientAddress)) sb.Append(_commandEmitter.PrintLine("Direccion: " + ticket.ClientAddress));
        
        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
        
        // PRODUCTOS
        sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold));
        // Letter A gets net and VAT-rate columns. Every other letter, including remitos and credit
        // notes without A, uses the unit-price layout.
        if (ticket.InvoiceType == "A")
        {
            sb.Append(_commandEmitter.PrintLine("CANT DESCRIPCION  NETO   IVA    TOTAL"));
        }
        else
        {
            sb.Append(_commandEmitter.PrintLine("CANT DESCRIPCION         P.UNIT     TOTAL"));
        }
        sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));

        decimal subtotal = 0;
        if (ticket.SaleProducts != null)
        {
            foreach (var p in ticket.SaleProducts)
            {
                // Unidad (rellenada a 4 caracteres)
                string u = Syrilix.ERP.Models.Shared.UnitHelper.FormatQuantity(p.Quantity, p.UnitAbbreviation);
                string unit = u.Length < 4 ? u.PadRight(4) : u;

                // Limpiar acentos, pipes rotos y espacios externos antes de formatear para evitar explosiones del wrap y desalineaciones
                string name = SanitizeForPrinter((p.Description ?? "").Trim());

                if (ticket.InvoiceType == "A")
                {
                    // The net unit price backs VAT out of the VAT-inclusive price, so 121 at 21%
                    // gives 121 / 1.21 = 100. The line amount, however, uses p.NetAmount from the
                    // model rather than quantity times this value.
                    var neto = p.Price / (1 + (p.TaxRate / 100));
                    string nStr = neto.ToString("N2", culture).PadLeft(7);
                    // Rates print with at most one decimal in es-AR, so 10.5 shows as 10,5% and 21
                    // as 21%.
                    string iStr = (p.TaxRate.ToString("0.#", culture) + "%").PadLeft(4);
                    decimal netC = p.NetAmount;
                    string tStr = netC.ToString("N2", culture).PadLeft(8);
                    // The block is 7 + 1 + 4 + 1 + 8 = 21 chars when the values fit, leaving 40 -
                    // 4 - 2 - 21 = 13 for the description. Longer names drop to a line of their
                    // own, as in the letter-B branch.
                    string rightSide = $"{nStr} {iStr} {tStr}";

                    // REGLAS DE IMPRESIÓN TICKET A:
                    int spaceForLeft = LINE_WIDTH - unit.Length - 2 - rightSide.Length;
                    
                    if (spaceForLeft > 0 && name.Length <= spaceForLeft)
                    {
                        string paddedName = name.PadRight(spaceForLeft);
                        sb.Append(_commandEmitter.PrintLine($"{unit} {paddedName} {rightSide}"));
                    }
                    else
                    {
                        string truncatedName = name.Length > LINE_WIDTH ? name.Substring(0, LINE_WIDTH) : name;
                        sb.Append(_commandEmitter.PrintLine(truncatedName));
                        
                        int fallbackSpace = Math.Max(1, LINE_WIDTH - unit.Length - rightSide.Length);
                        sb.Append(_commandEmitter.PrintLine(unit + new string(' ', fallbackSpace) + rightSide));
                    }
                    // For letter A the subtotal is the sum of net line amounts. For other letters
                    // it is the sum of TotalLine, unlike the non-fiscal layout, which sums
                    // quantity times price.
                    subtotal += netC;
                }
                else
                {
                    string pStr = p.Price.ToString("N2", culture).PadLeft(8);
                    decimal totC = p.TotalLine;
                    string tStr = totC.ToString("N2", culture).PadLeft(9);
                    string rightSide = $"{pStr} {tStr}";

                    // REGLAS DE IMPRESIÓN TICKET CONSUMIDOR FINAL B:
                    int spaceForLeft = LINE_WIDTH - unit.Length - 2 - rightSide.Length;

                    if (spaceForLeft > 0 && name.Length <= spaceForLeft)
                    {
                        string paddedName = name.PadRight(spaceForLeft);
                        sb.Append(_commandEmitter.PrintLine($"{unit} {paddedName} {rightSide}"));
                    }
                    else
                    {
                        string truncatedName = name.Length > LINE_WIDTH ? name.Substring(0, LINE_WIDTH) : name;
                        sb.Append(_commandEmitter.PrintLine(truncatedName));
                        
                        int fallbackSpace = Math.Max(1, LINE_WIDTH - unit.Length - rightSide.Length);
                        sb.Append(_commandEmitter.PrintLine(unit + new string(' ', fallbackSpace) + rightSide));
                    }
                    // TotalLine is both printed and accumulated, so SUBTOTAL for non-A letters
                    // matches the column total.
                    subtotal += p.TotalLine;
                }

                // Promociones y Descuentos/Recargos Ocultos
                if (p.IsPromo && !string.IsNullOrWhiteSpace(p.PromotionName))
                {
                    string promoTxt = p.PromoDiscountAmount > 0 
                        ? $"  * Promo: {p.PromotionName} (-${p.PromoDiscountAmount:N2})"
                        : $"  * Promo: {p.PromotionName}";
                    if (promoTxt.Length > LINE_WIDTH) promoTxt = promoTxt.Substring(0, LINE_WIDTH);
                    sb.Append(_commandEmitter.PrintLine(promoTxt));
                }
                else if (p.DiscountPercent > 0)
                {
                    sb.Append(_commandEmitter.PrintLine($"  * Desc: {p.DiscountPercent:0.##}%"));
                }

                if (p.SurchargePercent > 0)
                {
                    sb.Append(_commandEmitter.PrintLine($"  * Rec: {p.SurchargePercent:0.##}%"));
                }
            }
        }
        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));

        // TOTALES TICKET A / B
        decimal calcSubtotal = subtotal;
        var promoSummaries = Syrilix.ERP.Models.Pricing.PromotionCalculationEngine.SummarizePromotions(ticket.SaleProducts);
        decimal totalAhorroPromos = promoSummaries.Sum(x => x.TotalDiscount);
        
        // For letter A, discounts and surcharges stored with tax are converted to net using each
        // line's own rate, so 12.10 at 21% becomes 10; other letters keep the tax-inclusive
        // amount. disc leaves out lines with a nonzero promo discount. allDisc includes every line
        // and is used only for NETO GRAVADO.
        decimal disc = ticket.SaleProducts?.Where(x => !x.IsPromo || x.PromoDiscountAmount == 0).Sum(x => ticket.InvoiceType == "A" ? x.DiscountAmountWhitTax / (1 + (x.TaxRate / 100)) : x.DiscountAmountWhitTax) ?? 0;
        decimal allDisc = ticket.SaleProducts?.Sum(x => ticket.InvoiceType == "A" ? x.DiscountAmountWhitTax / (1 + (x.TaxRate / 100)) : x.DiscountAmountWhitTax) ?? 0;
        decimal surcharge = ticket.SaleProducts?.Sum(x => ticket.InvoiceType == "A" ? x.SurchargeAmountWhitTax / (1 + (x.TaxRate / 100)) : x.SurchargeAmountWhitTax) ?? 0;
        decimal ticketTotal = ticket.Total;

        // 1. SUBTOTAL (Alineado a la derecha)
        sb.Append(_commandEmitter.PrintLine(FormatTotalRow("SUBTOTAL:", calcSubtotal, culture)));

        if (promoSummaries.Count > 0)
        {
            foreach (var promo in promoSummaries)
            {
                sb.Append(_commandEmitter.PrintLine(FormatTotalRow($"AHORRO {promo.PromotionName.ToUpper()}:", promo.TotalDiscount, culture, isNegative: true)));
            }
            if (promoSummaries.Count > 1)
            {
                sb.Append(_commandEmitter.PrintLine(FormatTotalRow($"TOTAL AHORRO PROMOS:", totalAhorroPromos, culture, isNegative: true)));
            }
        }

        if (disc > 0) 
        {
            string discLabel = ticket.Discount > 0 ? $"DESCUENTO GENERAL ({ticket.Discount:0.##}%):" : "DESCUENTO GENERAL:";
            sb.Append(_commandEmitter.PrintLine(FormatTotalRow(discLabel, disc, culture, isNegative: true)));
        }
        if (surcharge > 0)
        {
            // Unlike the non-fiscal layout, this surcharge label never shows a percentage.
            sb.Append(_commandEmitter.PrintLine(FormatTotalRow("RECARGO:", surcharge, culture, isPositive: true)));
        }
        
        if (ticket.InvoiceType == "A")
        {
            // The net taxed base is net subtotal minus all net discounts plus net surcharges, for
            // example 1000 - 50 + 20 = 970. The VAT rows come straight from the ticket's Total21
            // and Total105 and print only when positive.
            decimal net = calcSubtotal - allDisc + surcharge;
            sb.Append(_commandEmitter.PrintLine(FormatTotalRow("NETO GRAVADO:", net, culture)));
        
            if (ticket.Total21 > 0) 
                sb.Append(_commandEmitter.PrintLine(FormatTotalRow("IVA 21%:", ticket.Total21, culture)));
            if (ticket.Total105 > 0) 
                sb.Append(_commandEmitter.PrintLine(FormatTotalRow("IVA 10.5%:", ticket.Total105, culture)));
        }

        sb.Append(_commandEmitter.PrintLine(new string('=', LINE_WIDTH)));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold | PrintStyle.DoubleHeight));
        // TOTAL always prints ticket.Total, never the subtotal computed above.
        sb.Append(_commandEmitter.PrintLine(FormatTotalRow("TOTAL:", ticketTotal, culture)));
        sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
        
        // CONTENIDO IMPOSITIVO (LEY 27.743) - SOLO FACTURA B
        if (ticket.InvoiceType == "B" && ticket.SaleProducts != null)
        {
            sb.Append(_commandEmitter.PrintLine(null));
            sb.Append(_commandEmitter.CenterAlign());
            sb.Append(_commandEmitter.SetStyles(PrintStyle.FontB | PrintStyle.Italic));
            sb.Append(_commandEmitter.PrintLine("Ley 27.743 Transparencia Fiscal:"));
            
            // VAT content is the sum of each line's TaxAmount, formatted as es-AR currency; the
            // following line for other taxes is fixed at zero.
            decimal ivaContent = ticket.SaleProducts.Sum(x => x.TaxAmount);
            sb.Append(_commandEmitter.PrintLine("IVA Contenido: " + ivaContent.ToString("C", culture)));
            sb.Append(_commandEmitter.PrintLine("Otros Impuestos Nac. Indirectos: $0,00")); // No se maneja Imp Internos
            sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
        }
        
        // FORMAS DE PAGO
        if (ticket.Payments != null && ticket.Payments.Any())
        {
            sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
            sb.Append(_commandEmitter.LeftAlign());
            sb.Append(_commandEmitter.PrintLine("FORMAS DE PAGO:"));
            foreach (var pay in ticket.Payments)
            {
                sb.Append(_commandEmitter.PrintLine(FormatTotalRow(pay.PaymentType ?? "Pago", pay.Amount, culture)));
            }
        }

        // The authorization block and QR print only when a CAE exists, whatever the document kind.
        if (!string.IsNullOrEmpty(ticket.CAE))
        {
            sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
            sb.Append(_commandEmitter.CenterAlign());
            sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold));
            sb.Append(_commandEmitter.PrintLine("Comprobante Autorizado"));
            sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
            
            sb.Append(_commandEmitter.PrintLine($"CAE Nº: {ticket.CAE}"));
            // The expiration value is printed with its default string form; no explicit format is
            // applied.
            sb.Append(_commandEmitter.PrintLine($"Vto. CAE: {ticket.ExpirationDate}"));
            
            if (!string.IsNullOrEmpty(ticket.QrCodeAfip))
            {
                sb.Append(_commandEmitter.PrintLine(null)); // Pequeño espacio
                // Usaremos Native PrintQRCode o Text fallback.
                try 
                {
                    // If the emitter throws while building the QR bytes, the raw QR text is
                    // printed instead so the data still reaches paper. Nothing is sent to the
                    // printer until the whole layout is built.
                    sb.Append(_commandEmitter.PrintQRCode(ticket.QrCodeAfip, TwoDimensionCodeType.QRCODE_MODEL2, Size2DCode.NORMAL, CorrectionLevel2DCode.PERCENT_7));
                }
                catch (Exception ex) 
                {
                    _logger.LogWarning("Advertencia al imprimir QR: {Message}", ex.Message);
                    sb.Append(_commandEmitter.PrintLine("QR AFIP:"));
                    sb.Append(_commandEmitter.PrintLine(ticket.QrCodeAfip));
                }
            }
        }

        sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
        
        // FOOTER COMUN
        sb.Append(_commandEmitter.CenterAlign());
        // Remitos repeat the no-invoice banner at the bottom, in addition to the one in the
        // header.
        if (ticket.Source == "Remito" || ticket.Source == "6") 
        {
             sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold));
             sb.Append(_commandEmitter.PrintLine("DOCUMENTO NO VALIDO COMO FACTURA"));
             sb.Append(_commandEmitter.PrintLine("REMITO DE CONTINGENCIA"));
             sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
             sb.Append(_commandEmitter.PrintLine(null));
        }

        // Credit notes close with a return notice instead of the thank-you line.
        if (ticket.Source == "CreditNote" || ticket.Source == "NotaCredito")
        {
            sb.Append(_commandEmitter.PrintLine("COMPROBANTE DE DEVOLUCIÓN"));
        }
        else
        {
            sb.Append(_commandEmitter.PrintLine("¡GRACIAS POR SU COMPRA!")); 
        }
        if (!string.IsNullOrEmpty(company.Facebook) || !string.IsNullOrEmpty(company.Instagram))
        {
            sb.Append(_commandEmitter.PrintLine(null));
            if (!string.IsNullOrEmpty(company.Facebook)) sb.Append(_commandEmitter.PrintLine("FB: " + company.Facebook));
            if (!string.IsNullOrEmpty(company.Instagram)) sb.Append(_commandEmitter.PrintLine("IG: " + company.Instagram));
        }

        sb.Append(_commandEmitter.PrintLine("\n\n\n"));
        sb.Append(_commandEmitter.FullCutAfterFeed(2));

        return sb.ToArray();
    }

    /// <summary>
    /// Prints from company.TicketTemplate by string substitution. It writes initialize and the
    /// optional logo right away, then replaces placeholders in a fixed order and expands the
    /// Articulos and Promociones blocks with regular expressions. Finally it splits the result into
    /// lines, skips blank ones, wraps each to 40 columns and writes them one at a time before the
    /// cut. It relies on the caller holding the lock and having connected _printer. Exceptions are
    /// logged and turned into false, and anything already written stays printed.
    /// </summary>
    private async Task<bool> ImprimirConPlantillaAsync(GetTicketResponse ticket, Syrilix.ERP.Models.Admin.Company.GetCompanyResponse company, byte[]? logoBytes, Syrilix.Shared.Models.Admin.PointOfSaleItem? currentPos = null)
    {
        try
        {
            ICommandEmitter emitter = _commandEmitter;

            _printer!.Write(emitter.Initialize());

            if (logoBytes != null && logoBytes.Length > 0)
            {
                _printer.Write(emitter.CenterAlign());
                // Unlike the built-in path, the logo is sent without the BMP check and outside the
                // logo helper's own try/catch, so an image error aborts the whole template.
                _printer.Write(emitter.PrintImage(logoBytes, true, false, -1, 1));
                await Task.Delay(350);
            }

            string html = company.TicketTemplate ?? "";
            
            // Reemplazos básicos de variables
            // TicketNro limpio
            string cleanTicketNo = long.TryParse(ticket.InvoiceNumber, out long n) ? n.ToString() : (ticket.InvoiceNumber?.TrimStart('0') ?? "0");
            if (string.IsNullOrWhiteSpace(cleanTicketNo)) cleanTicketNo = "0";

            string posName = !string.IsNullOrWhiteSpace(ticket.PosName) ? ticket.PosName :
                             !string.IsNullOrWhiteSpace(currentPos?.Name) ? currentPos.Name :
                             (ticket.PointOfSale > 0 ? $"Puesto {ticket.PointOfSale}" : (company.ArcaPointOfSale.HasValue ? $"Puesto {company.ArcaPointOfSale.Value}" : "Puesto 1"));

            // Subtotal exclusivo de Supermercado/Retail (Precios con IVA incluido)
            decimal ticketSubtotal = ticket.SaleProducts?.Sum(x => (x.Quantity * x.Price)) ?? 0;
            
            // Replacements de compañía comunes
            html = html.Replace("{{Empresa}}", company.Name ?? "");
            html = html.Replace("{{Direccion}}", company.Address ?? "");

            // When a fiscal field is empty, the labelled form such as "CUIT: {{CUIT}}" is removed
            // first so the label does not stay behind. The bare placeholder is cleared next, and
            // the empty line left over is dropped at print time.
            if (string.IsNullOrWhiteSpace(company.CUIT)) { html = html.Replace("CUIT: {{CUIT}}", string.Empty); html = html.Replace("{{CUIT}}", string.Empty); }
            else html = html.Replace("{{CUIT}}", company.CUIT);

            if (string.IsNullOrWhiteSpace(company.IngBruto)) { html = html.Replace("IIBB: {{IngresosBrutos}}", string.Empty); html = html.Replace("Ingresos Brutos: {{IngresosBrutos}}", string.Empty); html = html.Replace("{{IngresosBrutos}}", string.Empty); }
            else html = html.Replace("{{IngresosBrutos}}", company.IngBruto);

            if (string.IsNullOrWhiteSpace(company.IvaName)) { html = html.Replace("IVA: {{IVA}}", string.Empty); html = html.Replace("{{IVA}}", string.Empty); }
            else html = html.Replace("{{IVA}}", company.IvaName);

            html = html.Replace("{{Telefono}}", company.Phone ?? "");
            
            // Replacements de Ticket
            html = html.Replace("{{TicketNro}}", cleanTicketNo);
            // {{Fecha}} uses the same Argentina-time conversion and format as the built-in
            // layouts.
            html = html.Replace("{{Fecha}}", ticket.InvoiceDt.ToArgentinaTime().ToString("dd/MM/yyyy HH:mm:ss"));
            html = html.Replace("{{Vendedor}}", ticket.SellerName ?? "Admin");
            html = html.Replace("{{Cajero}}", posName);
            // {{PuntoVenta}} receives the same value as {{Cajero}}.
            html = html.Replace("{{PuntoVenta}}", posName); // Fallback pos
            
            html = html.Replace("{{Cliente}}", ticket.ClientName ?? "Consumidor Final");
            html = html.Replace("{{Documento}}", ticket.DocNumber ?? "");
            
            // The client VAT condition placeholder is always removed, with or without its label.
            html = html.Replace("COND. IVA: {{CondIva}}", string.Empty); html = html.Replace("Cond. IVA: {{CondIva}}", string.Empty); html = html.Replace("{{CondIva}}", string.Empty);
            
            // Amount placeholders use C2 with the current thread culture, not the es-AR culture
            // the built-in layouts pass. {{Subtotal}} is quantity times price summed over all
            // lines.
            html = html.Replace("{{Subtotal}}", ticketSubtotal.ToString("C2"));
            
            decimal ticketSurcharges = ticket.SaleProducts?.Sum(x => x.SurchargeAmountWhitTax) ?? 0;
            html = html.Replace("{{Recargo}}", ticketSurcharges.ToString("C2"));
            html = html.Replace("{{Total}}", ticket.Total.ToString("C2"));
            html = html.Replace("{{Saludo}}", string.Empty);

            var promoSummaries = Syrilix.ERP.Models.Pricing.PromotionCalculationEngine.SummarizePromotions(ticket.SaleProducts);
            decimal promoTotal = promoSummaries.Sum(x => x.TotalDiscount);
            
            decimal discountGeneral = ticket.SaleProducts?.Where(x => !x.IsPromo || x.PromoDiscountAmount == 0).Sum(x => x.DiscountAmountWhitTax) ?? 0;
            decimal allGeneralDiscounts = ticket.SaleProducts?.Sum(x => x.DiscountAmountWhitTax) ?? 0;

            // Legacy placeholders backwards compatibility (Default {{Descuento}} to discountGeneral unless custom template explicitly uses {{#Promociones}})
            bool hasPromoBlock = html.Contains("{{#Promociones}}") || html.Contains("{{AhorroPromociones}}") || html.Contains("{{TotalAhorroPromo}}") || promoSummaries.Count > 0;
            // When the template has promo markers or the ticket has any promotions, {{Descuento}}
            // shows discountGeneral, which leaves out lines with a nonzero promo discount;
            // otherwise it shows every line's discount. {{DescuentoGeneral}} always shows
            // discountGeneral.
            decimal discountToShow = hasPromoBlock ? discountGeneral : allGeneralDiscounts;

            html = html.Replace("{{Descuento}}", discountToShow.ToString("C2"));
            html = html.Replace("{{DescuentoGeneral}}", discountGeneral.ToString("C2"));
            html = html.Replace("{{DescuentoPorcentaje}}", $"{ticket.Discount:0.##}%");
            
            // Marcadores específicos de promociones
            html = html.Replace("{{TotalAhorroPromo}}", promoTotal > 0 ? $"-{promoTotal:C2}" : "");
            
            string groupedPromoStr = "";
            // {{AhorroPromociones}} becomes one line per promotion, plus a combined row when there
            // are two or more, joined with newlines so each prints separately. With no promotions
            // it is empty, and a line holding only this placeholder is then skipped.
            if (promoSummaries.Count > 0)
            {
                var promoLines = promoSummaries.Select(p => $"AHORRO {p.PromotionName}: -{p.TotalDiscount:C2}").ToList();
                if (promoSummaries.Count > 1)
                {
                    promoLines.Add($"TOTAL AHORRO PROMOS: -{promoTotal:C2}");
                }
                groupedPromoStr = string.Join(Environment.NewLine, promoLines);
            }
            html = html.Replace("{{AhorroPromociones}}", groupedPromoStr);

            // --- PROCESAMIENTO DE AREAS PRECONSTRUIDAS (Artículos sin encabezados editables) ---
            var blockArticulos = new System.Text.RegularExpressions.Regex(@"\{\{#Articulos\}\}(.*?)\{\{/Articulos\}\}", System.Text.RegularExpressions.RegexOptions.Singleline);
            // Singleline lets the lazy (.*?) span newlines, and laziness pairs each opening marker
            // with the nearest closing one. The inner text is repeated once per product with the
            // row placeholders filled in. Descriptions are cut to 20 characters here; accents are
            // replaced later, during wrapping. With no products the block becomes empty.
            html = blockArticulos.Replace(html, (Match m) => {
                string tpl = m.Groups[1].Value;
                System.Text.StringBuilder sbArt = new System.Text.StringBuilder();
                if (ticket.SaleProducts != null)
                {
                    foreach (var p in ticket.SaleProducts)
                    {
                        string rawDesc = p.Description ?? "";
                        string artNom = rawDesc.Length > 20 ? rawDesc.Substring(0, 20) : rawDesc;
                        
                        string currentRowStr = tpl;
                        currentRowStr = currentRowStr.Replace("{{Cantidad}}", Syrilix.ERP.Models.Shared.UnitHelper.FormatQuantity(p.Quantity, p.UnitAbbreviation));
                        currentRowStr = currentRowStr.Replace("{{Unidad}}", p.UnitAbbreviation ?? "");
                        currentRowStr = currentRowStr.Replace("{{Descripcion}}", artNom);
                        currentRowStr = currentRowStr.Replace("{{Precio}}", p.Price.ToString("C2"));
                        currentRowStr = currentRowStr.Replace("{{Promo}}", p.PromoDiscountAmount > 0 ? $"-{p.PromoDiscountAmount:C2}" : (p.IsPromo ? "Promo" : ""));
                        currentRowStr = currentRowStr.Replace("{{NombrePromo}}", p.PromotionName ?? "");
                        currentRowStr = currentRowStr.Replace("{{Importe}}", p.TotalLine.ToString("C2"));
                        
                        sbArt.Append(currentRowStr);
                    }
                }
                return sbArt.ToString();
            });

            // --- PROCESAMIENTO DE AREAS PRECONSTRUIDAS (Promociones sin encabezados editables) ---
            var blockPromos = new System.Text.RegularExpressions.Regex(@"\{\{#Promociones\}\}(.*?)\{\{/Promociones\}\}", System.Text.RegularExpressions.RegexOptions.Singleline);
            html = blockPromos.Replace(html, (Match m) => {
                // The promotions block disappears entirely when there are no promotions. Otherwise
                // its inner text repeats per promotion, with {{CantidadPromo}} shown with up to
                // two decimals.
                if (promoSummaries.Count == 0) return "";
                string tpl = m.Groups[1].Value;
                System.Text.StringBuilder sbPromo = new System.Text.StringBuilder();
                foreach (var promo in promoSummaries)
                {
                    string currentTpl = tpl;
                    currentTpl = currentTpl.Replace("{{NombrePromo}}", promo.PromotionName ?? "");
                    currentTpl = currentTpl.Replace("{{AhorroPromo}}", promo.TotalDiscount.ToString("C2"));
                    currentTpl = currentTpl.Replace("{{CantidadPromo}}", promo.ItemsCount.ToString("0.##"));
                    sbPromo.Append(currentTpl);
                }
                return sbPromo.ToString();
            });

            // All three newline styles are split, so templates saved with any line ending behave
            // alike. Blank lines, including ones left by removed placeholders, are skipped below.
            var lines = html.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            
            foreach (var line in lines)
            {
                if (string.IsNullOrWhiteSpace(line)) continue;

                // Imprimir cada línea ajustada al ancho de la impresora
                foreach (var wrapLine in WrapTextForPrinter(line, LINE_WIDTH))
                {
                    // Each wrapped piece is its own PrintLine, so no printed line exceeds 40
                    // columns; words longer than that are split by WrapTextForPrinter.
                    _printer.Write(emitter.PrintLine(wrapLine));
                }
            }

            _printer.Write(emitter.FullCutAfterFeed(2));

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error imprimiendo con plantilla");
            return false;
        }
    }

    /// <summary>
    /// Shows a browser alert through JS interop. Any failure of that call is swallowed, and the log
    /// entry is written only after the alert call returns.
    /// </summary>
    private async Task NotificarUsuario(string mensaje)
    {
        try 
        {
            await _jsRuntime.InvokeVoidAsync("alert", mensaje);
            _logger.LogInformation("UI notificación: {mensaje}", mensaje);
        }
        catch {}
    }

    /// <summary>
    /// Prints a price-free exchange ticket: header, exchange code, source number, issue and expiry
    /// dates, one row per product with its size, instructions, and a QR holding the code. It does
    /// not check UseTicketPrinter and returns false without an alert when no port is configured. On
    /// errors it logs and returns false, leaving the connection open.
    /// </summary>
    public async Task<bool> ImprimirTicketCambioAsync(GetTicketResponse ticket, Syrilix.Shared.Models.Admin.PointOfSaleItem currentPos, Syrilix.ERP.Models.Admin.Company.GetCompanyResponse company)
    {
        await _printLock.WaitAsync();
        try
        {
            _logger.LogInformation("Iniciando impresión Ticket de Cambio: {TicketNumber}", ticket.InvoiceNumber);
            string? portName = currentPos.TicketPort ?? company.TicketPort;
            int baudRate = currentPos.TicketBaudRate ?? company.TicketBaudRate;

            if (string.IsNullOrEmpty(portName))
            {
                return false;
            }
            
            EnsurePrinterConnection(portName, baudRate, ticket.InvoiceNumber);

            var sb = new ESCPOS_NET.Utilities.ByteArrayBuilder();
            var culture = new System.Globalization.CultureInfo("es-AR");

            sb.Append(_commandEmitter.CenterAlign());
            sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold | PrintStyle.DoubleHeight | PrintStyle.DoubleWidth));
            sb.Append(_commandEmitter.PrintLine("TICKET DE CAMBIO"));
            sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
            sb.Append(_commandEmitter.PrintLine(company.Name));
            
            if (!string.IsNullOrEmpty(company.Address)) sb.Append(_commandEmitter.PrintLine(company.Address));
            sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
            
            sb.Append(_commandEmitter.LeftAlign());
            
            // Generar datos para la obleaa
            string gFullCode = !string.IsNullOrEmpty(ticket.GiftReceiptCode) ? ticket.GiftReceiptCode : "CAMBIO-" + ticket.InvoiceNumber;
            // The code defaults to CAMBIO- plus the invoice number, and validity defaults to 30
            // days after the invoice date, so a sale on the 1st of a 31-day month stays valid
            // until the 31st.
            DateTime expDate = ticket.GiftReceiptExpirationDt ?? ticket.InvoiceDt.AddDays(30);
            
            sb.Append(_commandEmitter.PrintLine("CÓDIGO DE CAMBIO: " + gFullCode));
            sb.Append(_commandEmitter.PrintLine("COMPROBANTE ORIGEN: " + ticket.InvoiceNumber));
            sb.Append(_commandEmitter.PrintLine($"FECHA EMISIÓN:     {ticket.InvoiceDt.ToArgentinaTime():dd/MM/yyyy HH:mm}"));
            sb.Append(_commandEmitter.PrintLine($"VÁLIDO HASTA:      {expDate:dd/MM/yyyy}"));
            
            sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
            
            // Productos
            sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold));
            sb.Append(_commandEmitter.PrintLine("CANT  DESCRIPCIÓN                    TALLE"));
            sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
            
            if (ticket.SaleProducts != null)
            {
                foreach (var p in ticket.SaleProducts)
                {
                    string u = Syrilix.ERP.Models.Shared.UnitHelper.FormatQuantity(p.Quantity, p.UnitAbbreviation);
                    string unit = u.Length < 5 ? u.PadRight(5) : u;

                    string name = p.Description ?? "";
                    // Row layout: the unit padded to 5, two spaces, and an 8-char size column
                    // leave 40 - 5 - 2 - 8 = 25 characters for the description, which is cut or
                    // padded to exactly that width. A longer unit shrinks that space, and the
                    // whole row is still cut at 40.
                    int spaceForLeft = Math.Max(1, LINE_WIDTH - unit.Length - 2 - 8); // 2 espacios, 8 para talle
                    string paddedName = name.Length > spaceForLeft ? name.Substring(0, spaceForLeft) : name.PadRight(spaceForLeft);
                    
                    // A missing size prints as "-", right-aligned in its 8-char column.
                    string tStr = (p.Size ?? "-").PadLeft(8);
                    string line = $"{unit} {paddedName} {tStr}";
                    if (line.Length > LINE_WIDTH) line = line.Substring(0, LINE_WIDTH);
                    
                    sb.Append(_commandEmitter.PrintLine(line));
                }
            }

            sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
            
            sb.Append(_commandEmitter.CenterAlign());
            sb.Append(_commandEmitter.PrintLine("PRESENTAR ESTE TICKET PARA REALIZAR CAMBIOS"));
            sb.Append(_commandEmitter.PrintLine("CONSERVAR EN BUEN ESTADO CON SUS ETIQUETAS"));
            
            // Código QR con el código de cambio
            var qrBytes = _commandEmitter.PrintQRCode(gFullCode, TwoDimensionCodeType.QRCODE_MODEL2, ESCPOS_NET.Emitters.Size2DCode.NORMAL, CorrectionLevel2DCode.PERCENT_7);
            // The QR is appended only when the emitter returns a non-empty byte array.
            if (qrBytes != null && qrBytes.Length > 0) sb.Append(qrBytes);
            
            sb.Append(_commandEmitter.PrintLine("\n\n\n"));
            sb.Append(_commandEmitter.FullCutAfterFeed(2));

            // The complete exchange ticket goes out in one write; the short delay that follows
            // keeps the lock held a little longer before the next job can start.
            _printer!.Write(sb.ToArray());
            
            await Task.Delay(200);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error al imprimir ticket de cambio");
            return false;
        }
        finally
        {
            _printLock.Release();
        }
    }
    
    /// <summary>
    /// Prints an internal receipt for a recorded purchase. It shows a title based on the purchase
    /// type, the company header, number, dates, status, provider, product rows or expense notes,
    /// tax and withholding totals, and a signature area. Lock and connection handling match the
    /// exchange ticket: it returns false quietly when no port is set and on errors.
    /// </summary>
    public async Task<bool> ImprimirConstanciaCompraAsync(
        Syrilix.ERP.Models.Admin.Purchase.GetPurchaseResponse purchase, 
        Syrilix.Shared.Models.Admin.PointOfSaleItem currentPos, 
        Syrilix.ERP.Models.Admin.Company.GetCompanyResponse company, 
        Syrilix.ERP.Models.Admin.Provider.GetProviderResponse? provider = null)
    {
        await _printLock.WaitAsync();
        try
        {
            _logger.LogInformation("Iniciando impresión Constancia de Compra: {InvoiceNumber}", purchase.InvoiceNumber);
            string? portName = currentPos.TicketPort ?? company.TicketPort;
            int baudRate = currentPos.TicketBaudRate ?? company.TicketBaudRate;

            // As with exchange tickets, a missing port returns false without any user notice.
            if (string.IsNullOrEmpty(portName)) return false;
            
            EnsurePrinterConnection(portName, baudRate, purchase.InvoiceNumber);

            var sb = new ESCPOS_NET.Utilities.ByteArrayBuilder();
            var culture = new System.Globalization.CultureInfo("es-AR");

            // Type prefixes are matched case-insensitively, so "n_cred_a" gets the credit-note
            // title; any other type is treated as a purchase receipt.
            bool esNC = !string.IsNullOrWhiteSpace(purchase.Type) && purchase.Type.StartsWith("N_CRED", StringComparison.OrdinalIgnoreCase);
            bool esND = !string.IsNullOrWhiteSpace(purchase.Type) && purchase.Type.StartsWith("N_DEB", StringComparison.OrdinalIgnoreCase);
            string docTitle = esNC ? "CONSTANCIA NOTA DE CREDITO" : (esND ? "CONSTANCIA NOTA DE DEBITO" : "CONSTANCIA RECEPCION COMPRA");

            sb.Append(_commandEmitter.CenterAlign());
            sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold | PrintStyle.DoubleHeight | PrintStyle.DoubleWidth));
            sb.Append(_commandEmitter.PrintLine(docTitle));
            sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
            sb.Append(_commandEmitter.PrintLine(SanitizeForPrinter(company.Name)));
            if (!string.IsNullOrEmpty(company.CUIT)) sb.Append(_commandEmitter.PrintLine("CUIT: " + company.CUIT));
            if (!string.IsNullOrEmpty(company.Address)) sb.Append(_commandEmitter.PrintLine(SanitizeForPrinter(company.Address)));
            sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
            
            sb.Append(_commandEmitter.LeftAlign());
            
            // Point of sale and number are left-padded with zeros to 4 and 8 characters, so "5"
            // and "123" print as 0005-00000123. Longer values are kept whole, and missing ones
            // print as 0001 and 00000000.
            string posStr = string.IsNullOrWhiteSpace(purchase.PointOfSale) ? "0001" : purchase.PointOfSale.PadLeft(4, '0');
            string invStr = string.IsNullOrWhiteSpace(purchase.InvoiceNumber) ? "00000000" : purchase.InvoiceNumber.PadLeft(8, '0');
            
            sb.Append(_commandEmitter.PrintLine("TIPO:        " + purchase.Type));
            sb.Append(_commandEmitter.PrintLine("NUMERO:      " + posStr + "-" + invStr));
            sb.Append(_commandEmitter.PrintLine($"FECHA COMP:  {purchase.InvoiceDt:dd/MM/yyyy}"));
            // REGISTRADO is the local time at printing, not a stored date.
            sb.Append(_commandEmitter.PrintLine($"REGISTRADO:  {DateTime.Now:dd/MM/yyyy HH:mm}"));
            
            bool esAnulada = purchase.StatusCode == "Cancelled";
            bool esBorrador = purchase.StatusCode == "Draft";
            // Only the Cancelled and Draft status codes are recognised; any other code, including
            // null, prints COMPLETADA.
            string statusStr = esAnulada ? "ANULADO" : (esBorrador ? "BORRADOR" : "COMPLETADA");
            sb.Append(_commandEmitter.PrintLine("ESTADO:      " + statusStr));
            
            if (esAnulada)
            {
                sb.Append(_commandEmitter.CenterAlign());
                sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold));
                sb.Append(_commandEmitter.PrintLine("*** COMPROBANTE ANULADO ***"));
                sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
                sb.Append(_commandEmitter.LeftAlign());
            }
            // The provider name falls back to the purchase CUIT and then to Proveedor; the CUIT
            // line falls back the same way, ending in "-".
            string providerName = provider?.Name ?? purchase.Cuit ?? "Proveedor";
            string pName = SanitizeForPrinter(providerName);
            sb.Append(_commandEmitter.PrintLine("PROVEEDOR:   " + pName));
            sb.Append(_commandEmitter.PrintLine("CUIT:        " + (provider?.Cuit ?? purchase.Cuit ?? "-")));
            
            sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
            
            if (purchase.PurchaseProducts != null && purchase.PurchaseProducts.Any())
            {
                sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold));
                sb.Append(_commandEmitter.PrintLine("CANT  DESCRIPCION              SUBTOTAL"));
                sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
                
                foreach (var p in purchase.PurchaseProducts)
                {
                    // Row layout: the quantity in es-AR with two decimals is padded to 6, and the
                    // subtotal with $ is padded to 10, leaving 40 - 6 - 10 = 24 characters for the
                    // name. Wider values shrink the name space. The subtotal uses the current
                    // culture's N2, not es-AR.
                    string qty = p.Quantity.ToString("N2", culture).PadRight(6);
                    string sub = $"${p.SubTotal:N2}".PadLeft(10);
                    
                    int spaceForLeft = Math.Max(1, LINE_WIDTH - qty.Length - sub.Length);
                    // The name falls back to the product code and then to an empty string, and it
                    // is cut or padded to fill exactly the remaining width.
                    string name = SanitizeForPrinter(p.ProductName ?? p.ProductCode ?? "");
                    string paddedName = name.Length > spaceForLeft ? name.Substring(0, spaceForLeft) : name.PadRight(spaceForLeft);
                    
                    sb.Append(_commandEmitter.PrintLine(qty + paddedName + sub));
                    
                    if (!string.IsNullOrWhiteSpace(p.BatchNumber))
                    {
                        sb.Append(_commandEmitter.PrintLine($"  Lote: {p.BatchNumber}" + (p.ExpirationDate.HasValue ? $" Vto: {p.ExpirationDate.Value:dd/MM/yy}" : "")));
                    }
                }
            }
            else
            {
                // Purchases without product lines are printed as an expense receipt, showing their
                // notes instead of items.
                sb.Append(_commandEmitter.PrintLine("COMPROBANTE DE GASTO / INSUMOS"));
                if (!string.IsNullOrWhiteSpace(purchase.Notes))
                {
                    sb.Append(_commandEmitter.PrintLine("Detalle: " + SanitizeForPrinter(purchase.Notes)));
                }
            }

            sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
            // The tax lines below are right-aligned, and each prints only when it is positive.
            sb.Append(_commandEmitter.RightAlign());
            
            if (purchase.Neto.GetValueOrDefault() > 0)
                sb.Append(_commandEmitter.PrintLine("NETO GRAVADO: $" + purchase.Neto.GetValueOrDefault().ToString("N2", culture)));
            if (purchase.Iva210.GetValueOrDefault() > 0)
                sb.Append(_commandEmitter.PrintLine("IVA 21%: $" + purchase.Iva210.GetValueOrDefault().ToString("N2", culture)));
            if (purchase.Iva105.GetValueOrDefault() > 0)
                sb.Append(_commandEmitter.PrintLine("IVA 10.5%: $" + purchase.Iva105.GetValueOrDefault().ToString("N2", culture)));
            if (purchase.Iva270.GetValueOrDefault() > 0)
                sb.Append(_commandEmitter.PrintLine("IVA 27%: $" + purchase.Iva270.GetValueOrDefault().ToString("N2", culture)));
                
            // The perceptions row adds the VAT, gross-income and gains perceptions plus internal
            // taxes, with missing values counting as zero.
            decimal totalPer = purchase.PerceptionIVA.GetValueOrDefault() + purchase.PerceptionIB.GetValueOrDefault() + purchase.PerceptionGains.GetValueOrDefault() + purchase.InternalTaxes.GetValueOrDefault();
            if (totalPer > 0)
                sb.Append(_commandEmitter.PrintLine("PERCEPCIONES: $" + totalPer.ToString("N2", culture)));
                
            decimal totalRets = purchase.WithholdingIvaAmount.GetValueOrDefault() + purchase.WithholdingGainsAmount.GetValueOrDefault();
            if (totalRets > 0)
                sb.Append(_commandEmitter.PrintLine("RETENCIONES RG 5762: $" + totalRets.ToString("N2", culture)));
                
            sb.Append(_commandEmitter.SetStyles(PrintStyle.Bold | PrintStyle.DoubleHeight));
            sb.Append(_commandEmitter.PrintLine("TOTAL: $" + purchase.Total.GetValueOrDefault().ToString("N2", culture)));
            sb.Append(_commandEmitter.SetStyles(PrintStyle.None));
            
            if (totalRets > 0)
            {
                // Net payable is total minus withholdings, floored at zero, so a total of 1000
                // with 1200 withheld prints 0,00. It appears only when there are withholdings.
                decimal netoPagar = Math.Max(0, purchase.Total.GetValueOrDefault() - totalRets);
                sb.Append(_commandEmitter.PrintLine("NETO A PAGAR: $" + netoPagar.ToString("N2", culture)));
            }
            
            sb.Append(_commandEmitter.PrintLine(new string('-', LINE_WIDTH)));
            sb.Append(_commandEmitter.CenterAlign());
            
            sb.Append(_commandEmitter.PrintLine("ADJUNTAR A FACTURA FISICA ORIGINAL"));
            sb.Append(_commandEmitter.PrintLine("FIRMA Y CONTROL DE RECEPCION:"));
            sb.Append(_commandEmitter.PrintLine("\n\n"));
            sb.Append(_commandEmitter.PrintLine("________________________________________"));
            sb.Append(_commandEmitter.PrintLine("Firma / Aclaracion / Fecha"));

            sb.Append(_commandEmitter.PrintLine("\n\n\n"));
            sb.Append(_commandEmitter.FullCutAfterFeed(2));

            _printer!.Write(sb.ToArray());
            
            await Task.Delay(200);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error al imprimir constancia de compra");
            return false;
        }
        finally
        {
            _printLock.Release();
        }
    }

    /// <summary>
    /// Splits text into lines of at most maxWidth after replacing accents and trimming. Text that
    /// already fits returns as one line with its spacing untouched, and empty text returns one
    /// empty line. Otherwise words are packed greedily with one space between them, and a word
    /// longer than maxWidth is cut into maxWidth-sized pieces. At width 10, "hello wonderful world"
    /// becomes "hello", "wonderful", "world".
    /// </summary>
    internal static System.Collections.Generic.List<string> WrapTextForPrinter(string text, int maxWidth = 40)
    {
        var safeText = SanitizeForPrinter(text)?.Trim() ?? string.Empty;
        var lines = new System.Collections.Generic.List<string>();
        if (string.IsNullOrEmpty(safeText))
        {
            lines.Add(string.Empty);
            return lines;
        }

        if (safeText.Length <= maxWidth)
        {
            lines.Add(safeText);
            return lines;
        }

        // Only spaces separate words, so tabs stay inside a word; runs of spaces collapse because
        // empty entries are dropped.
        var words = safeText.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var currentLine = new System.Text.StringBuilder();

        foreach (var originalWord in words)
        {
            var pieces = new System.Collections.Generic.List<string>();
            var tempWord = originalWord;
            // At width 10, "ABCDEFGHIJKL" becomes the pieces "ABCDEFGHIJ" and "KL", which are then
            // packed like ordinary words.
            while (tempWord.Length > maxWidth)
            {
                pieces.Add(tempWord.Substring(0, maxWidth));
                tempWord = tempWord.Substring(maxWidth);
            }
            if (!string.IsNullOrEmpty(tempWord)) pieces.Add(tempWord);

            foreach (var word in pieces)
            {
                if (currentLine.Length == 0)
                {
                    currentLine.Append(word);
                    continue;
                }

                // A word joins the current line only if the word plus one separating space fits in
                // the remaining room, so no line exceeds maxWidth; otherwise the line is flushed
                // and the word starts a new one.
                int spaceLeft = maxWidth - currentLine.Length;
                
                // Si encaja exactamente con 1 espacio
                if (word.Length + 1 <= spaceLeft)
                {
                    currentLine.Append(" ");
                    currentLine.Append(word);
                }
                else
                {
                    lines.Add(currentLine.ToString());
                    currentLine.Clear();
                    currentLine.Append(word);
                }
            }
        }

        if (currentLine.Length > 0)
        {
            lines.Add(currentLine.ToString());
        }

        return lines;
    }

    /// <summary>
    /// Limpia los acentos y caracteres especiales para evitar ilegibilidad en impresoras térmicas legacy.
    /// Ignora los caracteres ambiguos 191 (¿) e 161 (¡) para no arruinar el byte-splicing del Wrap.
    /// </summary>
    private static string SanitizeForPrinter(string text)
    {
        // Null or empty input returns an empty string, so callers can pass nullable fields. Only
        // acute vowels and ñ are mapped; other non-ASCII characters such as ü or º pass through
        // unchanged.
        if (string.IsNullOrEmpty(text)) return string.Empty;
        return text
            .Replace('á', 'a').Replace('é', 'e').Replace('í', 'i').Replace('ó', 'o').Replace('ú', 'u')
            .Replace('Á', 'A').Replace('É', 'E').Replace('Í', 'I').Replace('Ó', 'O').Replace('Ú', 'U')
            .Replace('ñ', 'n').Replace('Ñ', 'N');
    }

    /// <summary>
    /// Public way to close the connection; the next print reopens it through
    /// EnsurePrinterConnection.
    /// </summary>
    public void CerrarImpresora()
    {
        DisposePrinter();
    }

    /// <summary>
    /// Disposes the printer and swallows any error, but always clears both _printer and
    /// _currentConnectedPort, so later calls see no connection and reconnect.
    /// </summary>
    private void DisposePrinter()
    {
        try
        {
            _printer?.Dispose(); // Al cerrar, drena datos antes de cerrar puerto (lógica interna de EscPos-NET para Serial)
        }
        catch { }
        finally
        {
            _printer = null;
            _currentConnectedPort = null;
        }
    }

    // Métodos de IDisposable y DisposeAsync...
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Async disposal closes the printer on a thread-pool thread and disposes the lock.
    /// Dispose(false) then only marks the instance disposed, without repeating that work.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await DisposeAsyncCore();
        Dispose(false);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Guarded by _disposed, so repeated calls do nothing; the printer and lock are released only
    /// when disposing is true.
    /// </summary>
    protected virtual void Dispose(bool disposing) 
    {
        if (!_disposed)
        {
            if (disposing)
            {
                DisposePrinter();
                _printLock.Dispose();
            }
            _disposed = true;
        }
    }

    protected virtual async ValueTask DisposeAsyncCore()
    {
        if (_printer != null)
        {
            // Task.Run moves the synchronous port close off the caller's thread.
            await Task.Run(DisposePrinter); 
        }
        _printLock.Dispose();
    }
}
