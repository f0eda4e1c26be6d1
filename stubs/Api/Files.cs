// Stand-in for the Syrilix ERP API and Admin API, which this repository doesn't hold: uploads, downloads,
// backups, and the reports (JSON from the stored rows; PDF/Excel/text files made from the same rows).
using System.IO.Compression;
using System.Security;
using System.Text;
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Files
{
    public static Reply Serve(Req r, StubState st) =>
        r.Segs.Count > 1 && st.Files.TryGetValue(r.Segs[1], out var f) ? Reply.File(f.Bytes, f.ContentType, f.Name) : Reply.NotFound("el archivo");

    /// <summary>Multipart upload: keeps the bytes, lists the file under the resource, answers its id (…/upload) or its URL.</summary>
    public static Reply Upload(Req r, StubState st)
    {
        var names = r.Segs.Where(s => !J.IsId(s)).Select(J.Norm).ToList();
        var isUpload = names[^1] == "upload";
        var coll = string.Join('/', isUpload && names.Count > 1 ? names[..^1] : names);
        JsonObject? doc = null;
        foreach (var file in r.Form!.Files)
        {
            using var ms = new MemoryStream();
            file.CopyTo(ms);
            var id = Guid.NewGuid().ToString();
            st.Files[id] = new StoredFile(file.FileName, string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType, ms.ToArray());
            doc = new JsonObject
            {
                ["id"] = id, ["name"] = file.FileName, ["fileName"] = file.FileName, ["contentType"] = st.Files[id].ContentType,
                ["size"] = ms.Length, ["url"] = $"{r.BaseUrl}/files/{id}/{Uri.EscapeDataString(file.FileName)}", ["createdAt"] = DateTime.UtcNow
            };
            foreach (var (k, v) in r.Form) doc[k] = v.ToString();
            foreach (var (k, v) in r.Query) doc[k] = v;
            st.StoreOf(r.Backend).Add(coll, doc);
        }
        if (doc is null) return Reply.Fail(400, "NO_FILE", "No se recibió ningún archivo.");
        if (isUpload) return Reply.Ok(J.Str(doc["id"]));
        if (names.Any(n => n.Contains("credentials"))) return Reply.Ok(true);
        return names[^1] == "certificate" ? Reply.Ok(doc.DeepClone()) : Reply.Ok(J.Str(doc["url"]));
    }

    public static bool IsDownload(Req r) =>
        r.Method == "GET" && r.Segs.Select(J.Norm).Any(n => n is "download" || (n is "preview" && r.Segs.Count > 2));

    public static Reply Download(Req r, StubState st)
    {
        var key = r.Segs.FirstOrDefault(st.Files.ContainsKey) ?? r.Q("fileId");
        var byName = r.Q("filePath") ?? r.Q("fileName");
        var file = key is not null && st.Files.TryGetValue(key, out var f) ? f
            : st.Files.Values.LastOrDefault(x => byName is not null && (x.Name == byName || byName.EndsWith("/" + x.Name, StringComparison.Ordinal)));
        return file is null ? Reply.NotFound("el archivo") : Reply.File(file.Bytes, file.ContentType, file.Name);
    }

    public static bool IsBackup(Req r) =>
        (r.S(0) == "backup" && r.Segs.Count == 1 && r.Method == "POST")
        || (r.S(0) == "databasebackup" && (r.Segs.Count == 1 || r.S(1) is "backup" or "downloaddirect" or "schemas"));

    /// <summary>A backup is a JSON dump of the backend's documents, kept as a downloadable file; a local one (backup, Destination Local) is also written into its DirectoryPath.</summary>
    public static Reply Backup(Req r, StubState st)
    {
        var store = st.StoreOf(r.Backend);
        var coll = r.S(0);
        if (r.Method == "GET" && r.Segs.Count == 1)
            return Reply.Ok(new JsonArray(store.Coll(coll).Select(e => (JsonNode?)J.Str(e.Doc["fileName"])).ToArray()));
        if (r.S(1) == "schemas")
            return Reply.Ok(new JsonArray(st.Auth.Tenants.Where(t => t.Schema is not null).Select(t => (JsonNode?)t.Schema).ToArray()));

        var dump = new JsonObject();
        foreach (var (name, entries) in store.All.Where(c => c.Value.Count > 0 && c.Key != coll))
            dump[name] = new JsonArray(entries.Select(e => (JsonNode)e.Doc.DeepClone()).ToArray());
        var bytes = Encoding.UTF8.GetBytes(dump.ToJsonString());
        var fileName = $"backup_{DateTime.Now:yyyyMMdd_HHmmss}.json";
        var id = Guid.NewGuid().ToString();
        st.Files[id] = new StoredFile(fileName, "application/json", bytes);
        var local = r.S(0) == "backup" && J.Str(J.Get(r.BodyObj, "destination")) is "0" or "Local";
        if (local && J.Str(J.Get(r.BodyObj, "directoryPath")) is { Length: > 0 } directory)
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(directory).FullName, fileName), bytes);
        store.Add(coll, new JsonObject
        {
            ["id"] = id, ["name"] = fileName, ["fileName"] = fileName, ["filePath"] = fileName, ["contentType"] = "application/json",
            ["size"] = bytes.Length, ["createdAt"] = DateTime.UtcNow, ["local"] = local
        });
        if (r.S(1) == "downloaddirect") return Reply.File(bytes, "application/json", fileName); // the client reads the file itself
        return Reply.Ok(new JsonObject
        {
            ["success"] = true, ["message"] = "Copia de seguridad creada.", ["fileId"] = id, ["fileName"] = fileName,
            ["filePath"] = fileName, ["sizeBytes"] = bytes.Length, ["createdAt"] = DateTime.UtcNow
        });
    }
}

public static class Reports
{
    // Which stored resource a report reads, from the words in its path (first match wins).
    private static readonly (string Word, string Coll)[] Sources =
    [
        ("purchase", "purchase"), ("provider", "purchase"), ("cashregister", "cashregister"), ("cash", "cash"),
        ("sale", "sales"), ("trend", "sales"), ("profit", "sales"), ("financial", "sales"), ("topproduct", "sales"),
        ("sifere", "sales"), ("libroiva", "sales"), ("dashboard", "sales"), ("customer", "clients"), ("client", "clients"),
        ("product", "products"), ("stock", "products"), ("inventory", "products"), ("price", "products")
    ];

    // Reports worked out from several stored resources rather than listing one: their title and the rows they list.
    private static readonly Dictionary<string, (string Title, Func<JsonObject, Store, IEnumerable<JsonObject>> Rows)> Computed = new()
    {
        ["pricehistory"] = ("Historial de precios", Prices.Rows), ["aging"] = ("Antigüedad de saldos", Analytics.AgingFileRows)
    };

    private static readonly HashSet<string> Prefixes = ["reports", "trendsanalysis", "query", "fiscalexport"];

    public static bool IsFile(Req r)
    {
        var names = r.Segs.Select(J.Norm).ToList();
        if (names[0] == "fiscalexport") return names[^1] != "summary";
        if (names.Any(n => n is "pdf" or "excel") || names[^1].EndsWith("pdf", StringComparison.Ordinal)) return true;
        return names[0] == "reports" && names.Count > 1
               && (names[1] is "invoice" or "budget" or "purchase" or "creditnote" || r.Path is "reports/products/list" or "reports/genericlist" or "reports/sales/report");
    }

    public static bool IsJson(Req r)
    {
        var names = r.Segs.Select(J.Norm).ToList();
        return names[0] is "reports" or "trendsanalysis" or "profitability" or "query" or "dashboard" or "fiscalexport"
               || names.Contains("enterprise") || (names[0] == "stocknotification" && names[^1] == "analyze")
               || (names[0] == "sales" && names[^1] == "topproducts");
    }

    /// <summary>The stored rows a report covers, with totals; print data (Generate…Printer) is the bare document, a credit note's as a ticket.</summary>
    public static Reply Json(Req r, Store store)
    {
        var names = r.Segs.Select(J.Norm).ToList();
        var id = r.Segs.FirstOrDefault(J.IsId);
        if (names.Count > 1 && names[1].StartsWith("generate", StringComparison.Ordinal))
        {
            // Print data: the document with the company (and the purchase's provider), the shape ReportService reads.
            if (id is null || store.FindAnywhere(id) is not { } printed) return new Reply(404, null);
            var company = Company(store, J.Str(J.Get(printed.Doc, "companyId")));
            return new Reply(200, names[1].Contains("purchase") ? new JsonObject
            {
                ["purchase"] = Resources.WithoutNulls(printed), ["company"] = company, ["logo"] = null, // as a get answers it (GetPurchaseResponse.IvaId is an int)
                ["provider"] = store.Find("providers", J.Str(J.Get(printed.Doc, "providerId")))?.Doc.DeepClone()
            } : new JsonObject
            {
                ["ticket"] = names[1].Contains("creditnote") ? CreditNotes.Ticket(store, printed.Doc) : printed.Doc.DeepClone(), ["company"] = company, ["logo"] = ""
            });
        }

        var coll = Source(names);
        var rows = Resources.Filter(store.Coll(coll), Criteria(r), null).ToList();
        if (id is not null) rows = rows.Where(e => e.Doc.Any(p => J.Eq(p.Value, id))).ToList();
        if (id is not null && r.Method == "GET")
            return Reply.Ok(new JsonArray(rows.Select(e => (JsonNode)e.Doc.DeepClone()).ToArray()));
        return Reply.Ok(new JsonObject
        {
            ["source"] = coll,
            ["items"] = new JsonArray(rows.Select(e => (JsonNode)e.Doc.DeepClone()).ToArray()),
            ["totalCount"] = rows.Count,
            ["totalAmount"] = rows.Sum(e => J.Dec(J.Get(e.Doc, "total", "totalAmount", "amount")) ?? 0),
            ["generatedAt"] = DateTime.UtcNow,
            ["counts"] = new JsonObject(store.All.Where(c => c.Value.Count > 0).Select(c => KeyValuePair.Create(c.Key, (JsonNode?)c.Value.Count)))
        });
    }

    /// <summary>The company as CompanyService reads it back: its company/info (the Admin API's, the document's or the last saved) with
    /// the ERP settings saved for it (company/erp-config's erpSetting) over it.</summary>
    private static JsonObject Company(Store erp, string? companyId)
    {
        var admin = erp.Peer ?? erp;
        if ((admin.Find("company", companyId) ?? admin.Coll("company").LastOrDefault()) is not { } saved) return new JsonObject();
        var company = Resources.Shaped(admin, saved); // with its city's, province's and IVA condition's names
        var config = erp.Coll("company/erpconfig").LastOrDefault(e => J.Eq(J.Get(e.Doc, "companyId"), saved.Key));
        foreach (var (key, value) in J.Get(config?.Doc, "erpSetting") as JsonObject ?? []) if (value is not null) J.Set(company, key, value.DeepClone());
        return company;
    }

    /// <summary>PDF (default), Excel (…/excel) or text (fiscal exports) made from the stored rows or the one document asked for.</summary>
    public static Reply File(Req r, Store store)
    {
        var names = r.Segs.Select(J.Norm).ToList();
        string title;
        List<string> headers;
        List<List<string>> rows;
        var id = r.Segs.FirstOrDefault(s => Guid.TryParse(s, out _));
        if (r.Path == "reports/genericlist")
        {
            var b = r.BodyObj;
            title = J.Str(J.Get(b, "title")) ?? "Listado";
            headers = (J.Get(b, "headers") as JsonArray ?? new JsonArray()).Select(h => J.Str(h) ?? "").ToList();
            rows = (J.Get(b, "rows") as JsonArray ?? new JsonArray()).OfType<JsonArray>().Select(row => row.Select(c => J.Str(c) ?? "").ToList()).ToList();
        }
        else if (id is not null)
        {
            if (store.FindAnywhere(id) is not { } entry) return Reply.NotFound("el comprobante");
            title = $"{string.Join(" ", names.Where(n => n is not ("reports" or "pdf")).Take(2))} {J.NameOf(entry)}".Trim();
            headers = ["Campo", "Valor"];
            rows = DocumentRows(entry.Doc);
        }
        else
        {
            var coll = Source(names);
            var computed = Computed.GetValueOrDefault(names.ElementAtOrDefault(1) ?? "");
            var docs = computed.Rows?.Invoke(Criteria(r), store).ToList() ?? Resources.Filter(store.Coll(coll), Criteria(r), null).Select(e => e.Doc).ToList();
            title = computed.Title ?? $"Reporte de {coll}";
            headers = docs.SelectMany(d => d.Where(p => p.Value is JsonValue).Select(p => p.Key)).Distinct().Take(12).ToList();
            rows = docs.Select(d => headers.Select(h => J.Str(d[h]) ?? "").ToList()).ToList();
        }

        var slug = new string(title.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
        if (names.Contains("excel"))
            return Reply.File(Xlsx(headers, rows), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", slug + ".xlsx");
        if (names[0] == "fiscalexport")
            return Reply.File(Encoding.Latin1.GetBytes(string.Join("\r\n", rows.Select(row => string.Join(';', row)))), "text/plain", slug + ".txt");
        var lines = new List<string> { title, $"Generado: {DateTime.Now:dd/MM/yyyy HH:mm}", "", string.Join(" | ", headers) };
        lines.AddRange(rows.Select(row => string.Join(" | ", row)));
        return Reply.File(Pdf(lines), "application/pdf", slug + ".pdf");
    }

    private static string Source(List<string> names)
    {
        foreach (var name in names.Skip(Prefixes.Contains(names[0]) ? 1 : 0))
            foreach (var (word, coll) in Sources)
                if (name.Contains(word, StringComparison.Ordinal)) return coll;
        return names[0];
    }

    private static JsonObject Criteria(Req r)
    {
        var crit = r.Body is JsonObject o ? (JsonObject)o.DeepClone() : new JsonObject();
        foreach (var (k, v) in r.Query) crit[k] = v;
        return crit;
    }

    private static List<List<string>> DocumentRows(JsonObject doc)
    {
        var rows = new List<List<string>>();
        foreach (var (k, v) in doc)
        {
            if (v is JsonValue) rows.Add([k, J.Str(v) ?? ""]);
            else if (v is JsonArray items)
            {
                rows.Add([k, $"{items.Count} ítem(s)"]);
                rows.AddRange(items.OfType<JsonObject>().Select(item =>
                    new List<string> { "", string.Join("; ", item.Where(p => p.Value is JsonValue).Select(p => $"{p.Key}: {J.Str(p.Value)}")) }));
            }
        }
        return rows;
    }

    /// <summary>A minimal valid PDF 1.4 (Helvetica, WinAnsi), 60 lines a page.</summary>
    public static byte[] Pdf(IReadOnlyList<string> lines)
    {
        var pages = lines.Chunk(60).ToList();
        if (pages.Count == 0) pages.Add([""]);
        var objects = new List<string>
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
        };
        var kids = new List<string>();
        foreach (var page in pages)
        {
            var text = new StringBuilder("BT /F1 9 Tf 36 806 Td 12 TL\n");
            foreach (var line in page)
                text.Append('(').Append((line.Length > 130 ? line[..130] : line).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            text.Append("ET");
            objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count + 2} 0 R >>");
            kids.Add($"{objects.Count} 0 R");
            objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
        }
        objects[1] = $"<< /Type /Pages /Kids [{string.Join(' ', kids)}] /Count {pages.Count} >>";

        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Count; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString()); // one byte a character, so the offsets above hold
    }

    /// <summary>A minimal .xlsx workbook: one sheet, inline strings, the header row first.</summary>
    public static byte[] Xlsx(List<string> headers, List<List<string>> rows)
    {
        using var ms = new MemoryStream();
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, leaveOpen: true))
        {
            void Add(string path, string xml)
            {
                using var w = new StreamWriter(zip.CreateEntry(path).Open(), new UTF8Encoding(false));
                w.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
            }
            const string pkg = "http://schemas.openxmlformats.org/package/2006/";
            const string doc = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            Add("[Content_Types].xml", $"<Types xmlns=\"{pkg}content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                + "<Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
                + "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
            Add("_rels/.rels", $"<Relationships xmlns=\"{pkg}relationships\"><Relationship Id=\"rId1\" Type=\"{doc}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
            Add("xl/workbook.xml", $"<workbook xmlns=\"{main}\" xmlns:r=\"{doc}\"><sheets><sheet name=\"Datos\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
            Add("xl/_rels/workbook.xml.rels", $"<Relationships xmlns=\"{pkg}relationships\"><Relationship Id=\"rId1\" Type=\"{doc}/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
            var data = new StringBuilder();
            foreach (var row in rows.Prepend(headers))
                data.Append("<row>").AppendJoin("", row.Select(c => $"<c t=\"inlineStr\"><is><t>{SecurityElement.Escape(c)}</t></is></c>")).Append("</row>");
            Add("xl/worksheets/sheet1.xml", $"<worksheet xmlns=\"{main}\"><sheetData>{data}</sheetData></worksheet>");
        }
        return ms.ToArray();
    }
}
