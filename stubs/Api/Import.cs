// Stand-in for the ERP API's bulk import, which this repository doesn't hold: api/import/definitions, preview and execute,
// which the DynamicImporterWizard calls, and the progress hub it connects to (/hubs/import, message ReceiveProgress).
// The file is read, mapped, validated and saved by the project's own import engine (010); the definitions (products,
// clients) are the stand-in's: each checks the required and numeric fields and a value that must not repeat in the store,
// and saves the valid rows into the store as the product and client saves keep them.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;
using Syrilix.Import.Contracts;
using Syrilix.Import.Parsers;
using Syrilix.Import.Services;

namespace Syrilix.Stub;

/// <summary>The progress hub: a wizard joins its job's group and receives ReceiveProgress(processed, total, success, error).</summary>
public sealed class ImportHub : Hub
{
    public Task JoinJobGroup(string jobId) => Groups.AddToGroupAsync(Context.ConnectionId, jobId);
}

public static class Import
{
    private static readonly JsonSerializerOptions Web = new(JsonSerializerDefaults.Web);

    /// <summary>Maps the hub on the ERP API, ahead of the stand-in's catch-all, and gives its context for the progress messages.</summary>
    public static IHubContext<ImportHub> MapHub(WebApplication erp)
    {
        erp.MapHub<ImportHub>("/hubs/import");
        erp.UseRouting();
        erp.UseEndpoints(_ => { });
        return erp.Services.GetRequiredService<IHubContext<ImportHub>>();
    }

    /// <summary>import/definitions, import/preview (multipart file) and import/execute (file, entityName, columnMappingJson, jobId, updateDuplicates).</summary>
    public static Reply Handle(Req r, StubState st)
    {
        var updateDuplicates = r.Form?["updateDuplicates"].ToString() == "true";
        IImportDefinition[] definitions =
        [
            new StoreImport(st.Erp, updateDuplicates, "Product", "Productos", "products", "productId", "ProductCode", "productCode",
                Field("ProductCode", "Código", "int"), Field("Name", "Nombre", required: true), Field("Price", "Precio", "decimal"),
                Field("CostPrice", "Precio de costo", "decimal"), Field("Barcode", "Código de barras")),
            new StoreImport(st.Erp, updateDuplicates, "Client", "Clientes", "clients", "clientId", "CuitOrCuil", "clientCode",
                Field("Name", "Nombre / Razón Social", required: true), Field("CuitOrCuil", "CUIT / CUIL"),
                Field("IvaName", "Condición IVA"), Field("Email", "Email"))
        ];
        var file = r.Form?.Files.GetFile("file");
        switch (r.S(1))
        {
            case "definitions":
                return Bare(definitions.Select(d => new ImportDefinitionDTO
                {
                    EntityName = d.EntityName, FriendlyName = d.FriendlyName, Fields = d.GetFieldDefinitions().ToList()
                }));
            case "preview" when file is not null:
                using (var stream = file.OpenReadStream())
                    return Bare(ImportStreamParser.GetHeadersAndSampleRowsAsync(stream, Path.GetExtension(file.FileName)).GetAwaiter().GetResult());
            case "execute" when file is not null:
                var definition = definitions.FirstOrDefault(d => string.Equals(d.EntityName, r.Form!["entityName"], StringComparison.OrdinalIgnoreCase));
                if (definition is null) return Reply.NotFound("la definición de importación");
                var mapping = JsonSerializer.Deserialize<Dictionary<string, string>>(r.Form!["columnMappingJson"].ToString()) ?? [];
                var jobId = Guid.TryParse(r.Form["jobId"], out var id) ? id : Guid.NewGuid();
                using (var stream = file.OpenReadStream())
                    return Bare(new GenericImportOrchestrator().ExecuteImportAsync(jobId, stream, Path.GetExtension(file.FileName), mapping,
                        definition, new HubProgress(st.ImportProgress), CancellationToken.None, updateDuplicates).GetAwaiter().GetResult());
        }
        return Reply.NotFound();
    }

    private static Reply Bare(object value) => new(200, JsonSerializer.SerializeToNode(value, Web));

    private static ImportFieldDefinition Field(string property, string friendly, string type = "string", bool required = false) =>
        new() { PropertyName = property, FriendlyName = friendly, DataType = type, IsRequired = required };

    private static decimal? Number(string value, string type) =>
        decimal.TryParse(value.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var d) && (type != "int" || d == decimal.Truncate(d))
            ? d : null;

    private sealed class HubProgress(IHubContext<ImportHub>? hub) : IImportProgressReporter
    {
        public Task ReportProgressAsync(Guid jobId, int processedRows, int totalRows, int successCount, int errorCount, CancellationToken ct) =>
            hub?.Clients.Group(jobId.ToString()).SendAsync("ReceiveProgress", processedRows, totalRows, successCount, errorCount, ct) ?? Task.CompletedTask;
    }

    /// <summary>An entity saved into a collection of the store: its fields, the one whose value must not repeat, and the code it numbers.</summary>
    private sealed class StoreImport(Store store, bool updateDuplicates, string entityName, string friendlyName, string coll, string idField,
        string uniqueField, string codeField, params ImportFieldDefinition[] fields) : IImportDefinition
    {
        public string EntityName => entityName;
        public string FriendlyName => friendlyName;

        public IEnumerable<ImportFieldDefinition> GetFieldDefinitions() => fields;

        public Task<ImportValidationResult> ValidateRowAsync(int rowNumber, Dictionary<string, string> mappedRow, CancellationToken ct)
        {
            var result = new ImportValidationResult { RowNumber = rowNumber, OriginalRowData = mappedRow };
            foreach (var f in fields)
            {
                var value = mappedRow.GetValueOrDefault(f.PropertyName, "");
                if (value.Length == 0)
                {
                    if (f.IsRequired) result.Errors[f.PropertyName] = $"{f.FriendlyName} es obligatorio.";
                }
                else if (f.DataType != "string" && Number(value, f.DataType) is null)
                    result.Errors[f.PropertyName] = f.DataType == "int" ? $"{f.FriendlyName} debe ser un número entero." : $"{f.FriendlyName} debe ser un número.";
                else if (f.PropertyName == uniqueField && !updateDuplicates && Existing(value) is not null)
                    result.Errors[f.PropertyName] = $"Ya existe un registro con {f.FriendlyName} {value}.";
            }
            return Task.FromResult(result);
        }

        public Task<int> SaveBatchAsync(IEnumerable<Dictionary<string, string>> validRows, bool updateDuplicates, CancellationToken ct)
        {
            var saved = 0;
            foreach (var row in validRows)
            {
                var doc = new JsonObject();
                foreach (var f in fields)
                    if (row.GetValueOrDefault(f.PropertyName) is { Length: > 0 } value)
                        doc[J.Camel(f.PropertyName)] = f.DataType == "string" ? value : Number(value, f.DataType);
                if (Existing(row.GetValueOrDefault(uniqueField)) is { } existing)
                {
                    if (!updateDuplicates) continue; // repeated within the file: the first one was saved
                    store.Update(existing, doc);
                }
                else
                {
                    doc[idField] = null;
                    doc[codeField] ??= store.Coll(coll).Select(e => J.Dec(J.Get(e.Doc, codeField)) ?? 0).DefaultIfEmpty(0).Max() + 1;
                    doc["active"] = true;
                    store.Add(coll, doc);
                }
                saved++;
            }
            return Task.FromResult(saved);
        }

        private Entry? Existing(string? value) =>
            string.IsNullOrEmpty(value) ? null : store.Coll(coll).FirstOrDefault(e => J.Eq(J.Get(e.Doc, uniqueField), value));
    }
}
