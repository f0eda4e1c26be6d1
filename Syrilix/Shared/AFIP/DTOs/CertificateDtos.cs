namespace Syrilix.Shared.AFIP.DTOs
{
    /// <summary>
    /// Response DTO with the taxpayer data consulted at AFIP
    /// </summary>
    public class ConsultTaxpayerResponse
    {
        /// <summary>
        /// Text fields default to empty strings; ZipCode, State and City stay null when not set.
        /// </summary>
        public string Denomination { get; set; } = string.Empty;
        public string Address { get; set; } = string.Empty;
        public string? ZipCode { get; set; }
        public string? State { get; set; }
        public string? City { get; set; }
        public int IvaConditionCode { get; set; }
    }

    /// <summary>
    /// Request DTO for preparing or generating the AFIP certificate
    /// </summary>
    public class GenerateCertificateRequest
    {
        /// <summary>
        /// Both values default to empty strings, never null.
        /// </summary>
        public string Cuit { get; set; } = string.Empty;
        public string CompanyName { get; set; } = string.Empty;
    }

    /// <summary>
    /// Response DTO for preparing or generating the AFIP certificate
    /// </summary>
    public class GenerateCertificateResponse
    {
    }
}
