/*
 * Unit tests pin the results of the ERP's static helpers: promotion discounts, cost, margin and
 * tax price arithmetic, price rounding, scale-label barcode parsing, sale payment records built
 * from provider responses, matching legacy tables to ERP entities, return-path cleaning and
 * date-range presets. Each test calls a helper directly with hand-built input and compares against
 * literal values. Several fields are often packed into one tuple, so a single assertion checks
 * them together. Theory rows carry decimals as double because attribute arguments cannot be
 * decimal, and the test casts them back.
 */
using Syrilix.ERP.Models.Payment;
using Syrilix.ERP.Models.Pricing;
using Syrilix.ERP.Models.Report;
using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Models.Store;
using Syrilix.ERP.Models.Sync.LegacyBridge;
using Syrilix.Shared.Entities;
using Syrilix.Shared.Pricing;
using Syrilix.Shared.Utils.Common;

namespace Syrilix.Tests;

public class ErpModelsTests
{
    // ---------- PromotionCalculationEngine ----------

    [Fact]
    public void ApplyPromotion_BuyThreePayTwo_DiscountsFreeUnitsAndNamesTheLine()
    {
        // Seven units under buy 3 pay 2 hold two full groups of three (7 / 3 = 2), each giving one
        // unit free, so 2 free units × 100 = 200 off; the seventh unit is charged in full.
        var line = new ProductModel
        {
            Quantity = 7, Price = 100m, IsPromo = true,
            PromotionType = PromotionType.BuyXPayY, PromotionBuyQuantity = 3, PromotionPayQuantity = 2
        };

        // ApplyPromotion writes its results back onto the same line object rather than returning
        // them.
        PromotionCalculationEngine.ApplyPromotion(line);

        Assert.Equal(200m, line.PromoDiscountAmount);
        Assert.Equal("Lleve 3 Pague 2 (2 unidades gratis)", line.PromoDescription);
        // The line was given no promotion name, so the expected name is the generated description.
        Assert.Equal(line.PromoDescription, line.PromotionName);
    }

    /// <summary>
    /// Percentage rows take the rate off the gross: 15% of 2 × 100 = 30, and 150% is held at the
    /// 200 gross. SecondUnitDiscount discounts every second unit: 5 units make 2 pairs, 2 × 10 ×
    /// 50% = 10, and a single unit reports what it lacks. BuyXPayY with too few units gives nothing
    /// off, and buy 2 pay 2 frees no unit and falls back to a generic description.
    /// </summary>
    [Theory]
    [InlineData(PromotionType.Percentage, 2, 100, 15, 0, 0, 30, "Promo 15%")]
    [InlineData(PromotionType.Percentage, 2, 100, 1, 0, 0, 2, "Promo 1%")]
    [InlineData(PromotionType.Percentage, 2, 100, 150, 0, 0, 200, "Promo 150%")]
    [InlineData(PromotionType.SecondUnitDiscount, 5, 10, 50, 0, 0, 10, "2da unidad al 50% (2 unidades bonificadas)")]
    [InlineData(PromotionType.SecondUnitDiscount, 1, 10, 50, 0, 0, 0, "2da unidad al 50% (falta 1 unidad)")]
    [InlineData(PromotionType.BuyXPayY, 2, 100, 0, 3, 2, 0, "Lleve 3 Pague 2 (faltan 1 unidades)")]
    [InlineData(PromotionType.BuyXPayY, 6, 100, 0, 2, 2, 0, "Promoción NxM")]
    public void Evaluate_AppliesTheRuleOfEachPromotionType(PromotionType type, double qty, double price, double pct,
        int buy, int pay, double expectedDiscount, string expectedDescription)
    {
        // The last argument is null!, which silences the nullability warning without supplying a
        // name, so the expected descriptions are the generated ones.
        var ctx = new PromotionItemEvaluationContext(Guid.NewGuid(), (decimal)qty, (decimal)price, true, type,
            (decimal)pct, buy, pay, null!);

        var r = PromotionCalculationEngine.Evaluate(ctx);

        Assert.Equal((decimal)expectedDiscount, r.DiscountAmount);
        // Whatever the rule, net must equal gross minus discount, and the exclusive flag must be
        // set exactly when some discount applied.
        Assert.Equal(r.GrossTotal - r.DiscountAmount, r.NetTotal);
        Assert.Equal(expectedDiscount > 0, r.HasExclusivePromotion);
        Assert.Equal(expectedDescription, r.PromotionDescription);
    }

    [Fact]
    public void Evaluate_NotAPromotion_ChargesTheGrossTotal()
    {
        // The promo flag is false, so the 50% rate and the name "X" must both be ignored: 3 × 10 =
        // 30 gross, nothing off, no description.
        var ctx = new PromotionItemEvaluationContext(Guid.NewGuid(), 3m, 10m, false, PromotionType.Percentage, 50m, null, null, "X");

        var r = PromotionCalculationEngine.Evaluate(ctx);

        Assert.Equal((30m, 0m, 30m, false, (string?)null),
            (r.GrossTotal, r.DiscountAmount, r.NetTotal, r.HasExclusivePromotion, r.PromotionDescription));
    }

    [Fact]
    public void ApplyPromotion_LineNoLongerOnPromotion_ClearsTheOldDiscount()
    {
        // The line starts with 5 off and a description left from an earlier evaluation, while its
        // promo flag is now false.
        var line = new ProductModel { Quantity = 2, Price = 10m, IsPromo = false, PromoDiscountAmount = 5m, PromoDescription = "Promo 25%" };

        PromotionCalculationEngine.ApplyPromotion(line);

        Assert.Equal(0m, line.PromoDiscountAmount);
        Assert.Null(line.PromoDescription);
    }

    [Fact]
    public void SummarizePromotions_GroupsByNameAndSkipsLinesWithoutDiscount()
    {
        // Only the first three lines should count: the fourth has a zero discount, and the fifth
        // is not on promotion despite carrying 3 off. The third has no PromotionName, so it is
        // grouped under its PromoDescription.
        var items = new[]
        {
            new ProductModel { IsPromo = true, PromotionName = "Verano", Quantity = 2, Price = 50m, PromoDiscountAmount = 10m },
            new ProductModel { IsPromo = true, PromotionName = "Verano", Quantity = 1, Price = 30m, PromoDiscountAmount = 5m },
            new ProductModel { IsPromo = true, PromoDescription = "Promo 10%", Quantity = 4, Price = 50m, PromoDiscountAmount = 20m },
            new ProductModel { IsPromo = true, PromotionName = "Sin efecto", Quantity = 1, Price = 10m, PromoDiscountAmount = 0m },
            new ProductModel { IsPromo = false, Quantity = 1, Price = 10m, PromoDiscountAmount = 3m },
        };

        var groups = PromotionCalculationEngine.SummarizePromotions(items);

        // The expected values match summed discount, summed quantity and summed quantity × price:
        // Verano gives 10 + 5 = 15 off, 2 + 1 = 3 units and 2 × 50 + 1 × 30 = 130. The two groups
        // are expected in this order.
        Assert.Equal(
            [new PromotionSummaryGroup("Promo 10%", 20m, 4m, 200m), new PromotionSummaryGroup("Verano", 15m, 3m, 130m)],
            groups);
    }

    // ---------- ProductPricingCalculator ----------

    [Fact]
    public void PricingCalculator_PriceFromCostAndMargin_AndMarginAndCostBackFromPrice()
    {
        // The three calls round-trip. The price is built from cost, and then margin and cost are
        // recovered from that price. The figures agree with 121 / (1 − 0.30 − 0.05) = 186.1538…,
        // kept to two decimals.
        var price = ProductPricingCalculator.CalculateSellingPrice(121m, 0.21m, 0.30m, 0.05m);

        Assert.Equal(186.15m, price);
        Assert.Equal(0.30m, ProductPricingCalculator.CalculateProfitMargin(121m, price, 0.21m, 0.05m));
        Assert.Equal(121m, ProductPricingCalculator.CalculateCostFromSellingPrice(price, 0.30m, 0.05m));
    }

    /// <summary>
    /// Each row reads cost, IVA, margin, IIBB and expected price. The first row shows that a zero
    /// cost yields a zero price whatever the rates are.
    /// </summary>
    [Theory]
    [InlineData(0, 0.21, 0.3, 0, 0)]                        // no cost, no price
    [InlineData(100, -0.5, -0.2, -0.1, 100)]                // negative rates count as zero
    [InlineData(100, 0, 0.99, 0, 199)]                      // margin eats the divisor: cost × (1 + margin)
    [InlineData(999999999, 0, 0.5, 0, 999999999.99)]        // capped at the maximum price
    public void CalculateSellingPrice_GuardsAndLimits(double cost, double iva, double margin, double iibb, double expected)
        => Assert.Equal((decimal)expected,
            ProductPricingCalculator.CalculateSellingPrice((decimal)cost, (decimal)iva, (decimal)margin, (decimal)iibb));

    /// <summary>
    /// Row 80/100 traces as (100 − 80) / 100 = 0.20, less the 0.05 IIBB = 0.15. A 121 cost against
    /// a 100 price would give a negative margin, which is expected as 0.
    /// </summary>
    [Theory]
    [InlineData(121, 100, 0.21, 0, 0)]        // sold below cost: no negative margin
    [InlineData(0, 100, 0.21, 0, 0)]
    [InlineData(80, 100, 0, 0.05, 0.15)]      // IIBB is taken off the margin
    public void CalculateProfitMargin_Rules(double cost, double price, double iva, double iibb, double expected)
        => Assert.Equal((decimal)expected,
            ProductPricingCalculator.CalculateProfitMargin((decimal)cost, (decimal)price, (decimal)iva, (decimal)iibb));

    /// <summary>
    /// A margin of 1 would make a 1 − margin divisor zero, and the expected 100 equals 200 / (1 +
    /// 1).
    /// </summary>
    [Fact]
    public void CalculateCostFromSellingPrice_MarginOfWholePrice_DividesInstead()
        => Assert.Equal(100m, ProductPricingCalculator.CalculateCostFromSellingPrice(200m, 1m, 0m));

    // ---------- PriceRoundingHelper ----------

    [Theory]
    [InlineData(4237, RoundingMode.Up, 100, 4300)]
    [InlineData(4200, RoundingMode.Up, 100, 4200)]
    [InlineData(7650, RoundingMode.Down, 100, 7600)]
    [InlineData(7650, RoundingMode.Nearest, 100, 7700)]
    [InlineData(7649, RoundingMode.Nearest, 100, 7600)]
    [InlineData(4237.5, RoundingMode.Up, 10, 4240)]
    [InlineData(4237, RoundingMode.None, 100, 4237)]
    [InlineData(4237, RoundingMode.Up, 0, 4237)]
    public void PriceRounding_Apply(double price, RoundingMode mode, double step, double expected)
        => Assert.Equal((decimal)expected, PriceRoundingHelper.Apply((decimal)price, mode, (decimal)step));

    /// <summary>
    /// NeedsRounding is expected false for a zero price, a zero step or a price already on the
    /// step, and true for 10.5 even though it is a whole multiple of 0.5. In the Apply rows above,
    /// a zero step or None mode returns the price untouched, and Nearest sends the midpoint 7650 up
    /// to 7700.
    /// </summary>
    [Theory]
    [InlineData(4237, 100, true)]
    [InlineData(4200, 100, false)]
    [InlineData(10.5, 0.5, true)]   // multiple of the step but has cents
    [InlineData(0, 100, false)]
    [InlineData(4237, 0, false)]
    public void PriceRounding_NeedsRounding(double price, double step, bool expected)
        => Assert.Equal(expected, PriceRoundingHelper.NeedsRounding((decimal)price, (decimal)step));

    // ---------- ScaleBarcodeParser ----------

    [Fact]
    public void ScaleBarcode_WeightLabel_GivesPluAndKilograms()
    {
        // The input is padded with spaces, and RawBarcode is expected trimmed. With default
        // settings, 20|12345|01500|7 is expected as PLU 12345 and 1500 grams, which is 1.5 kg.
        var r = ScaleBarcodeParser.Parse(" 2012345015007 ");

        Assert.Equal((true, "2012345015007", 12345, "12345", 1.5m, false),
            (r.IsScaleBarcode, r.RawBarcode, r.PluCode, r.PluString, r.Quantity, r.IsPriceBased));
    }

    [Theory]
    [InlineData("2100042012345", "20", 5, 42, 12.34, true)]   // price label: amount in cents
    [InlineData("2512345015007", "25", 5, 12345, 1.5, false)] // store-specific weight prefix
    [InlineData("2100042012345", "25", 5, 42, 12.34, true)]   // price prefix 21 kept with another weight prefix
    [InlineData("2012340150007", "20", 4, 1234, 1.5, false)]  // shorter PLU
    public void ScaleBarcode_Layouts(string code, string prefix, int pluLength, int plu, double qty, bool priceBased)
    {
        // The price label 21|00042|01234|5 is expected as PLU 42 and 1234 cents = 12.34, flagged
        // as price-based. The third row shows that a leading 21 is still read as a price when the
        // weight prefix passed is 25.
        var r = ScaleBarcodeParser.Parse(code, prefix, pluLength);

        Assert.Equal((true, plu, (decimal)qty, priceBased), (r.IsScaleBarcode, r.PluCode, r.Quantity, r.IsPriceBased));
    }

    /// <summary>
    /// Each row fails a different check: null or blank input, only 12 digits, a letter among the
    /// digits, or a leading 77 instead of a scale prefix.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("  ")]
    [InlineData("201234501500")]    // 12 digits
    [InlineData("20123A5015007")]
    [InlineData("7791234567890")]   // ordinary EAN-13
    public void ScaleBarcode_NotAScaleLabel(string? code)
        => Assert.False(ScaleBarcodeParser.Parse(code).IsScaleBarcode);

    // ---------- SalePaymentHelper ----------

    [Fact]
    public void SalePayment_FromMercadoPago_UsesPaymentIdAndFallsBackToCreationDate()
    {
        // DateApproved is null below, so PaymentDate is expected to fall back to DateCreated.
        var created = new DateTime(2024, 3, 15, 10, 0, 0, DateTimeKind.Utc);

        var p = SalePaymentHelper.FromMercadoPago(new SaveMercadoPagoPaymentResponse
        {
            PaymentId = 987654321L, Status = "approved", DateCreated = created, DateApproved = null
        });

        // The numeric PaymentId is expected as the same string in the token, the transaction
        // number and the external id. Type and provider are fixed values, and Status passes
        // through unchanged.
        Assert.Equal(("Tarjeta", "MercadoPago", "987654321", "987654321", "987654321", "approved", (DateTime?)created),
            (p.PaymentType, p.PaymentProvider, p.ConfirmationToken, p.TransactionNumber, p.ExternalPaymentId, p.PaymentStatus, p.PaymentDate));
    }

    [Fact]
    public void SalePayment_FromPosNet_RefusedAuthorizationIsRejected()
    {
        var at = new DateTime(2024, 3, 15, 10, 0, 0);

        // Success is false even though an authorization code is present. The code and transaction
        // id are still kept, but the status must be rejected.
        var p = SalePaymentHelper.FromPosNet(new PosNetAuthorizeResponse
        {
            Success = false, AuthorizationCode = "AUT1", TransactionId = "TX9", TransactionDate = at
        });

        Assert.Equal(("PosNet", "AUT1", "TX9", "TX9", "rejected", (DateTime?)at),
            (p.PaymentProvider, p.ConfirmationToken, p.TransactionNumber, p.ExternalPaymentId, p.PaymentStatus, p.PaymentDate));
    }

    [Fact]
    public void SalePayment_FromTransfer_KeepsTransactionAndConfirmationApart()
    {
        // The first argument is the transaction number and also fills ExternalPaymentId. The
        // second goes only to ConfirmationToken, and a transfer is recorded as approved.
        var p = SalePaymentHelper.FromTransfer("TRX-1", "CONF-2");

        Assert.Equal(("Transferencia", "CONF-2", "TRX-1", "TRX-1", "approved"),
            (p.PaymentType, p.ConfirmationToken, p.TransactionNumber, p.ExternalPaymentId, p.PaymentStatus));
    }

    // ---------- LegacyColumnAutoMatcher ----------

    private static LegacyTableMetadataDto Table(string name, params (string Column, bool Pk)[] columns) => new()
    {
        TableName = name, TableSchema = "admin",
        Columns = columns.Select(c => new LegacyColumnMetadataDto { TableName = name, ColumnName = c.Column, IsPrimaryKey = c.Pk }).ToList()
    };

    [Fact]
    public void AutoDiscoverTables_MapsKnownLegacyTablesAndTheirColumns()
    {
        // No articulos column is flagged as a key, and stock should get no rule. The ventas table
        // has only an id column and is expected to be left out of the results.
        var tables = new[]
        {
            Table("articulos", ("codigo", false), ("descripcion", false), ("precio_venta", false), ("precio_costo", false), ("iva", false), ("id_rubro", false), ("stock", false)),
            Table("rubros", ("id", true), ("nombre", false)),
            Table("ventas", ("id", true)),
        };

        var found = LegacyColumnAutoMatcher.AutoDiscoverTables(tables);

        // The discovered entities are expected as Product, then Category.
        Assert.Equal(["Product", "Category"], found.Select(f => f.ErpEntityName));
        var product = found[0];
        // Even without a flagged key, codigo is expected as LegacyPkColumn, and the mapping comes
        // back active.
        Assert.Equal(("articulos", "admin", "codigo", true), (product.LegacyTableName, product.LegacySchema, product.LegacyPkColumn, product.IsActive));
        // Each tuple holds legacy column, ERP property, transform, protection flag and parameter.
        // Only precio_costo has protection set, iva is percentage-scaled with parameter "21", and
        // id_rubro is a foreign-key lookup against Category.
        Assert.Equal(
            new (string, string, SyncTransformType, bool, string?)[]
            {
                ("codigo", "Code", SyncTransformType.PrimaryKeyCorrelation, false, null),
                ("descripcion", "Name", SyncTransformType.Direct, false, null),
                ("precio_venta", "Price", SyncTransformType.Direct, false, null),
                ("precio_costo", "CostPrice", SyncTransformType.Direct, true, null),
                ("iva", "Iva", SyncTransformType.PercentageScale, false, "21"),
                ("id_rubro", "CategoryId", SyncTransformType.ForeignKeyLookup, false, "Category"),
            },
            product.ColumnRules.Select(r => (r.LegacyColumnName, r.ErpPropertyName, r.SyncTransformType, r.ProtectNonZeroErpValues, r.TransformParameter)));
        // For rubros, the flagged key id maps to Code and nombre maps to Name.
        Assert.Equal([("id", "Code"), ("nombre", "Name")], found[1].ColumnRules.Select(r => (r.LegacyColumnName, r.ErpPropertyName)));
    }

    [Fact]
    public void AutoMatchColumns_PrimaryKeyColumnIsNotReusedForAProperty()
    {
        // The key column rubro goes to Code, so it is not also taken for Name, which falls to
        // descripcion.
        var rules = LegacyColumnAutoMatcher.AutoMatchColumns(Table("rubros", ("rubro", true), ("descripcion", false)), "Category");

        Assert.Equal([("rubro", "Code"), ("descripcion", "Name")], rules.Select(r => (r.LegacyColumnName, r.ErpPropertyName)));
    }

    [Fact]
    public void AutoMatchColumns_WithoutKeyOrKnownEntity_MapsOnlyWhatItRecognises()
    {
        // Mark is not a known entity and the table has no key, yet marca still maps to Name and no
        // Code rule appears.
        Assert.Equal([("marca", "Name")],
            LegacyColumnAutoMatcher.AutoMatchColumns(Table("marcas", ("marca", false)), "Mark").Select(r => (r.LegacyColumnName, r.ErpPropertyName)));
        // For Sale, an unflagged id still maps to Code, while nombre gets no rule.
        Assert.Equal([("id", "Code")],
            LegacyColumnAutoMatcher.AutoMatchColumns(Table("ventas", ("id", false), ("nombre", false)), "Sale").Select(r => (r.LegacyColumnName, r.ErpPropertyName)));
    }

    // ---------- StoreReturnUrlValidator ----------

    [Fact]
    public void SanitizeLocalReturnPath_KeepsLocalPathsAndReplacesForeignOnes()
    {
        // Surrounding spaces are trimmed and a leading slash is added. An absolute URL is replaced
        // by the fallback passed as the second argument.
        Assert.Equal("/orders/5?tab=items", StoreReturnUrlValidator.SanitizeLocalReturnPath(" orders/5?tab=items "));
        Assert.Equal("/home", StoreReturnUrlValidator.SanitizeLocalReturnPath("https://evil.example/", "/home"));
    }

    /// <summary>
    /// Rejected rows cover a leading //, a backslash anywhere, absolute schemes, percent-encoded
    /// slashes and control characters such as a newline. A colon is accepted once the path has
    /// begun.
    /// </summary>
    [Theory]
    [InlineData("/cart", true)]
    [InlineData("/search?q=a:b", true)]     // a colon after the path starts is fine
    [InlineData("/a#sec:2", true)]
    [InlineData(null, false)]
    [InlineData(" ", false)]
    [InlineData("//evil.example", false)]
    [InlineData("/\\evil.example", false)]
    [InlineData("\\\\evil.example", false)]
    [InlineData("/x\\y", false)]
    [InlineData("http://evil.example", false)]
    [InlineData("javascript:alert(1)", false)]
    [InlineData("%2F%2Fevil.example", false)]  // encoded //
    [InlineData("/a\nb", false)]
    public void IsSafeLocalRelativePath_Rules(string? url, bool expected)
        => Assert.Equal(expected, StoreReturnUrlValidator.IsSafeLocalRelativePath(url));

    // ---------- DateRangePresetHelper ----------

    [Theory]
    [InlineData(DateRangePreset.Today, "2024-03-15", "2024-03-15", "2024-03-15")]
    [InlineData(DateRangePreset.ThisWeek, "2024-03-15", "2024-03-11", "2024-03-15")]
    [InlineData(DateRangePreset.ThisWeek, "2024-03-17", "2024-03-11", "2024-03-17")]  // Sunday closes the week
    [InlineData(DateRangePreset.ThisMonth, "2024-03-15", "2024-03-01", "2024-03-15")]
    [InlineData(DateRangePreset.LastMonth, "2024-03-15", "2024-02-01", "2024-02-29")]
    [InlineData(DateRangePreset.LastMonth, "2024-01-10", "2023-12-01", "2023-12-31")]
    [InlineData(DateRangePreset.Last30Days, "2024-03-15", "2024-02-15", "2024-03-15")]
    [InlineData(DateRangePreset.Last2Months, "2024-03-15", "2024-01-16", "2024-03-15")]
    [InlineData(DateRangePreset.Last6Months, "2024-03-15", "2023-09-16", "2024-03-15")]
    [InlineData(DateRangePreset.ThisYear, "2024-03-15", "2024-01-01", "2024-03-15")]
    [InlineData(DateRangePreset.Custom, "2024-03-15", "2024-02-15", "2024-03-15")]
    public void DateRangePreset_Resolve(DateRangePreset preset, string reference, string from, string to)
    {
        // The reference time is moved to 13:45, so each row also checks that Resolve drops the
        // time of day from both ends of the range.
        var r = DateRangePresetHelper.Resolve(preset, DateTime.Parse(reference, System.Globalization.CultureInfo.InvariantCulture).AddHours(13.75));

        // Weeks start on Monday. Last30Days spans 15 Feb to 15 Mar, thirty days inclusive in 2024.
        // Last2Months and Last6Months start one day after the same date 2 or 6 months back.
        // LastMonth follows the month's length and the year change (29 Feb, 31 Dec), and Custom
        // resolves like Last30Days.
        Assert.Equal((DateTime.Parse(from, System.Globalization.CultureInfo.InvariantCulture), DateTime.Parse(to, System.Globalization.CultureInfo.InvariantCulture)), r);
    }
}
