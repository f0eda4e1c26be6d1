/*
 * Tests for a stream-based import parser and an import orchestrator, run against CSV and Excel
 * files built in memory. MakeFile turns the same rows into either format, so each theory checks
 * that both formats behave alike. The parser tests cover headers and sample rows, delimiter and
 * quote handling, and the mapping of source columns to target fields through Mapping. The
 * orchestrator tests pass in a fake definition and a progress recorder, then check batch sizes,
 * failed rows, progress calls and the size and row-count limits.
 */
using System.Text;
using ClosedXML.Excel;
using Syrilix.Import.Contracts;
using Syrilix.Import.Parsers;
using Syrilix.Import.Services;

namespace Syrilix.Tests;

public class ImportCoreTests
{
    /// <summary>
    /// Maps source headers to target field names; a column with no entry here, such as "Notas", is
    /// left out of every parsed row.
    /// </summary>
    private static readonly Dictionary<string, string> Mapping = new()
    {
        ["Codigo"] = "Code",
        ["Nombre"] = "Name",
        ["Precio"] = "Price"
    };

    [Theory]
    [InlineData(".csv")]
    [InlineData(".xlsx")]
    public async Task GetHeadersAndSampleRows_returns_headers_and_at_most_the_requested_rows(string ext)
    {
        // Three data rows against a limit of two, so only "A1" and "A2" may come back.
        using var file = MakeFile(ext, ["Codigo", "Nombre"], ["A1", "Caja"], ["A2", "Taza"], ["A3", "Plato"]);

        var sample = await ImportStreamParser.GetHeadersAndSampleRowsAsync(file, ext, maxSampleRows: 2);

        Assert.Equal(["Codigo", "Nombre"], sample.Headers);
        Assert.Equal([["A1", "Caja"], ["A2", "Taza"]], sample.SampleRows);
    }

    [Theory]
    [InlineData("Codigo;Nombre;Precio\nA1;\"Caja; grande\";10")]
    [InlineData("Codigo,Nombre,Precio\n\nA1,\"Caja; grande\",10")]
    [InlineData("Codigo\tNombre\tPrecio\nA1\t\"Caja; grande\"\t10")]
    public async Task Csv_sample_detects_the_delimiter_keeps_quoted_text_and_skips_blank_lines(string csv)
    {
        using var file = new MemoryStream(Encoding.UTF8.GetBytes(csv));

        // The extension is given in upper case, so the parser is expected to match ".csv" without
        // regard to case.
        var sample = await ImportStreamParser.GetHeadersAndSampleRowsAsync(file, ".CSV");

        Assert.Equal(["Codigo", "Nombre", "Precio"], sample.Headers);
        // In each variant the semicolon sits inside quotes, so it stays part of "Caja; grande"
        // whichever delimiter is detected.
        Assert.Equal([["A1", "Caja; grande", "10"]], sample.SampleRows);
    }

    [Fact]
    public void ParseFileRows_reads_a_doubled_quote_inside_a_quoted_field_as_one_quote()
    {
        // In the raw text the field is "Tornillo 1/2"" zinc" wrapped in quotes, and the paired
        // quote must come back as a single one.
        using var file = new MemoryStream(Encoding.UTF8.GetBytes("Codigo;Nombre\nA1;\"Tornillo 1/2\"\" zinc\""));

        var row = Assert.Single(ImportStreamParser.ParseFileRows(file, ".csv", Mapping));

        Assert.Equal("Tornillo 1/2\" zinc", row["Name"]);
    }

    [Fact]
    public void ParseFileRows_keeps_a_line_break_inside_a_quoted_field_in_its_row()
    {
        using var file = new MemoryStream(Encoding.UTF8.GetBytes("Codigo;Nombre;Precio\nA1;\"Caja\ngrande\";10\nA2;Taza;5"));

        var rows = ImportStreamParser.ParseFileRows(file, ".csv", Mapping).ToList();

        // Two rows rather than three: the newline inside the quoted field does not end the record.
        Assert.Equal(2, rows.Count);
        Assert.Equal(new Dictionary<string, string> { ["Code"] = "A1", ["Name"] = "Caja\ngrande", ["Price"] = "10" }, rows[0]);
    }

    [Fact]
    public async Task GetHeadersAndSampleRows_rejects_an_unsupported_extension()
    {
        using var file = new MemoryStream([1, 2, 3]);

        await Assert.ThrowsAsync<NotSupportedException>(() => ImportStreamParser.GetHeadersAndSampleRowsAsync(file, ".pdf"));
    }

    [Theory]
    [InlineData(".csv")]
    [InlineData(".xlsx")]
    public void ParseFileRows_maps_trimmed_values_and_skips_rows_without_mapped_data(string ext)
    {
        using var file = MakeFile(ext,
            ["Codigo", "Nombre", "Precio", "Notas"],
            [" A1 ", "Caja", "10", "x"],
            ["", "", "", "solo notas"],
            ["A2", "Taza", "", ""]);

        // The second data row has data only in the unmapped "Notas" column, so it counts as empty
        // and is dropped; " A1 " is trimmed, and an empty mapped cell stays as "" rather than
        // being left out.
        var rows = ImportStreamParser.ParseFileRows(file, ext, Mapping).ToList();

        Assert.Equal(2, rows.Count);
        Assert.Equal(new Dictionary<string, string> { ["Code"] = "A1", ["Name"] = "Caja", ["Price"] = "10" }, rows[0]);
        Assert.Equal(new Dictionary<string, string> { ["Code"] = "A2", ["Name"] = "Taza", ["Price"] = "" }, rows[1]);
    }

    [Theory]
    [InlineData(".csv")]
    [InlineData(".xlsx")]
    public async Task ExecuteImport_saves_valid_rows_in_batches_of_500_and_reports_failed_rows(string ext)
    {
        // X0 has no name and fails validation; it is data row 2 because the header counts as row
        // 1.
        var lines = new List<string[]> { new[] { "Codigo", "Nombre", "Precio" }, new[] { "X0", "", "5" } };
        for (int i = 1; i <= 1001; i++) lines.Add([$"P{i}", $"Producto {i}", "10"]);
        // W1 is row 1004 (2 + 1001 + 1). Its price of "0" only raises a warning, yet the
        // assertions expect it among the failed rows and not saved.
        lines.Add(["W1", "Sin precio", "0"]);
        using var file = MakeFile(ext, lines.ToArray());
        var definition = new ProductDefinition();
        var reporter = new ProgressRecorder();
        var jobId = Guid.NewGuid();

        var report = await new GenericImportOrchestrator().ExecuteImportAsync(
            jobId, file, ext, Mapping, definition, reporter, CancellationToken.None, updateDuplicates: true);

        // The 1001 valid rows are saved as 500 + 500 + 1.
        Assert.Equal([500, 500, 1], definition.BatchSizes);
        Assert.True(definition.UpdateDuplicates);
        Assert.Equal((1003, 1003, 1001, 2), (report.TotalRows, report.ProcessedRows, report.SuccessfullyImported, report.FailedRowsCount));
        Assert.Equal([2, 1004], report.FailedRows.Select(f => f.RowNumber));
        Assert.Equal("El nombre es obligatorio.", report.FailedRows[0].Errors["Name"]);
        Assert.Equal("W1", report.FailedRows[1].OriginalRowData["Code"]);
        // The first progress report comes after 100 rows: X0 failed, so 99 succeeded and 1 failed.
        Assert.Equal((jobId, 100, 1003, 99, 1), reporter.Calls[0]);
        Assert.Equal((jobId, 1003, 1003, 1001, 2), reporter.Calls[^1]);
    }

    [Fact]
    public async Task ExecuteImport_accepts_15MB_and_rejects_one_byte_more()
    {
        // 15 × 1024 × 1024 = 15,728,640 bytes. The 7-byte header plus the A run fills the file
        // exactly, and all of it is ASCII, so characters equal bytes.
        const int limit = 15 * 1024 * 1024;
        var header = "Codigo\n";

        var atLimit = await Import(header + new string('A', limit - header.Length));
        var overLimit = () => Import(header + new string('A', limit - header.Length + 1));

        // The whole A run is one value in the single "Codigo" column, giving one imported row.
        Assert.Equal(1, atLimit.report.SuccessfullyImported);
        var ex = await Assert.ThrowsAsync<InvalidOperationException>(overLimit);
        Assert.Contains("15MB", ex.Message);
    }

    [Fact]
    public async Task ExecuteImport_accepts_30000_rows_and_rejects_30001()
    {
        static string Csv(int rows) => "Codigo;Nombre\n" + string.Concat(Enumerable.Range(1, rows).Select(i => $"P{i};Producto\n"));

        var atLimit = await Import(Csv(30000));
        var overLimit = () => Import(Csv(30001));

        Assert.Equal(30000, atLimit.report.SuccessfullyImported);
        // 30000 rows / 500 per batch = 60 batches.
        Assert.Equal(60, atLimit.definition.BatchSizes.Count);
        var ex = await Assert.ThrowsAsync<InvalidOperationException>(overLimit);
        Assert.Contains("30000", ex.Message);
    }

    private static async Task<(ImportReportResult report, ProductDefinition definition)> Import(string csv)
    {
        // Turns off the name check so rows with only a code, or an unmapped value, pass
        // validation.
        var definition = new ProductDefinition { NameRequired = false };
        using var file = new MemoryStream(Encoding.UTF8.GetBytes(csv));
        var report = await new GenericImportOrchestrator().ExecuteImportAsync(
            Guid.NewGuid(), file, ".csv", Mapping, definition, new ProgressRecorder(), CancellationToken.None);
        return (report, definition);
    }

    private static MemoryStream MakeFile(string ext, params string[][] rows)
    {
        // CSV output joins cells with ';' and rows with '\n'. Any other extension gets an Excel
        // workbook.
        if (ext == ".csv")
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", rows.Select(r => string.Join(";", r)))));
        }

        var stream = new MemoryStream();
        using (var workbook = new XLWorkbook())
        {
            var sheet = workbook.AddWorksheet("Datos");
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    sheet.Cell(r + 1, c + 1).Value = rows[r][c];
            workbook.SaveAs(stream);
        }
        // SaveAs leaves the position at the end of the written data, so the stream is rewound for
        // the parser to read from the start.
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// Fake definition: it validates name and price and records each batch it is asked to save.
    /// </summary>
    private sealed class ProductDefinition : IImportDefinition
    {
        public bool NameRequired { get; init; } = true;
        public List<int> BatchSizes { get; } = new();
        public bool UpdateDuplicates { get; private set; }
        public string EntityName => "Product";
        public string FriendlyName => "Productos";

        public IEnumerable<ImportFieldDefinition> GetFieldDefinitions() => [];

        public Task<ImportValidationResult> ValidateRowAsync(int rowNumber, Dictionary<string, string> mappedRow, CancellationToken ct)
        {
            var result = new ImportValidationResult { RowNumber = rowNumber, OriginalRowData = mappedRow };
            // GetValueOrDefault returns null for a missing key, so a row without a Name field
            // fails the same way as an empty one.
            if (NameRequired && string.IsNullOrEmpty(mappedRow.GetValueOrDefault("Name")))
                result.Errors["Name"] = "El nombre es obligatorio.";
            if (mappedRow.GetValueOrDefault("Price") == "0")
                result.Warnings = new() { ["Price"] = "El precio es cero." };
            return Task.FromResult(result);
        }

        public Task<int> SaveBatchAsync(IEnumerable<Dictionary<string, string>> validRows, bool updateDuplicates, CancellationToken ct)
        {
            // Each batch's row count is recorded and returned as its saved count, so every row
            // handed in counts as imported.
            BatchSizes.Add(validRows.Count());
            UpdateDuplicates = updateDuplicates;
            return Task.FromResult(BatchSizes[^1]);
        }
    }

    private sealed class ProgressRecorder : IImportProgressReporter
    {
        /// <summary>
        /// Keeps every progress report in call order, so tests can check the first and last calls.
        /// </summary>
        public List<(Guid, int, int, int, int)> Calls { get; } = new();

        public Task ReportProgressAsync(Guid jobId, int processedRows, int totalRows, int successCount, int errorCount, CancellationToken ct)
        {
            Calls.Add((jobId, processedRows, totalRows, successCount, errorCount));
            return Task.CompletedTask;
        }
    }
}
