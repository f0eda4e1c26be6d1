namespace Syrilix.Shared.AFIP.DTOs
{
    /// <summary>
    /// Response DTO with the taxpayer data consulted at AFIP
    /// </summary>
    public class ConsultTaxpayerResponse
    {
    }

    /// <summary>
    /// Request DTO for preparing or generating the AFIP certificate
    /// </summary>
    public class GenerateCertificateRequest
    {
    }

    /// <summary>
    /// Response DTO for preparing or generating the AFIP certificate
    /// </summary>
    public class GenerateCertificateResponse
    {
    }
}
