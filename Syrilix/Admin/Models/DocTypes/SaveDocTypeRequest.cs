/*
 * Holds the fields for saving a document type, validated by data annotations whose error text is
 * looked up in Messages by resource name.
 */
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;

namespace Syrilix.Admin.Models.DocTypes;

public class SaveDocTypeRequest
{
    [Required(
        ErrorMessageResourceType = typeof(Messages),
        ErrorMessageResourceName = "Validation_IdRequired"
    )]
    public int DocTypeId { get; set; }

    /// <summary>
    /// Null, empty or whitespace-only names fail, since AllowEmptyStrings stays false.
    /// </summary>
    [Required(
        ErrorMessageResourceType = typeof(Messages),
        ErrorMessageResourceName = "Validation_NameRequired"
    )]
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to true, so a request that omits it arrives active.
    /// </summary>
    public bool Active { get; set; } = true;
    public bool IsEdit { get; set; }
}
