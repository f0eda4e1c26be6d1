/*
 * Holds the fields for saving a state; only Name carries a validation attribute, and RowVersion
 * travels with the request.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;

namespace Syrilix.Admin.Models.States;

public class SaveStateRequest
{
    /// <summary>
    /// Non-nullable, so an omitted id arrives as Guid.Empty.
    /// </summary>
    public Guid StateId { get; set; }
    
    [Required(
        ErrorMessageResourceType = typeof(Messages),
        ErrorMessageResourceName = "Validation_NameRequired"
    )]
    public string Name { get; set; } = string.Empty;

    public uint RowVersion { get; set; }
}
