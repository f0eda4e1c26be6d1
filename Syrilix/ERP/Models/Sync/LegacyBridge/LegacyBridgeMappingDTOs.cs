using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.ERP.Models.Sync.LegacyBridge;

/// <summary>
/// Perfil de mapeo activo (configuración en caliente Legado ↔ ERP).
/// </summary>
public class LegacySyncMappingProfile
{
    public Guid? DefaultWarehouseId { get; set; }
    public string ProfileName { get; set; } = "Default";
    public string DefaultSchema { get; set; } = "admin";
    public string ConnectionString { get; set; } = string.Empty;
    public bool Enabled { get; set; } = true;
    public bool AutoSync { get; set; } = true;
    public int PollIntervalSeconds { get; set; } = 30;
    /// <summary>
    /// This is set when the object is built, in UTC, not when it is saved.
    /// </summary>
    public DateTime LastUpdatedAt { get; set; } = DateTime.UtcNow;
    public List<TableMappingConfig> TableMappings { get; set; } = new();

    /// <summary>
    /// Only active mappings are considered, and the name comparison ignores case. With duplicates
    /// the first in list order wins. Returns null when none matches.
    /// </summary>
    public TableMappingConfig? GetMappingForLegacyTable(string legacyTableName) =>
        TableMappings.FirstOrDefault(t => t.IsActive && string.Equals(t.LegacyTableName, legacyTableName, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Same rules as the legacy lookup: active only, case-insensitive, first match, null if none.
    /// </summary>
    public TableMappingConfig? GetMappingForErpEntity(string erpEntityName) =>
        TableMappings.FirstOrDefault(t => t.IsActive && string.Equals(t.ErpEntityName, erpEntityName, StringComparison.OrdinalIgnoreCase));
}

/// <summary>
/// Regla de mapeo de una columna legada a una propiedad del ERP.
/// </summary>
public class ColumnMappingRule
{
    public string LegacyColumnName { get; set; } = string.Empty;
    public string ErpPropertyName { get; set; } = string.Empty;
    public SyncTransformType SyncTransformType { get; set; }
    public string? DefaultValue { get; set; }
    public bool ProtectNonZeroErpValues { get; set; }
    public bool IsPrimaryKey { get; set; }
    public string? TransformParameter { get; set; }
}

/// <summary>
/// Estadísticas consolidadas del bridge para el Dashboard.
/// </summary>
public class LegacySyncStatsDto
{
    public long LegacyToErpEvents { get; set; }
    public long ErpToLegacyEvents { get; set; }
    public long PendingEvents { get; set; }
    public long FailedEvents { get; set; }
    public long SuccessEvents { get; set; }
    public DateTime? LastEventAt { get; set; }
    public bool BridgeActive { get; set; }
}

/// <summary>
/// DTO de evento de sincronización para auditoría y monitoreo.
/// </summary>
public class LegacySyncEventDto
{
    public long Id { get; set; }
    public string Direction { get; set; } = string.Empty;
    public string TableOrEntity { get; set; } = string.Empty;
    public string Operation { get; set; } = string.Empty;
    public string? LegacyPk { get; set; }
    public string? ErpId { get; set; }
    public string Status { get; set; } = "Success"; // Success, Pending, Failed
    public string? ErrorMessage { get; set; }
    public DateTime Timestamp { get; set; } = DateTime.UtcNow;
    public int RetryCount { get; set; } = 0;
}

/// <summary>
/// Resultado del diagnóstico de conexión a base de datos legada PostgreSQL.
/// </summary>
public class LegacyConnectionTestResultDto
{
    public bool Success { get; set; }
    public string Message { get; set; } = string.Empty;
    public string? PostgresVersion { get; set; }
    public int TableCount { get; set; }
    public bool OutboxTableExists { get; set; }
    public bool IdMapTableExists { get; set; }
    public bool TriggersActive { get; set; }
    public long ResponseTimeMs { get; set; }
}

/// <summary>
/// Progreso en tiempo real del Bootstrap gradual.
/// </summary>
public class LegacyBootstrapProgressDto
{
    public bool IsRunning { get; set; }
    public int TotalRecords { get; set; }
    public int ProcessedRecords { get; set; }
    public int ErrorCount { get; set; }
    public double ProgressPercentage { get; set; }
    public string CurrentEntity { get; set; } = string.Empty;
    public string StatusMessage { get; set; } = string.Empty;
    public List<LegacyBootstrapStepDto> StepDetails { get; set; } = new();
    public DateTime? StartedAt { get; set; }
    public DateTime? FinishedAt { get; set; }
}

public class LegacyBootstrapStepDto
{
    public string EntityName { get; set; } = string.Empty;
    public int LegacyCount { get; set; }
    public int SynchronizedCount { get; set; }
    public int ErrorCount { get; set; }
    public string Status { get; set; } = "Pendiente"; // Pendiente, En Curso, Completado, Error
    public string? ErrorDetails { get; set; }
}

/// <summary>
/// Resultado de la carga inicial masiva (Bootstrap).
/// </summary>
public class LegacyBootstrapResult
{
    public bool Success { get; set; }
    public string Message { get; set; } = string.Empty;
    public Dictionary<string, int> ImportedCounts { get; set; } = new(); // Table/Entity -> count
    public List<string> Errors { get; set; } = new();
}

/// <summary>
/// Solicitud de carga inicial de datos históricos.
/// </summary>
public class LegacyBootstrapRequest
{
    /// <summary>
    /// These defaults match the keys of KnownEntityTables in LegacyColumnAutoMatcher.
    /// </summary>
    public List<string> EntitiesToBootstrap { get; set; } = new() { "Product", "Client", "Category", "Mark" };
    public bool OverwriteExisting { get; set; } = false;
    public bool DryRun { get; set; } = false;
    public LegacySyncMappingProfile? MappingProfile { get; set; }
}

/// <summary>
/// Representa una solicitud en bloque para empujar registros de sincronización desde un IDE externo a la nube.
/// </summary>
public class LegacyPushBatchRequest
{
    /// <summary>
    /// A fresh Guid is created for each instance, so a sender that omits BatchId gets a new id on
    /// every retry.
    /// </summary>
    public Guid BatchId { get; set; } = Guid.NewGuid();
    public string? SourceNodeId { get; set; }
    public List<LegacySyncItemDto> Items { get; set; } = new();
    public LegacySyncMappingProfile? MappingProfile { get; set; }
}

/// <summary>
/// Resultado del procesamiento en bloque push.
/// </summary>
public class LegacyPushBatchResult
{
    public Guid BatchId { get; set; }
    public int ProcessedCount { get; set; }
    public int FailedCount { get; set; }
    public List<long> ProcessedItemIds { get; set; } = new();
    public List<string> Errors { get; set; } = new();

    /// <summary>
    /// Diccionario de correlación REVERSA: clave = "ErpEntityName:LegacyPk", valor = Guid del Master Record del ERP.
    /// Permite al sistema legado identificar el ID universal generado por el ERP para cada fila del IDE.
    /// Ejemplo: { "Product:5": "f47ac10b-58cc-4372-a567-0e02b2c3d479", ... }
    /// </summary>
    public Dictionary<string, Guid> CorrelatedIds { get; set; } = new();
}

/// <summary>
/// Solicitud de extracción incremental de cambios del ERP.
/// </summary>
public class LegacyPullBatchRequest
{
    public DateTime? SinceUtc { get; set; }
    public int? AfterProductCode { get; set; }
    public List<string> EntityNames { get; set; } = new();
    /// <summary>
    /// The default cap per pull is 50000 items.
    /// </summary>
    public int Limit { get; set; } = 50000;
}

/// <summary>
/// Representa un registro de cambio extraído del ERP, listo para ser aplicado en la PC del cliente (IDE).
/// </summary>
public class LegacyDeltaItemDto
{
    public string ErpEntityName { get; set; } = string.Empty;
    public Guid ErpEntityId { get; set; }
    /// <summary>
    /// This defaults to "admin", while the metadata DTOs default to "public".
    /// </summary>
    public string LegacySchema { get; set; } = "admin";
    public string LegacyTableName { get; set; } = string.Empty;
    /// <summary>
    /// There is no default value; every item must have LegacyPk set before it is sent.
    /// </summary>
    public string LegacyPk { get; set; } = null!;
    public string Operation { get; set; } = "UPDATE"; // INSERT, UPDATE, DELETE
    public DateTime UpdatedAtUtc { get; set; } // Fecha de la última modificación
    
    /// <summary>
    /// Valores traducidos al formato del sistema legado (IDE / PostgreSQL).
    /// </summary>
    public Dictionary<string, object?> LegacyValues { get; set; } = new();
    
    /// <summary>
    /// Valores originales en el modelo ERP.
    /// </summary>
    public Dictionary<string, object?> ErpValues { get; set; } = new();
}

/// <summary>
/// Respuesta con el lote de cambios extraídos del ERP.
/// </summary>
public class LegacyPullBatchResponse
{
    public List<LegacyDeltaItemDto> Items { get; set; } = new();
    /// <summary>
    /// This is the count in this batch only, not the total pending. Use HasMore to decide whether
    /// to pull again.
    /// </summary>
    public int TotalCount => Items.Count;
    public bool HasMore { get; set; }
    public DateTime PulledAtUtc { get; set; } = DateTime.UtcNow;
}

/// <summary>
/// Metadatos del esquema remoto (IDE).
/// </summary>
public class LegacySchemaMetadataDto
{
    public List<LegacyTableMetadataDto> Tables { get; set; } = new();
}

/// <summary>
/// Metadatos detallados de una tabla remota.
/// </summary>
public class LegacyTableMetadataDto
{
    public string TableSchema { get; set; } = "public";
    public string TableName { get; set; } = string.Empty;
    public List<LegacyColumnMetadataDto> Columns { get; set; } = new();
    /// <summary>
    /// This takes only the first flagged column, so a composite key is reduced to one column. It is
    /// null when no column is flagged.
    /// </summary>
    public LegacyColumnMetadataDto? PrimaryKeyColumn => Columns.FirstOrDefault(c => c.IsPrimaryKey);
}

/// <summary>
/// Metadatos detallados de una columna remota.
/// </summary>
public class LegacyColumnMetadataDto
{
    public string TableSchema { get; set; } = "public";
    public string TableName { get; set; } = string.Empty;
    public string ColumnName { get; set; } = string.Empty;
    public string DataType { get; set; } = string.Empty;
    public string UdtName { get; set; } = string.Empty;
    public int OrdinalPosition { get; set; }
    public bool IsNullable { get; set; }
    public int? CharacterMaximumLength { get; set; }
    public int? NumericPrecision { get; set; }
    public int? NumericScale { get; set; }
    public bool IsPrimaryKey { get; set; }
}

/// <summary>
/// Auto-detector de esquemas legados PostgreSQL.
/// Analiza los metadatos de las tablas y columnas para sugerir el mapeo inteligente.
/// </summary>
public static class LegacyColumnAutoMatcher
{
    // Aliases conocidos del sistema IDE (esquema 'admin')
    private static readonly Dictionary<string, (string[] TableAliases, string ErpEntity)> KnownEntityTables = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Product"] = (new[] { "article", "articulos", "articulo", "productos", "producto", "product", "products", "item", "items" }, "Product"),
        ["Client"] = (new[] { "client", "clients", "clientes", "cliente", "customer", "customers" }, "Client"),
        ["Category"] = (new[] { "category", "categories", "rubros", "rubro", "categorias", "categoria" }, "Category"),
        ["Mark"] = (new[] { "mark", "marks", "marcas", "marca", "brand", "brands" }, "Mark")
    };

    /// <summary>
    /// Descubre automáticamente todas las tablas coincidentes con las entidades ERP en el schema legado.
    /// Devuelve una lista priorizada de configuraciones sugeridas.
    /// </summary>
    public static List<TableMappingConfig> AutoDiscoverTables(IEnumerable<LegacyTableMetadataDto> introspectedTables)
    {
        var suggestions = new List<TableMappingConfig>();
        var tables = introspectedTables.ToList();

        // Each known entity yields at most one suggestion, from the first table whose name equals
        // an alias (case-insensitive). Matching is exact, not by substring, so "articulos_old" is
        // not picked up.
        foreach (var kvp in KnownEntityTables)
        {
            var (aliases, erpName) = kvp.Value;

            var matchedTable = tables.FirstOrDefault(t =>
                aliases.Any(a => string.Equals(a, t.TableName, StringComparison.OrdinalIgnoreCase)));

            if (matchedTable != null)
            {
                // These fallbacks must stay in step with the ones in AutoMatchColumns, or
                // LegacyPkColumn and the "Code" rule could name different columns. If nothing
                // matches, LegacyPkColumn is left empty.
                var pkName = matchedTable.PrimaryKeyColumn?.ColumnName
                             ?? matchedTable.Columns.FirstOrDefault(c => c.IsPrimaryKey)?.ColumnName
                             ?? matchedTable.Columns.FirstOrDefault(c => string.Equals(c.ColumnName, matchedTable.TableName + "Id", StringComparison.OrdinalIgnoreCase)
                                                                      || string.Equals(c.ColumnName, "id_" + matchedTable.TableName, StringComparison.OrdinalIgnoreCase)
                                                                      || string.Equals(c.ColumnName, "id", StringComparison.OrdinalIgnoreCase)
                                                                      || string.Equals(c.ColumnName, "codigo", StringComparison.OrdinalIgnoreCase))?.ColumnName
                             ?? string.Empty;

                var rules = AutoMatchColumns(matchedTable, erpName);

                suggestions.Add(new TableMappingConfig
                {
                    LegacySchema = matchedTable.TableSchema,
                    LegacyTableName = matchedTable.TableName,
                    ErpEntityName = erpName,
                    LegacyPkColumn = pkName,
                    IsActive = true,
                    Direction = "Bidirectional",
                    ColumnRules = rules
                });
            }
        }

        return suggestions;
    }

    /// <summary>
    /// Descubre y mapea dinámicamente las columnas coincidentes en el schema legado IDE Comercial.
    /// </summary>
    public static List<ColumnMappingRule> AutoMatchColumns(LegacyTableMetadataDto table, string erpEntityName)
    {
        var rules = new List<ColumnMappingRule>();
        // With no columns there is no primary key either, so an empty rule list is returned rather
        // than a lone "Code" rule.
        if (table.Columns == null || table.Columns.Count == 0) return rules;

        // 1. Mapear Primary Key
        var pkCol = table.PrimaryKeyColumn 
                    ?? table.Columns.FirstOrDefault(c => c.IsPrimaryKey)
                    ?? table.Columns.FirstOrDefault(c => string.Equals(c.ColumnName, table.TableName + "Id", StringComparison.OrdinalIgnoreCase)
                                                      || string.Equals(c.ColumnName, "id_" + table.TableName, StringComparison.OrdinalIgnoreCase)
                                                      || string.Equals(c.ColumnName, "id", StringComparison.OrdinalIgnoreCase)
                                                      || string.Equals(c.ColumnName, "codigo", StringComparison.OrdinalIgnoreCase));

        // The primary key rule is added first so that AddMatch sees its column as already taken.
        if (pkCol != null)
        {
            rules.Add(new ColumnMappingRule
            {
                LegacyColumnName = pkCol.ColumnName,
                ErpPropertyName = "Code",
                SyncTransformType = SyncTransformType.PrimaryKeyCorrelation,
                IsPrimaryKey = true
            });
        }

        // 2. Mapear de acuerdo con la entidad ERP
        switch (erpEntityName)
        {
            case "Product":
                MapProductColumns(table.Columns, rules, pkCol?.ColumnName);
                break;
            case "Client":
                MapClientColumns(table.Columns, rules, pkCol?.ColumnName);
                break;
            case "Category":
                MapCategoryColumns(table.Columns, rules, pkCol?.ColumnName);
                break;
            case "Mark":
                MapMarkColumns(table.Columns, rules, pkCol?.ColumnName);
                break;
        }

        return rules;
    }

    // ----- Matchers por Entidad -----

    private static void MapProductColumns(List<LegacyColumnMetadataDto> cols, List<ColumnMappingRule> rules, string? pkColName)
    {
        // Name
        AddMatch(cols, rules, pkColName, "Name", SyncTransformType.Direct, 
                 "Name", "Descripcion", "Nombre", "Description", "Detalle", "Articulo", "Titulo");
        // Price
        AddMatch(cols, rules, pkColName, "Price", SyncTransformType.Direct, 
                 "Price", "Precio", "Precio_Venta", "PrecioVenta", "Pvp", "ValorVenta", "ImporteVenta");
        // CostPrice (Protege valores positivos en ERP)
        AddMatch(cols, rules, pkColName, "CostPrice", SyncTransformType.Direct, true, null, "CostPrice", 
                 "Precio_Costo", "PrecioCosto", "Costo", "Cost_Price", "ValorCosto");
        // Iva (Escala decimal 0.21 <-> 21)
        AddMatch(cols, rules, pkColName, "Iva", SyncTransformType.PercentageScale, false, "21", 
                 "Iva", "Alicuota_Iva", "AlicuotaIva", "TasaIva", "Tasa_Iva", "PorcentajeIva");
        // MargenGanancia (Protege ERP y calcula en Conector el margen del Precio Costo contra Precio Venta del IDE)
        AddMatch(cols, rules, pkColName, "MargenGanancia", SyncTransformType.PercentageScale, true, null, 
                 "MargenGanancia", "Margen_Ganancia", "Margen", "Markup", "Utilidad", "ProfitMargin");
        // Barcode
        AddMatch(cols, rules, pkColName, "Barcode", SyncTransformType.Direct, 
                 "Barcode", "Codigo_Barra", "CodigoBarra", "CodigoBarras", "Bar_Code", "Ean", "Upc");
        // Inactive -> IsActive
        AddMatch(cols, rules, pkColName, "Inactive", SyncTransformType.Direct, 
                 "Inactive", "Inactivo", "Baja", "Deleted", "Deshabilitado");
        // Categoria FK
        AddMatch(cols, rules, pkColName, "CategoryId", SyncTransformType.ForeignKeyLookup, false, "Category",
                 "CategoryId", "Id_Categoria", "Id_Rubro", "RubroId", "CategoriaId", "Category_Id");
        // Marca FK
        AddMatch(cols, rules, pkColName, "MarkId", SyncTransformType.ForeignKeyLookup, false, "Mark",
                 "MarkId", "Id_Marca", "MarcaId", "BrandId", "Mark_Id");
    }

    private static void MapClientColumns(List<LegacyColumnMetadataDto> cols, List<ColumnMappingRule> rules, string? pkColName)
    {
        AddMatch(cols, rules, pkColName, "Name", SyncTransformType.Direct, 
                 "Name", "Razon_Social", "RazonSocial", "Nombre", "Descripcion", "Cliente");
        AddMatch(cols, rules, pkColName, "CuitOrCuil", SyncTransformType.Direct, 
                 "CuitOrCuil", "Cuit", "Cuil", "Cuit_Cuil", "DocNumero", "Documento", "TaxId", "IdentificationNumber");
        AddMatch(cols, rules, pkColName, "Address", SyncTransformType.Direct, 
                 "Address", "Direccion", "Domicilio", "Calle");
        AddMatch(cols, rules, pkColName, "Phone", SyncTransformType.Direct, 
                 "Phone", "Telefono", "Tel", "Celular", "Movil", "Contacto");
        AddMatch(cols, rules, pkColName, "Email", SyncTransformType.Direct, 
                 "Email", "Mail", "Correo", "E_Mail");
        AddMatch(cols, rules, pkColName, "Inactive", SyncTransformType.Direct, 
                 "Inactive", "Inactivo", "Baja", "Deleted");
    }

    private static void MapCategoryColumns(List<LegacyColumnMetadataDto> cols, List<ColumnMappingRule> rules, string? pkColName)
    {
        AddMatch(cols, rules, pkColName, "Name", SyncTransformType.Direct, 
                 "Name", "Nombre", "Descripcion", "Description", "Rubro", "Categoria", "Detalle");
        AddMatch(cols, rules, pkColName, "Inactive", SyncTransformType.Direct, 
                 "Inactive", "Inactivo", "Baja", "Deleted");
    }

    private static void MapMarkColumns(List<LegacyColumnMetadataDto> cols, List<ColumnMappingRule> rules, string? pkColName)
    {
        AddMatch(cols, rules, pkColName, "Name", SyncTransformType.Direct, 
                 "Name", "Nombre", "Descripcion", "Description", "Marca", "Brand", "Detalle");
        AddMatch(cols, rules, pkColName, "Inactive", SyncTransformType.Direct, 
                 "Inactive", "Inactivo", "Baja", "Deleted");
    }

    // ----- Helper -----

    private static void AddMatch(List<LegacyColumnMetadataDto> cols, List<ColumnMappingRule> rules, string? pkColName,
                                 string erpPropertyName, SyncTransformType transformType, params string[] aliases)
    {
        AddMatch(cols, rules, pkColName, erpPropertyName, transformType, false, null, aliases);
    }

    /// <summary>
    /// A call that passes a string right after the bool binds to the overload below. That string
    /// becomes TransformParameter, not an alias, because with params in expanded form the overload
    /// with more declared parameters is preferred.
    /// </summary>
    private static void AddMatch(List<LegacyColumnMetadataDto> cols, List<ColumnMappingRule> rules, string? pkColName,
                                 string erpPropertyName, SyncTransformType transformType, bool protectNonZero, params string[] aliases)
    {
        AddMatch(cols, rules, pkColName, erpPropertyName, transformType, protectNonZero, null, aliases);
    }

    /// <summary>
    /// The first column in cols that matches any alias wins, so the column order decides between
    /// aliases, not the alias order. The primary key column is never matched. A null pkColName
    /// excludes nothing.
    /// </summary>
    private static void AddMatch(List<LegacyColumnMetadataDto> cols, List<ColumnMappingRule> rules, string? pkColName,
                                 string erpPropertyName, SyncTransformType transformType, bool protectNonZero, string? transformParam, params string[] aliases)
    {
        var matched = cols.FirstOrDefault(c => 
            !string.Equals(c.ColumnName, pkColName, StringComparison.OrdinalIgnoreCase) &&
            aliases.Any(a => string.Equals(a, c.ColumnName, StringComparison.OrdinalIgnoreCase)));

        // This skips a column that already has a rule, so the order of AddMatch calls matters: an
        // earlier property claims a shared alias such as "Descripcion". The later property then
        // gets no rule, even if another of its aliases exists.
        if (matched != null && !rules.Any(r => string.Equals(r.LegacyColumnName, matched.ColumnName, StringComparison.OrdinalIgnoreCase)))
        {
            rules.Add(new ColumnMappingRule
            {
                LegacyColumnName = matched.ColumnName,
                ErpPropertyName = erpPropertyName,
                SyncTransformType = transformType,
                ProtectNonZeroErpValues = protectNonZero,
                TransformParameter = transformParam
            });
        }
    }
}

/// <summary>
/// Estado detallado del tracking de un item individual extraído o inyectado.
/// </summary>
public class LegacySyncItemDto
{
    public long Id { get; set; }
    public Guid? ErpEntityId { get; set; }
    public string TableName { get; set; } = string.Empty;
    public string Operation { get; set; } = "INSERT"; // INSERT, UPDATE, DELETE
    public string RecordPk { get; set; } = string.Empty;
    public Dictionary<string, object?> Data { get; set; } = new();
    public DateTime Timestamp { get; set; } = DateTime.UtcNow;
}
