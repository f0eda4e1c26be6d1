/*
 * Declares the contract that a per-entity import plugs into. A definition exposes its field list,
 * validates one mapped row at a time and persists accepted rows in batches, while a separate
 * reporter receives progress counts for a job. Rows travel as dictionaries keyed by destination
 * property name, not by file header.
 */
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Import.Contracts
{
    public interface IImportDefinition
    {
        string EntityName { get; }
        string FriendlyName { get; }

        IEnumerable<ImportFieldDefinition> GetFieldDefinitions();

        /// <summary>
        /// The orchestrator passes ++processedCount + 1, so the first parsed data row is numbered
        /// 2, one past the header row.
        /// </summary>
        Task<ImportValidationResult> ValidateRowAsync(
            int rowNumber,
            Dictionary<string, string> mappedRow,
            CancellationToken ct);

        /// <summary>
        /// The returned count is summed into SuccessfullyImported, so it should be the number of
        /// rows actually persisted.
        /// </summary>
        Task<int> SaveBatchAsync(
            IEnumerable<Dictionary<string, string>> validRows,
            bool updateDuplicates,
            CancellationToken ct);
    }

    public interface IImportProgressReporter
    {
        Task ReportProgressAsync(
            Guid jobId,
            int processedRows,
            int totalRows,
            int successCount,
            int errorCount,
            CancellationToken ct);
    }

    public class ImportFieldDefinition
    {
        [Required]
        public string PropertyName { get; init; } = string.Empty;
        
        [Required]
        public string FriendlyName { get; init; } = string.Empty;
        
        [Required]
        public string DataType { get; init; } = "string";
        
        public bool IsRequired { get; init; }
    }

    public class ImportDefinitionDTO
    {
        public string EntityName { get; set; } = string.Empty;
        public string FriendlyName { get; set; } = string.Empty;
        public List<ImportFieldDefinition> Fields { get; set; } = new();

        public override string ToString() => FriendlyName;

        /// <summary>
        /// Only EntityName takes part, compared ignoring case: "Customer" and "customer" are equal
        /// whatever FriendlyName or Fields hold.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return obj is ImportDefinitionDTO other &&
                   string.Equals(EntityName, other.EntityName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the same case-insensitive comparer as Equals so equal DTOs hash alike; a null
        /// EntityName hashes as an empty string.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(EntityName ?? string.Empty);
        }
    }
}
