namespace Syrilix.Admin.Models.Imports;

/// <summary>
/// New entry of the import history (POST api/import-history).
/// </summary>
public sealed class CreateImportHistoryRequest
{
}
