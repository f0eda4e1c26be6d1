namespace Syrilix.ERP.Models.Sync.LegacyBridge;

public class TableMappingConfig
{
    public string LegacySchema { get; set; } = "admin";
    public string LegacyTableName { get; set; } = string.Empty;
    public string ErpEntityName { get; set; } = string.Empty;

    // Valor asignado explícitamente; se usa cuando ColumnRules no define una PK.
    private string _legacyPkColumn = string.Empty;

    /// <summary>
    /// Columna que actúa como PK en la tabla origen.
    /// Se deriva del ColumnRule con IsPrimaryKey = true cuando este tiene un
    /// nombre de columna; en otro caso se devuelve el valor asignado.
    /// </summary>
    public string LegacyPkColumn
    {
        // Only the first rule flagged IsPrimaryKey is checked; if its column name is blank, the
        // assigned value is returned even when a later rule names one.
        get => ColumnRules?.FirstOrDefault(r => r.IsPrimaryKey)?.LegacyColumnName is var derived && !string.IsNullOrWhiteSpace(derived)
            ? derived
            : _legacyPkColumn;
        // Null is stored as empty, so the getter never returns null.
        set => _legacyPkColumn = value ?? string.Empty;
    }
    public bool IsActive { get; set; } = true;
    public string Direction { get; set; } = "Bidirectional";
    public List<ColumnMappingRule> ColumnRules { get; set; } = new();

    /// <summary>
    /// Case-insensitive; with duplicate names the first rule wins.
    /// </summary>
    public ColumnMappingRule? FindByLegacyColumn(string columnName)
        => ColumnRules.FirstOrDefault(r => string.Equals(r.LegacyColumnName, columnName, StringComparison.OrdinalIgnoreCase));

    public ColumnMappingRule? FindByErpProperty(string propertyName)
        => ColumnRules.FirstOrDefault(r => string.Equals(r.ErpPropertyName, propertyName, StringComparison.OrdinalIgnoreCase));
}
