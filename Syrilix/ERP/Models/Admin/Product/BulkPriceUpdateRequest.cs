/*
 * Carries the settings for a bulk price change: which products to touch (by category, mark or
 * explicit IDs), an update mode with its value, rounding settings, and optional per-row overrides
 * edited in the grid.
 */
using System;
using System.Collections.Generic;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Entities;
namespace Syrilix.ERP.Models.Admin.Product;
public class BulkPriceUpdateRequest
{
    public Guid? CategoryId { get; set; }
    public Guid? MarkId { get; set; }

    public List<Guid> ProductIds { get; set; } = new();
    public bool OnlyZeroMargin { get; set; }
    public bool SkipIfSameMargin { get; set; }

    // --- PARÁMETROS PARA PREVISUALIZACIÓN ---
    public PriceUpdateMode UpdateMode { get; set; }
    public decimal Value { get; set; }
    public Syrilix.ERP.Models.Shared.RoundingMode RoundingMode { get; set; }
    /// <summary>
    /// Defaults to 100, so rounding uses steps of 100 unless the caller sets another step.
    /// </summary>
    public decimal RoundingStep { get; set; } = 100m;

    // (Opcional) Artículos modificados manualmente desde el grid en la UI
    public List<BulkProductMarginPriceOverrideItem>? ExplicitItems { get; set; }
}
