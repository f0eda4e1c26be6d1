namespace Syrilix.Admin.Models.Imports;

/// <summary>
/// Row of the import history (GET api/import-history).
/// </summary>
public sealed class AdminImportHistoryItem
{
}
