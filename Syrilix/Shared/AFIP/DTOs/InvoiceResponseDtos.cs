using System;
using Syrilix.Shared.Serialization;

namespace Syrilix.Shared.AFIP.DTOs
{
    /// <summary>
    /// Response DTO from AFIP after invoice authorization
    /// </summary>
    public class AuthorizeInvoiceResponse
    {
        /// <summary>
        /// AFIP authorization code (14 digits)
        /// </summary>
        public string CAE { get; set; } = string.Empty;

        /// <summary>
        /// Expiration date of the CAE
        /// </summary>
        public DateTime CAEExpirationDate { get; set; }

        /// <summary>
        /// Invoice number assigned
        /// </summary>
        public long InvoiceNumber { get; set; }

        /// <summary>
        /// Invoice type code
        /// </summary>
        public InvoiceTypeCode InvoiceType { get; set; }

        /// <summary>
        /// QR code content (formatted string for QR code generation)
        /// </summary>
        public string QrCode { get; set; } = string.Empty;

        /// <summary>
        /// Image barcode of the invoice
        /// </summary>
        public byte[] BarcodeImage { get; set; } = Array.Empty<byte>();
    }

    /// <summary>
    /// Response DTO for certificate validation
    /// </summary>
    public class ValidateCertificateResponse
    {
        /// <summary>
        /// Whether the certificate is valid
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Whether the certificate exists
        /// </summary>
        public bool Exists { get; set; }

        /// <summary>
        /// Whether the certificate has a private key
        /// </summary>
        public bool HasPrivateKey { get; set; }

        /// <summary>
        /// Expiration date of the certificate
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Whether the certificate is expired
        /// </summary>
        public bool IsExpired { get; set; }

        /// <summary>
        /// Whether the certificate is about to expire
        /// </summary>
        public bool IsNearExpiry { get; set; }

        /// <summary>
        /// Days until certificate expiration
        /// </summary>
        public int? DaysUntilExpiration { get; set; }

        /// <summary>
        /// Certificate path
        /// </summary>
        public string CertificatePath { get; set; } = string.Empty;

        /// <summary>
        /// Private key path
        /// </summary>
        public string KeyPath { get; set; } = string.Empty;
    }

    /// <summary>
    /// Full certificate diagnostic response
    /// </summary>
    public class CertificateDiagnosticResponse
    {
        /// <summary>
        /// Base directory of the application
        /// </summary>
        public string BaseDirectory { get; set; } = string.Empty;

        /// <summary>
        /// Certificates directory
        /// </summary>
        public string CertificatesDirectory { get; set; } = string.Empty;

        /// <summary>
        /// Whether the certificates directory exists
        /// </summary>
        public bool DirectoryExists { get; set; }

        /// <summary>
        /// Whether the certificate exists
        /// </summary>
        public bool CertificateExists { get; set; }

        /// <summary>
        /// Whether the key exists
        /// </summary>
        public bool KeyExists { get; set; }

        /// <summary>
        /// Whether the PFX exists
        /// </summary>
        public bool PfxExists { get; set; }

        /// <summary>
        /// Certificate path
        /// </summary>
        public string CertificatePath { get; set; } = string.Empty;

        /// <summary>
        /// Key path
        /// </summary>
        public string KeyPath { get; set; } = string.Empty;

        /// <summary>
        /// PFX path
        /// </summary>
        public string PfxPath { get; set; } = string.Empty;

        /// <summary>
        /// Files found in the directory
        /// </summary>
        public System.Collections.Generic.List<CertificateFileInfo> FilesFound { get; set; } = new();

        /// <summary>
        /// Whether the certificate could be loaded successfully
        /// </summary>
        public bool CertificateLoadSuccess { get; set; }

        /// <summary>
        /// Whether the certificate has a private key
        /// </summary>
        public bool CertificateHasPrivateKey { get; set; }

        /// <summary>
        /// Certificate expiration date
        /// </summary>
        public DateTime? CertificateExpirationDate { get; set; }

        /// <summary>
        /// Subject of the certificate
        /// </summary>
        public string CertificateSubject { get; set; } = string.Empty;

        /// <summary>
        /// Issuer of the certificate
        /// </summary>
        public string CertificateIssuer { get; set; } = string.Empty;

        /// <summary>
        /// Certificate loading error
        /// </summary>
        public string CertificateLoadError { get; set; } = string.Empty;

        /// <summary>
        /// Requested CUIT
        /// </summary>
        public string RequestedCuit { get; set; } = string.Empty;
    }

    /// <summary>
    /// AFIP connection test response
    /// </summary>
    public class ConnectionTestResponse
    {
        /// <summary>
        /// Overall success status
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Test steps results
        /// </summary>
        public System.Collections.Generic.List<ConnectionTestStep> Steps { get; set; } = new();

        /// <summary>
        /// Test summary message
        /// </summary>
        public string Summary { get; set; } = string.Empty;
    }

    /// <summary>
    /// Request DTO for consulting an existing invoice
    /// </summary>
    public class ConsultInvoiceRequest
    {
        /// <summary>
        /// Point of sale number.
        /// </summary>
        public int PointOfSale { get; set; }

        /// <summary>
        /// Invoice type code.
        /// </summary>
        public int InvoiceType { get; set; }

        /// <summary>
        /// Invoice number to consult.
        /// </summary>
        public long InvoiceNumber { get; set; }
    }

    /// <summary>
    /// Response DTO for consulting an existing invoice
    /// </summary>
    public class ConsultInvoiceResponse : AuthorizeInvoiceResponse
    {
        /// <summary>
        /// Total amount of the invoice
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Document type of the client
        /// </summary>
        public string ClientDocType { get; set; } = string.Empty;

        /// <summary>
        /// Document number of the client
        /// </summary>
        public string ClientDocNumber { get; set; } = string.Empty;

        /// <summary>
        /// Invoice result status
        /// </summary>
        public string Result { get; set; } = string.Empty;
    }

    /// <summary>
    /// Request DTO for consulting taxpayer data
    /// </summary>
    public class ConsultTaxpayerRequest
    {
        /// <summary>
        /// CUIT to consult
        /// </summary>
        public string Cuit { get; set; } = string.Empty;
    }

    /// <summary>
    /// Request DTO for getting last authorized invoice
    /// </summary>
    public class GetLastAuthorizedInvoiceRequest
    {
        /// <summary>
        /// Point of sale number
        /// </summary>
        public int PointOfSale { get; set; }

        /// <summary>
        /// Invoice type code
        /// </summary>
        public InvoiceTypeCode InvoiceType { get; set; }
    }

    /// <summary>
    /// Response DTO for getting last authorized invoice
    /// </summary>
    public class GetLastAuthorizedInvoiceResponse
    {
        /// <summary>
        /// Last invoice number
        /// </summary>
        public int LastInvoiceNumber { get; set; }
        /// <summary>
        /// Last invoice date
        /// </summary>
        public DateTime? LastInvoiceDate { get; set; }
    }

    /// <summary>
    /// Response DTO for WSAA token
    /// </summary>
    public class WsaaTokenResponse
    {
        /// <summary>
        /// WSAA token
        /// </summary>
        [Sensitive]
        public string Token { get; set; } = string.Empty;

        /// <summary>
        /// WSAA sign
        /// </summary>
        [Sensitive]
        public string Sign { get; set; } = string.Empty;

        /// <summary>
        /// Expiration date of the token
        /// </summary>
        public DateTime ExpirationDate { get; set; }
    }
}
