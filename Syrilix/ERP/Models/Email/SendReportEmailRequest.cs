/*
 * Request to email a generated report to recipients. It has optional subject, message and context
 * texts and up to two attachments as raw bytes, one PDF and one Excel, each with its own file
 * name.
 */
namespace Syrilix.ERP.Models.Email;

public class SendReportEmailRequest
{
    public List<string> Recipients { get; set; } = [];

    public string ReportName { get; set; } = "";

    public string? Subject { get; set; }

    public string? Message { get; set; }

    public string? PeriodInfo { get; set; }

    public string? AdditionalInfo { get; set; }

    public byte[]? PdfAttachment { get; set; }

    public string? PdfFileName { get; set; }

    public byte[]? ExcelAttachment { get; set; }

    public string? ExcelFileName { get; set; }
}
