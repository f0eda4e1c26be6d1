/*
 * Holds the fields for saving a unit; Name and Abbreviation must both pass RequiredAttribute, each
 * with its own Messages resource text, and Active starts true.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;

namespace Syrilix.Admin.Models.Units;

public class SaveUnitRequest
{
    /// <summary>
    /// Nullable, unlike StateId in SaveStateRequest, so an omitted id stays null.
    /// </summary>
    public Guid? UnitId { get; set; }
    
    [Required(
        ErrorMessageResourceType = typeof(Messages),
        ErrorMessageResourceName = "Validation_NameRequired"
    )]
    public string Name { get; set; } = string.Empty;

    [Required(
        ErrorMessageResourceType = typeof(Messages),
        ErrorMessageResourceName = "Validation_AbbreviationRequired"
    )]
    public string Abbreviation { get; set; }

    public bool Active { get; set; } = true;
    public uint RowVersion { get; set; }
}
