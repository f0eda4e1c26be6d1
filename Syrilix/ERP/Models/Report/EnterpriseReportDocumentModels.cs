/*
 * Describes a report once for both PDF and Excel output: a header with company, period and
 * filters, a row of KPIs, and sections made of columns and rows. Each cell keeps its formatted
 * text beside a typed number or date, so a sheet can hold real values while a page prints the
 * text. The static factories on EnterpriseReportCell build those pairs. All models are sealed and
 * set once through init.
 */
namespace Syrilix.ERP.Models.Report;

public sealed class EnterpriseReportDocumentModel
{
    public string Title { get; init; } = string.Empty;
    public string? Subtitle { get; init; }

    /// <summary>
    /// Default header name used when no company is set.
    /// </summary>
    public string CompanyName { get; init; } = "Todas las Empresas (Consolidado)";
    public string? CompanyCuit { get; init; }
    public string? CompanyAddress { get; init; }
    public byte[]? CompanyLogo { get; init; }

    /// <summary>
    /// Captured in UTC when the model is created, unless the initializer sets it.
    /// </summary>
    public DateTime GeneratedAt { get; init; } = DateTime.UtcNow;
    public string? GeneratedBy { get; init; }

    public string PeriodText { get; init; } = string.Empty;
    public List<string> AppliedFilters { get; init; } = [];

    public bool Landscape { get; init; } = true;

    public List<EnterpriseReportKpi> Kpis { get; init; } = [];
    public List<EnterpriseReportSection> Sections { get; init; } = [];
}

public sealed class EnterpriseReportKpi
{
    public string Label { get; init; } = string.Empty;
    public string Value { get; init; } = string.Empty;
    public string? SubValue { get; init; }
    public EnterpriseKpiTone Tone { get; init; } = EnterpriseKpiTone.Neutral;
}

public sealed class EnterpriseReportSection
{
    public string Title { get; init; } = string.Empty;
    public string? Subtitle { get; init; }
    /// <summary>
    /// SheetName defaults to Detalle, and TotalRow is kept apart from Rows and may be null.
    /// </summary>
    public string SheetName { get; init; } = "Detalle";

    public List<EnterpriseReportColumn> Columns { get; init; } = [];
    public List<EnterpriseReportRow> Rows { get; init; } = [];
    public EnterpriseReportRow? TotalRow { get; init; }

    /// <summary>
    /// Para evitar PDFs gigantes, por default exportamos máximo 5000 filas visibles.
    /// En Excel siempre exportas todas las filas.
    /// </summary>
    public int PdfMaxRows { get; init; } = 5000;
}

public sealed class EnterpriseReportColumn
{
    public string Header { get; init; } = string.Empty;
    /// <summary>
    /// RelativeWidth is a proportional width that defaults to 1, so columns share space equally.
    /// ExcelWidth is a separate width that defaults to 18.
    /// </summary>
    public float RelativeWidth { get; init; } = 1f;
    public double ExcelWidth { get; init; } = 18;
    public EnterpriseReportColumnAlignment Alignment { get; init; } = EnterpriseReportColumnAlignment.Left;
    public EnterpriseReportColumnFormat Format { get; init; } = EnterpriseReportColumnFormat.Text;
}

public sealed class EnterpriseReportRow
{
    public List<EnterpriseReportCell> Cells { get; init; } = [];
    public bool IsHighlight { get; init; }
}

public sealed class EnterpriseReportCell
{
    public string DisplayText { get; init; } = string.Empty;

    /// <summary>
    /// Valor representativo para Excel. En porcentaje se guarda como fracción:
    /// 12.34% => 0.1234
    /// </summary>
    public decimal? NumericValue { get; init; }

    public DateTime? DateValue { get; init; }
    public bool IsBold { get; init; }
    public EnterpriseKpiTone Tone { get; init; } = EnterpriseKpiTone.Neutral;

    /// <summary>
    /// A null value becomes an empty string and no typed value is set, so the cell carries text
    /// only.
    /// </summary>
    public static EnterpriseReportCell Text(string? value, bool bold = false, EnterpriseKpiTone tone = EnterpriseKpiTone.Neutral) =>
        new()
        {
            DisplayText = value ?? string.Empty,
            IsBold = bold,
            Tone = tone
        };

    /// <summary>
    /// A negative amount puts the minus before the symbol, so -1234.5 prints as "- $ 1,234.50"
    /// under comma grouping, while NumericValue keeps -1234.5.
    /// </summary>
    public static EnterpriseReportCell Currency(decimal value, bool bold = false, EnterpriseKpiTone tone = EnterpriseKpiTone.Neutral) =>
        new()
        {
            DisplayText = value < 0m
                ? $"- $ {Math.Abs(value):N2}"
                : $"$ {value:N2}",
            NumericValue = value,
            IsBold = bold,
            Tone = tone
        };

    /// <summary>
    /// The format string is built from decimals, so 3 gives N3 and 2.5 prints as 2.500. Separators
    /// follow the current culture.
    /// </summary>
    public static EnterpriseReportCell DecimalNumber(decimal value, int decimals = 2, bool bold = false, EnterpriseKpiTone tone = EnterpriseKpiTone.Neutral) =>
        new()
        {
            DisplayText = value.ToString("N" + decimals),
            NumericValue = value,
            IsBold = bold,
            Tone = tone
        };

    /// <summary>
    /// The int widens to decimal for NumericValue, and N0 adds group separators without decimals,
    /// so 12000 prints as 12,000 under comma grouping.
    /// </summary>
    public static EnterpriseReportCell WholeNumber(int value, bool bold = false, EnterpriseKpiTone tone = EnterpriseKpiTone.Neutral) =>
        new()
        {
            DisplayText = value.ToString("N0"),
            NumericValue = value,
            IsBold = bold,
            Tone = tone
        };

    /// <summary>
    /// Takes a value already in percent units: the text appends % to the N format, and NumericValue
    /// divides by 100.
    /// </summary>
    public static EnterpriseReportCell Percent(decimal percentValue, int decimals = 2, bool bold = false, EnterpriseKpiTone tone = EnterpriseKpiTone.Neutral) =>
        new()
        {
            DisplayText = percentValue.ToString("N" + decimals) + "%",
            NumericValue = percentValue / 100m,
            IsBold = bold,
            Tone = tone
        };

    /// <summary>
    /// A null value prints a dash and leaves DateValue null. The slash in the format is replaced by
    /// the current culture's date separator and HH is 24-hour. Date cells take no tone parameter,
    /// so they stay Neutral.
    /// </summary>
    public static EnterpriseReportCell Date(DateTime? value, bool includeTime = false, bool bold = false) =>
        new()
        {
            DisplayText = value.HasValue
                ? includeTime
                    ? value.Value.ToString("dd/MM/yyyy HH:mm")
                    : value.Value.ToString("dd/MM/yyyy")
                : "-",
            DateValue = value,
            IsBold = bold
        };
}
