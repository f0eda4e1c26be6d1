/*
 * Runs one import job end to end. It buffers the upload in memory under a 15 MB cap, then counts
 * data rows to reject files over 30000 and to size progress. Next it parses all rows through
 * ImportStreamParser with the column mapping and validates each with the IImportDefinition.
 * Finally it saves accepted rows in batches of BatchSize. Progress goes to the reporter every
 * ProgressReportIntervalRows rows and once more at the end. Cancellation stops the loops and skips
 * saving, but the final report is still requested.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Import.Contracts;
using Syrilix.Import.Parsers;

namespace Syrilix.Import.Services
{
    public class GenericImportOrchestrator
    {
        /// <summary>
        /// Rows per SaveBatchAsync call: 1201 valid rows are saved as 500, 500 and 201.
        /// </summary>
        private const int BatchSize = 500;
        private const int ProgressReportIntervalRows = 100;

        public async Task<ImportReportResult> ExecuteImportAsync(
            Guid jobId,
            Stream fileStream,
            string fileExtension,
            Dictionary<string, string> columnMapping,
            IImportDefinition importDefinition,
            IImportProgressReporter progressReporter,
            CancellationToken ct,
            bool updateDuplicates = false)
        {
            // 1. Copiar el stream de forma segura a un MemoryStream puro para evitar que el lector se 
            // cierre o invalide el flujo original de la Request prematuramente
            using var memoryStream = new MemoryStream();
            var copyBuffer = new byte[81920];
            int bytesRead;
            while ((bytesRead = await fileStream.ReadAsync(copyBuffer, 0, copyBuffer.Length, ct)) > 0)
            {
                // Checked before writing, so the buffer never grows past 15,728,640 bytes; the job
                // fails as soon as a chunk would cross it.
                if (memoryStream.Length + bytesRead > 15L * 1024 * 1024)
                {
                    throw new InvalidOperationException("El archivo excede el límite máximo permitido de 15MB.");
                }
                memoryStream.Write(copyBuffer, 0, bytesRead);
            }
            
            if (memoryStream.Length > 15L * 1024 * 1024)
            {
                throw new InvalidOperationException("El archivo excede el límite máximo permitido de 15MB.");
            }
            
            // A byte copy lets each later pass wrap a fresh stream at position 0, since the
            // readers dispose the stream they read.
            var streamBytes = memoryStream.ToArray();
            
            // 2. Contar filas totales para el reporte de progreso
            int totalRows = 0;
            using (var countStream = new MemoryStream(streamBytes))
            {
                // Counted independently of the parser: text files count every physical line, blank
                // and continuation lines included, so totalRows can exceed the rows parsed later.
                totalRows = CountTotalRows(countStream, fileExtension);
            }

            // The row limit is enforced before any validation or save.
            if (totalRows > 30000)
            {
                throw new InvalidOperationException($"El archivo excede el límite de {30000} registros permitidos por importación.");
            }

            var validRowsToSave = new List<Dictionary<string, string>>();
            var failedRowsReport = new List<ImportValidationResult>();
            int processedCount = 0;
            int successCount = 0;
            int errorCount = 0;

            // 3. Procesar y validar cada fila de forma secuencial una por una 
            List<Dictionary<string, string>> rows;
            using (var parseStream = new MemoryStream(streamBytes))
            {
                // ToList forces the lazy parser to run while parseStream is still open; deferring
                // enumeration past this block would read a disposed stream.
                rows = ImportStreamParser.ParseFileRows(parseStream, fileExtension, columnMapping).ToList();
            }

            foreach (var rawRow in rows)
            {
                if (ct.IsCancellationRequested) break;

                // Pre-increment plus one numbers the first parsed row 2; rows skipped as empty by
                // the parser shift these numbers relative to file lines.
                var validationResult = await importDefinition.ValidateRowAsync(++processedCount + 1, rawRow, ct);

                // A row with any warnings counts as failed even when IsValid, so it is reported
                // and never saved.
                if (validationResult.IsValid && (validationResult.Warnings == null || validationResult.Warnings.Count == 0))
                {
                    validRowsToSave.Add(rawRow);
                    successCount++;
                }
                else
                {
                    failedRowsReport.Add(validationResult);
                    errorCount++;
                }

                // Reportar progreso periódicamente (cada 100 filas o al final)
                if (processedCount % ProgressReportIntervalRows == 0 || processedCount == totalRows)
                {
                    // Fires on multiples of 100 and when processedCount reaches totalRows.
                    await progressReporter.ReportProgressAsync(
                        jobId,
                        processedCount,
                        totalRows,
                        successCount,
                        errorCount,
                        ct);
                }
            }

            // 4. Guardar los registros 100% validados por el motor genérico en lotes (Batches)
            int savedCount = 0;
            if (validRowsToSave.Any() && !ct.IsCancellationRequested)
            {
                // Groups by index / BatchSize: indexes 0–499 form batch 0, 500–999 batch 1.
                var batches = validRowsToSave
                    .Select((row, idx) => new { row, idx })
                    .GroupBy(x => x.idx / BatchSize)
                    .Select(g => g.Select(x => x.row));

                foreach (var batch in batches)
                {
                    if (ct.IsCancellationRequested) break;
                    
                    // savedCount sums what the definition reports, so SuccessfullyImported can
                    // differ from successCount.
                    int saved = await importDefinition.SaveBatchAsync(batch, updateDuplicates, ct);
                    savedCount += saved;
                }
            }
            
            // Reporte final completo de la importación
            await progressReporter.ReportProgressAsync(jobId, totalRows, totalRows, savedCount, errorCount, ct);

            // ProcessedRows counts rows validated, which is below TotalRows after cancellation or
            // when the count included lines the parser skipped.
            return new ImportReportResult
            {
                JobId = jobId,
                TotalRows = totalRows,
                ProcessedRows = processedCount,
                SuccessfullyImported = savedCount,
                FailedRowsCount = errorCount,
                FailedRows = failedRowsReport
            };
        }

        private int CountTotalRows(Stream stream, string fileExtension)
        {
            var ext = fileExtension.ToLowerInvariant();

            if (ext == ".xlsx" || ext == ".xls")
            {
                using var reader = ExcelDataReader.ExcelReaderFactory.CreateReader(stream);
                // RowCount is the first sheet's row count; one is removed for the header and the
                // result never goes below zero.
                return Math.Max(0, reader.RowCount - 1);
            }
            else
            {
                using var reader = new StreamReader(stream, System.Text.Encoding.UTF8, true, 1024, leaveOpen: true);
                int totalLines = 0;
                while (reader.ReadLine() != null)
                {
                    totalLines++;
                }
                // Line count minus the header, zero for an empty file.
                return Math.Max(0, totalLines > 0 ? totalLines - 1 : 0); // Menos la cabecera
            }
        }
    }

    public class ImportReportResult
    {
        public Guid JobId { get; set; }
        public int TotalRows { get; set; }
        public int ProcessedRows { get; set; }
        public int SuccessfullyImported { get; set; }
        public int FailedRowsCount { get; set; }
        public List<ImportValidationResult> FailedRows { get; set; } = new();
    }
}
