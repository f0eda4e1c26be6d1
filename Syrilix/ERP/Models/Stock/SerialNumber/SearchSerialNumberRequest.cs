/*
 * Paged serial number search filters, plus the summary row returned for each match; each nullable
 * filter stays unset when null.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Stock.SerialNumber;

public class SearchSerialNumberRequest : PagedRequest
{
    public string? Number { get; init; }
    public Guid? ProductId { get; init; }
    public string? ProductSearchTerm { get; init; }
    /// <summary>
    /// Defaults to false when not given.
    /// </summary>
    public bool IncludeBarcode { get; init; }
    public string? StatusCode { get; init; }
    public Guid? WarehouseId { get; init; }
}

/// <summary>
/// Summary row where the batch number and warehouse name are nullable, unlike the other strings,
/// which default to empty.
/// </summary>
public class SerialNumberSummaryDto
{
    public Guid SerialNumberId { get; init; }
    public string Number { get; init; } = string.Empty;
    public int ProductCode { get; init; }
    public string ProductName { get; init; } = string.Empty;
    public string StatusCode { get; init; } = string.Empty;
    public string? BatchNumber { get; init; }
    public string? WarehouseName { get; init; }
}
