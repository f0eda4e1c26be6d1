/*
 * Turns raw scheduled-report fields into Spanish display text: report type codes, export formats,
 * schedule summaries, recipient lists and business-local timestamps. Every helper is static and
 * stateless. Each helper that matches text first trims and lowercases it, and falls back to a
 * default label instead of throwing. AllReportTypes supplies the selectable report options, whose
 * codes and labels mirror the cases in GetReportTypeLabel.
 */
namespace Syrilix.ERP.Desk.Components.Pages.Reports;

using Syrilix.Admin.Models.Reports;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// One selectable report type; Code uses the same lowercase keys that GetReportTypeLabel matches.
/// </summary>
internal sealed record ScheduledReportTypeOption(string Code, string Label, string Description);

internal static class ScheduledReportCatalog
{
    /// <summary>
    /// A fixed offset with no daylight-saving rule, so 12:00 UTC always displays as 09:00.
    /// </summary>
    private const int BusinessTzOffsetMinutes = -180; // UTC-3

    public static string GetReportTypeLabel(string? reportType)
    {
        // " Sales " still matches "sales". An unknown code is returned exactly as passed,
        // untrimmed, and null yields "Desconocido".
        return reportType?.Trim().ToLowerInvariant() switch
        {
            "sales" => "Ventas y Facturación",
            "customers" => "Clientes y Cuentas Corrientes",
            "stock_products" => "Productos y Valorización de Stock",
            "price_history" => "Historial de Precios",
            "profit" => "Reporte Ejecutivo de Ganancias",
            "trends" => "Tablero de Tendencias de Ventas",
            "purchase_trends" => "Análisis de Tendencias de Compras",
            "purchase_vs_sale" => "Comparativa Compra vs. Venta",
            "price_audit" => "Auditoría de Precios y Descuentos",
            "financial_projection" => "Proyección Financiera y P&L",
            "inventory_projection" => "Proyección de Inventario y ABC",
            "aging" => "Antigüedad de Saldos (Aging CxC/CxP)",
            "products" => "Productos Top (Histórico)",
            _ => reportType ?? "Desconocido"
        };
    }

    public static string GetExportFormatLabel(string? exportFormat)
    {
        // Null, blank or unrecognized values all fall to the default arm, so PDF is the effective
        // default format.
        return exportFormat?.Trim().ToLowerInvariant() switch
        {
            "excel" or "xlsx" => "Excel",
            "both" or "ambos" => "PDF + Excel",
            _ => "PDF"
        };
    }

    public static string GetFrequencySummary(ScheduledReportDto item)
    {
        // A blank time shows as 08:00, and a monthly schedule without DayOfMonth shows day 1; for
        // example weekly with DayOfWeek 3 and Time "10:30" gives "Semanal (Mié) · 10:30".
        var time = string.IsNullOrWhiteSpace(item.Time) ? "08:00" : item.Time;
        return item.ScheduleType?.Trim().ToLowerInvariant() switch
        {
            "daily" => $"Diario · {time}",
            "weekly" => $"Semanal ({GetDayOfWeekShortLabel(item.DayOfWeek)}) · {time}",
            "monthly" => $"Mensual (Día {item.DayOfMonth ?? 1}) · {time}",
            _ => $"{item.ScheduleType ?? "-"} · {time}"
        };
    }

    public static string FormatRecipients(string? raw)
    {
        if (string.IsNullOrWhiteSpace(raw)) return "-";
        // Semicolons and commas both separate recipients, so "a; ,b" becomes "a, b".
        var parts = raw.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(r => r.Trim())
                       .Where(r => !string.IsNullOrWhiteSpace(r));
        var display = string.Join(", ", parts);
        // Input made only of separators and spaces joins to an empty string, which also shows as
        // "-".
        return string.IsNullOrWhiteSpace(display) ? "-" : display;
    }

    public static string FormatBusinessDateTime(DateTime? utcDateTime)
    {
        if (!utcDateTime.HasValue) return "-";
        // The offset is added regardless of DateTime.Kind, and can cross midnight: 02:30 UTC on
        // the 5th displays as 23:30 on the 4th.
        var local = utcDateTime.Value.AddMinutes(BusinessTzOffsetMinutes);
        return local.ToString("dd/MM/yyyy HH:mm");
    }

    /// <summary>
    /// Numbering follows System.DayOfWeek, with 0 as Sunday; null or any value outside 0–6 shows as
    /// "Lun".
    /// </summary>
    private static string GetDayOfWeekShortLabel(int? dayOfWeek) => dayOfWeek switch
    {
        0 => "Dom",
        1 => "Lun",
        2 => "Mar",
        3 => "Mié",
        4 => "Jue",
        5 => "Vie",
        6 => "Sáb",
        _ => "Lun"
    };

    /// <summary>
    /// Twelve options in display order. "products" has a label in GetReportTypeLabel but no entry
    /// here, so it cannot be chosen from this list.
    /// </summary>
    public static IReadOnlyList<ScheduledReportTypeOption> AllReportTypes { get; } =
    [
        new("sales", "Ventas y Facturación", "Comprobantes emitidos, tickets y notas de crédito."),
        new("customers", "Clientes y Cuentas Corrientes", "Facturación por cliente, saldos y estado crediticio."),
        new("stock_products", "Productos y Valorización de Stock", "Existencias, costo/venta valorizado y márgenes."),
        new("price_history", "Historial de Precios", "Evolución cronológica y variaciones de lista."),
        new("profit", "Reporte Ejecutivo de Ganancias", "Ingresos netos, CMV, margen bruto y markup."),
        new("trends", "Tablero de Tendencias de Ventas", "Evolución temporal, horarios pico y rankings."),
        new("purchase_trends", "Análisis de Tendencias de Compras", "Gastos de compra, deuda y ranking de proveedores."),
        new("purchase_vs_sale", "Comparativa Compra vs. Venta", "Unidades compradas vs. vendidas y balance neto."),
        new("price_audit", "Auditoría de Precios y Descuentos", "Desvíos entre precio cobrado y precio de lista."),
        new("financial_projection", "Proyección Financiera y P&L", "Estado de resultados operativo y flujo 30/60/90 días."),
        new("inventory_projection", "Proyección de Inventario y ABC", "Cobertura en días, riesgo de quiebre y reposición."),
        new("aging", "Antigüedad de Saldos (Aging CxC/CxP)", "Tramos de vencimiento 0-30, 31-60, 61-90 y +90 días.")
    ];
}
