/*
 * Turns uploaded spreadsheet or delimited text files into rows of strings.
 * GetHeadersAndSampleRowsAsync returns the header row and a few raw rows for preview, while
 * ParseFileRows lazily yields every row keyed through a file-header-to-property mapping. Both
 * treat the first row as headers. For text files, both detect the delimiter from the header line
 * with DetectDelimiter, join physical lines while a quote is unbalanced, and split fields with
 * SplitLine. An unrecognised extension throws NotSupportedException in the preview but makes
 * ParseFileRows yield nothing.
 */
using System.Data;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace Syrilix.Import.Parsers
{
    public static class ImportStreamParser
    {
        static ImportStreamParser()
        {
            // Makes legacy code-page encodings available, which ExcelDataReader needs to read
            // older .xls files on .NET Core; the static constructor runs once before first use.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static async Task<SampleDataResult> GetHeadersAndSampleRowsAsync(
            Stream stream,
            string fileExtension,
            int maxSampleRows = 5,
            CancellationToken ct = default)
        {
            var result = new SampleDataResult();
            var ext = fileExtension.ToLowerInvariant();

            // The extension is compared lowercased and with its dot, so ".XLSX" is accepted but
            // "xlsx" is not.
            if (ext == ".xlsx" || ext == ".xls")
            {
                // CreateReader detects the format from the content; Read only walks the first
                // worksheet here.
                using var reader = ExcelReaderFactory.CreateReader(stream);
                
                if (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Only a null cell gets a placeholder, numbered from 1, so an empty third
                        // header becomes "Columna_3"; a cell holding an empty string stays empty.
                        var headerVal = reader.GetValue(i)?.ToString()?.Trim() ?? $"Columna_{i + 1}";
                        result.Headers.Add(headerVal);
                    }
                }

                int count = 0;
                // Read() runs before the count check, so one extra row is consumed once the limit
                // is reached; cancellation returns the partial sample rather than throwing.
                while (reader.Read() && count < maxSampleRows)
                {
                    if (ct.IsCancellationRequested) break;
                    
                    var row = new List<string>();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Sample values are not trimmed, unlike the headers.
                        row.Add(reader.GetValue(i)?.ToString() ?? string.Empty);
                    }
                    result.SampleRows.Add(row);
                    count++;
                }
            }
            else if (ext == ".csv" || ext == ".txt")
            {
                using var reader = new StreamReader(stream, Encoding.UTF8);
                var firstLine = await reader.ReadLineAsync(ct);
                // A blank first line returns a result with no headers and no rows.
                if (string.IsNullOrWhiteSpace(firstLine)) return result;

                char delimiter = DetectDelimiter(firstLine);
                var headers = SplitLine(firstLine, delimiter);
                result.Headers.AddRange(headers.Select(h => h.Trim()));

                int sampleCount = 0;
                string? line;
                while ((line = await reader.ReadLineAsync(ct)) != null && sampleCount < maxSampleRows)
                {
                    if (ct.IsCancellationRequested) break;
                    // Blank lines are skipped and do not count toward maxSampleRows.
                    if (string.IsNullOrWhiteSpace(line)) continue;

                    string? nextLine;
                    // An odd quote count means a quoted field runs on into the next line, so lines
                    // are joined with "\n" until balanced or end of file: 1,"a then b",2 becomes
                    // 1,"a\nb",2. Escaped "" pairs add two quotes and leave the parity unchanged.
                    while (line.Count(c => c == '"') % 2 != 0 && (nextLine = await reader.ReadLineAsync(ct)) != null)
                    {
                        line += "\n" + nextLine;
                    }

                    var row = SplitLine(line, delimiter);
                    result.SampleRows.Add(row);
                    sampleCount++;
                }
            }
            else
            {
                throw new NotSupportedException($"La extensión de archivo '{fileExtension}' no está soportada para importación masiva.");
            }

            return result;
        }

        /// <summary>
        /// Iterator method: nothing is read until enumeration, so the stream must stay open until
        /// the sequence is consumed, and the reader is disposed when enumeration ends. Headers
        /// absent from columnMapping are dropped; lookup uses whatever comparer the caller's
        /// dictionary has.
        /// </summary>
        public static IEnumerable<Dictionary<string, string>> ParseFileRows(
            Stream stream,
            string fileExtension,
            Dictionary<string, string> columnMapping)
        {
            var ext = fileExtension.ToLowerInvariant();

            if (ext == ".xlsx" || ext == ".xls")
            {
                using var reader = ExcelReaderFactory.CreateReader(stream);
                var fileHeaders = new List<string>();
                
                if (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        var headerVal = reader.GetValue(i)?.ToString()?.Trim() ?? $"Columna_{i + 1}";
                        fileHeaders.Add(headerVal);
                    }
                }

                while (reader.Read())
                {
                    var mappedRow = new Dictionary<string, string>();
                    bool hasData = false;

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Cells past the last header are ignored.
                        if (i >= fileHeaders.Count) break;
                        var fileHeader = fileHeaders[i];

                        if (columnMapping.TryGetValue(fileHeader, out var destinationProperty))
                        {
                            var rawValue = reader.GetValue(i)?.ToString()?.Trim() ?? string.Empty;
                            // If two headers map to the same property, the later column overwrites
                            // the earlier one.
                            mappedRow[destinationProperty] = rawValue;
                            if (!string.IsNullOrEmpty(rawValue)) hasData = true;
                        }
                    }

                    // Rows whose mapped cells are all empty, or that map no column, are never
                    // yielded and so never reach validation.
                    if (hasData)
                    {
                        yield return mappedRow;
                    }
                }
            }
            else if (ext == ".csv" || ext == ".txt")
            {
                using var reader = new StreamReader(stream, Encoding.UTF8);
                // Synchronous reads, because an iterator method cannot await.
                var firstLine = reader.ReadLine();
                if (string.IsNullOrWhiteSpace(firstLine)) yield break;

                char delimiter = DetectDelimiter(firstLine);
                var fileHeaders = SplitLine(firstLine, delimiter).Select(h => h.Trim()).ToList();

                string? line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (string.IsNullOrWhiteSpace(line)) continue;

                    string? nextLine;
                    while (line.Count(c => c == '"') % 2 != 0 && (nextLine = reader.ReadLine()) != null)
                    {
                        line += "\n" + nextLine;
                    }

                    var rowValues = SplitLine(line, delimiter);
                    var mappedRow = new Dictionary<string, string>();
                    bool hasData = false;

                    for (int i = 0; i < rowValues.Count; i++)
                    {
                        if (i >= fileHeaders.Count) break;
                        var fileHeader = fileHeaders[i];

                        if (columnMapping.TryGetValue(fileHeader, out var destinationProperty))
                        {
                            var rawValue = rowValues[i].Trim();
                            mappedRow[destinationProperty] = rawValue;
                            if (!string.IsNullOrEmpty(rawValue)) hasData = true;
                        }
                    }

                    if (hasData)
                    {
                        yield return mappedRow;
                    }
                }
            }
        }

        /// <summary>
        /// Counts ';', ',' and tab in the header, quoted text included, and picks the most
        /// frequent: "a;b;c,d" gives ';' (2 against 1). OrderByDescending is stable, so ties go to
        /// ';', then ',', then tab; no delimiter at all gives ','.
        /// </summary>
        private static char DetectDelimiter(string headerLine)
        {
            var delimiters = new Dictionary<char, int>
            {
                { ';', headerLine.Count(c => c == ';') },
                { ',', headerLine.Count(c => c == ',') },
                { '\t', headerLine.Count(c => c == '\t') }
            };

            var bestMatch = delimiters.OrderByDescending(x => x.Value).FirstOrDefault();
            return bestMatch.Value > 0 ? bestMatch.Key : ',';
        }

        /// <summary>
        /// Small state machine: a doubled quote inside a quoted field emits one quote, any other
        /// quote toggles quoting and is dropped, and delimiters count only outside quotes. Trace:
        /// "x,""y""",z splits into x,"y" and z.
        /// </summary>
        private static List<string> SplitLine(string line, char delimiter)
        {
            var result = new List<string>();
            var current = new StringBuilder();
            bool inQuotes = false;

            for (int i = 0; i < line.Length; i++)
            {
                var c = line[i];

                if (c == '"' && inQuotes && i + 1 < line.Length && line[i + 1] == '"')
                {
                    current.Append(c);
                    i++;
                }
                else if (c == '"')
                {
                    inQuotes = !inQuotes;
                }
                else if (c == delimiter && !inQuotes)
                {
                    result.Add(current.ToString());
                    current.Clear();
                }
                else
                {
                    current.Append(c);
                }
            }
            // The last field is always added, so an empty line gives one empty field and a
            // trailing delimiter gives a trailing empty field.
            result.Add(current.ToString());

            return result;
        }
    }
}
