/*
 * Multipart form model for uploading a company's certificate and key files, with an optional
 * request file; both type and environment default to Production.
 */
using Syrilix.Shared.Utils.Validation;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.ERP.Models.Admin.Company
{
    public class CompanyCertificateUploadRequest
    {
        public Guid CompanyId { get; set; }
        public string Cuit { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string CertificateType { get; set; } = "Production";
        public string Environment { get; set; } = "Production";

        [Required]
        [AllowedExtensions(".crt", ".cer", ".pem")]
        public IFormFile CertificateFile { get; set; }

        [Required]
        [AllowedExtensions(".key", ".pem")]
        public IFormFile KeyFile { get; set; }

        /// <summary>
        /// Has no Required attribute, so model validation accepts a request without this file.
        /// </summary>
        [AllowedExtensions(".csr", ".scr", ".crs", ".pem", ".req")]
        public IFormFile? RequestFile { get; set; }
    }
}
