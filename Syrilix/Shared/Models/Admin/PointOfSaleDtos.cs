/*
 * Carries point-of-sale settings in two shapes. PointOfSaleItem is the shape read back, with
 * LastActivity and CompanyName. SavePointOfSaleRequest is the shape sent to store one, with the
 * same device, printer, scale and company fields but without those two. Nullable members let an
 * unset port, baud rate or identifier be told apart from zero or an empty string.
 */
using System;

namespace Syrilix.Shared.Models.Admin
{
    public class PointOfSaleItem
    {
        public Guid Id { get; set; }
        public int Number { get; set; }
        public string Name { get; set; } = string.Empty;
        public string? HardwareId { get; set; }
        public string? PosNetIp { get; set; }
        public int? PosNetPort { get; set; }
        public string? MercadoPagoQrId { get; set; }
        public bool Inactive { get; set; }
        /// <summary>
        /// Only the read shape has this field, and being nullable it can report no activity time at
        /// all.
        /// </summary>
        public DateTime? LastActivity { get; set; }
        public Guid? WarehouseId { get; set; }
        public string? MpQrCodeUrl { get; set; }
        
        // Fiscal Configuration
        public bool EnableCashFlow { get; set; }
        public string? TerminalId { get; set; }
        public string? MercadoPagoPointDeviceId { get; set; }
        
        // Ticket Printer Configuration
        public string? TicketPort { get; set; }
        public int? TicketBaudRate { get; set; }
        public bool UseTicketPrinter { get; set; }

        // Scale Configuration (Balanza de Peso POS-Scale-001)
        public bool ScaleEnabled { get; set; }
        public string? ScalePort { get; set; } // COM1, COM3, /dev/ttyUSB0
        public int? ScaleBaudRate { get; set; } // 9600, 4800, 2400, 1200
        public string? ScaleProtocol { get; set; } // ContinuousPoll, OnDemand
        /// <summary>
        /// If the prefix and PLU length are handed to ScaleBarcodeParser.Parse, prefix length plus
        /// PLU length plus five quantity digits must fit in 13 digits. For example, prefix "20"
        /// with length 5 uses 12 digits, while a three-digit prefix with length 5 uses all 13.
        /// </summary>
        public string? ScaleBarcodePrefix { get; set; } // 20, 21, 22
        public int? ScalePluLength { get; set; } // 4, 5
        public string? ScaleMode { get; set; } // PESO, PRECIO
        
        // Multi-Company Mapping
        public Guid? CompanyId { get; set; }
        public string? CompanyName { get; set; }
    }

    /// <summary>
    /// Mirrors the editable fields of PointOfSaleItem. Inactive defaults to false, so a request
    /// that leaves it out describes an active point of sale.
    /// </summary>
    public class SavePointOfSaleRequest
    {
        /// <summary>
        /// Nullable, so a request can be sent without an identifier, unlike PointOfSaleItem.Id
        /// which is always a Guid.
        /// </summary>
        public Guid? Id { get; set; }
        public int Number { get; set; }
        public string Name { get; set; } = string.Empty;
        public Guid? CompanyId { get; set; }
        public string? HardwareId { get; set; }
        public string? PosNetIp { get; set; }
        public int? PosNetPort { get; set; }
        public string? MercadoPagoQrId { get; set; }
        public bool Inactive { get; set; }
        public Guid? WarehouseId { get; set; }
        public string? MpQrCodeUrl { get; set; }
        
        // Fiscal Configuration
        public bool EnableCashFlow { get; set; }
        public string? TerminalId { get; set; }
        public string? MercadoPagoPointDeviceId { get; set; }

        // Ticket Printer Configuration
        public string? TicketPort { get; set; }
        public int? TicketBaudRate { get; set; }
        public bool UseTicketPrinter { get; set; }

        // Scale Configuration (Balanza de Peso POS-Scale-001)
        public bool ScaleEnabled { get; set; }
        public string? ScalePort { get; set; }
        public int? ScaleBaudRate { get; set; }
        public string? ScaleProtocol { get; set; }
        public string? ScaleBarcodePrefix { get; set; }
        public int? ScalePluLength { get; set; }
        public string? ScaleMode { get; set; }
    }
}
