/*
 * Form model that carries one required image file for a company logo, tagged with jpg, jpeg, png
 * and bmp as its allowed extensions.
 */
using Syrilix.Shared.Utils.Validation;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.ERP.Models.Admin.Company
{
    public class CompanyLogoUploadRequest
    {
        public Guid CompanyId { get; set; }

        [Required]
        [AllowedExtensions(".jpg", ".jpeg", ".png", ".bmp")]
        public IFormFile File { get; set; }
    }
}
