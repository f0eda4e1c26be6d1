/*
 * Form model for one required store media file for a company; MediaType is a free string that
 * nothing here validates.
 */
using Syrilix.Shared.Utils.Validation;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.ERP.Models.Admin.Company
{
    public class CompanyStoreMediaUploadRequest
    {
        public Guid CompanyId { get; set; }
        public string MediaType { get; set; }

        [Required]
        [AllowedExtensions(".jpg", ".jpeg", ".png", ".webp", ".svg", ".ico", ".gif")]
        public IFormFile File { get; set; }
    }
}
