/*
 * Single document type with its numeric id, name and active flag.
 */
namespace Syrilix.Admin.Models.DocTypes;

public class GetDocTypeResponse
{
    public int DocTypeId { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool Active { get; set; }
}
