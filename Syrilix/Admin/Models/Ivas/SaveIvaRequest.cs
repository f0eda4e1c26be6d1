/*
 * Holds the fields for saving an Iva entry, with Client and Provider as separate flags and
 * annotation messages looked up in Messages by resource name.
 */
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;

namespace Syrilix.Admin.Models.Ivas;

public class SaveIvaRequest
{
    [Required(
        ErrorMessageResourceType = typeof(Messages),
        ErrorMessageResourceName = "Validation_IdRequired"
    )]
    public int IvaId { get; set; }

    /// <summary>
    /// Null, empty or whitespace-only names fail validation.
    /// </summary>
    [Required(
        ErrorMessageResourceType = typeof(Messages),
        ErrorMessageResourceName = "Validation_NameRequired"
    )]
    public string Name { get; set; } = string.Empty;

    public bool Client { get; set; }
    public bool Provider { get; set; }

    public bool Active { get; set; } = true;
    public bool IsEdit { get; set; }
}
