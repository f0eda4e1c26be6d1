/*
 * Rejects an uploaded file whose name has no extension or whose extension is not among those given
 * to the attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;

namespace Syrilix.Shared.Utils.Validation
{
    public class AllowedExtensionsAttribute : ValidationAttribute
    {
        private readonly string[] _extensions;

        public AllowedExtensionsAttribute(params string[] extensions)
        {
            // Entries are compared with the output of Path.GetExtension, which keeps the leading
            // dot. They must therefore be written as ".pdf" rather than "pdf", though case is
            // ignored.
            _extensions = extensions;
        }

        protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        {
            // Values that are not an IFormFile, including null, pass without any check.
            if (value is IFormFile file)
            {
                var extension = Path.GetExtension(file.FileName);
                if (string.IsNullOrEmpty(extension) || !_extensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)))
                {
                    return new ValidationResult($"Extensión no permitida. Solo: {string.Join(", ", _extensions)}");
                }
            }

            return ValidationResult.Success;
        }
    }
}
