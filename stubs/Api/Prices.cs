// Stand-in for the Syrilix ERP API, which this repository doesn't hold: product prices. The bulk price update changes the
// selected products' cost, price and margin by its mode and value; each price change (a product saved with another price, or
// a bulk update) is a row of the price history (Derived.RecordPrice), which the price history report lists; a product's IVA
// rate follows its IVA code.
using System.Text.Json.Nodes;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Pricing;

namespace Syrilix.Stub;

public static class Prices
{
    /// <summary>The rate (%) of each AFIP IVA code.</summary>
    public static readonly Dictionary<int, decimal> IvaRates = new() { [3] = 0m, [4] = 10.5m, [5] = 21m, [6] = 27m, [8] = 5m, [9] = 2.5m };

    /// <summary>
    /// products/bulk-price-update: for each product, the cost raised by a percentage or an amount with the price worked out again at
    /// its margin, the price raised directly, or the price set at a new margin; then rounded to the step asked. A margin is the gross
    /// margin on the sale price, as the project's ProductPricingCalculator reckons it.
    /// </summary>
    public static Reply BulkUpdate(Req r, Store s)
    {
        var b = r.BodyObj;
        var mode = Enum.TryParse<PriceUpdateMode>(J.Str(J.Get(b, "updateMode")), true, out var m) ? m : PriceUpdateMode.CostPercentage;
        var rounding = Enum.TryParse<RoundingMode>(J.Str(J.Get(b, "roundingMode")), true, out var rm) ? rm : RoundingMode.None;
        var value = J.Dec(J.Get(b, "value")) ?? 0;
        var products = (J.Get(b, "productIds") as JsonArray ?? []).Select(id => s.Find("products", J.Str(id))).OfType<Entry>().ToList();
        if (products.Count == 0) return Reply.NotFound("ninguno de los productos seleccionados");
        foreach (var product in products)
        {
            var cost = J.Dec(J.Get(product.Doc, "costPrice")) ?? 0;
            var price = J.Dec(J.Get(product.Doc, "price")) ?? 0;
            var iva = (J.Dec(J.Get(product.Doc, "iva")) ?? 0) / 100;
            var margin = J.Dec(J.Get(product.Doc, "margenGanancia")) ?? ProductPricingCalculator.CalculateProfitMargin(cost, price, iva, 0) * 100;
            var newCost = mode switch
            {
                PriceUpdateMode.CostPercentage => cost * (1 + value / 100),
                PriceUpdateMode.CostFixedAmount => cost + value,
                _ => cost
            };
            var newPrice = mode switch
            {
                PriceUpdateMode.SalePercentage => price * (1 + value / 100),
                PriceUpdateMode.SaleFixedAmount => price + value,
                _ when newCost > 0 => ProductPricingCalculator.CalculateSellingPrice(newCost, iva, (mode == PriceUpdateMode.DesiredMargin ? value : margin) / 100, 0),
                _ => price
            };
            newPrice = Math.Round(PriceRoundingHelper.Apply(newPrice, rounding, J.Dec(J.Get(b, "roundingStep")) ?? 100), 2);
            s.Update(product, new JsonObject
            {
                ["costPrice"] = Math.Round(newCost, 2), ["price"] = newPrice,
                ["margenGanancia"] = newCost > 0 ? ProductPricingCalculator.CalculateProfitMargin(newCost, newPrice, iva, 0) * 100 : margin
            });
            Derived.RecordPrice(s, product, price, r.User?.User.C.UserName);
        }
        return Reply.Ok(true);
    }

    /// <summary>
    /// reports/price-history: a page of the price changes in the range, with the counts of rises and falls, the average variations
    /// and the biggest rise; reports/price-history/product/{id}: that product's changes.
    /// </summary>
    public static Reply Report(Req r, Store s)
    {
        if (r.S(2) == "product") return Reply.Ok(new JsonArray(Rows(new JsonObject { ["productId"] = r.Segs[3] }, s).ToArray<JsonNode>()));
        var b = r.BodyObj;
        var rows = Rows(b, s).ToList();
        var variations = rows.Where(x => J.Dec(x["oldPrice"]) > 0).Select(x => (Row: x, Percent: J.Dec(x["variationPercent"]) ?? 0)).ToList();
        var rises = variations.Where(x => x.Percent > 0).ToList();
        var size = (int)(J.Dec(J.Get(b, "pageSize")) ?? 25) is > 0 and var z ? z : 25;
        var page = J.Str(J.Get(b, "exportAll")) == "true" ? rows : rows.Skip((int)(J.Dec(J.Get(b, "pageIndex")) ?? 0) * size).Take(size);
        return Reply.Ok(new JsonObject
        {
            ["totalChanges"] = rows.Count, ["totalCount"] = rows.Count, ["increasesCount"] = rises.Count,
            ["decreasesCount"] = variations.Count(x => x.Percent < 0),
            ["averageIncreasePercent"] = rises.Count > 0 ? Math.Round(rises.Average(x => x.Percent), 2) : 0,
            ["netAverageVariationPercent"] = variations.Count > 0 ? Math.Round(variations.Average(x => x.Percent), 2) : 0,
            ["maxIncreasePercent"] = rises.Select(x => x.Percent).DefaultIfEmpty(0).Max(),
            ["maxIncreaseProduct"] = J.Str(rises.OrderByDescending(x => x.Percent).FirstOrDefault().Row?["productName"]) ?? "",
            ["items"] = new JsonArray(page.ToArray<JsonNode>())
        });
    }

    /// <summary>The price changes (newest first) in the range (StartDate, EndDate), of the product, category and brand asked, holding the search term.</summary>
    public static IEnumerable<JsonObject> Rows(JsonObject crit, Store s)
    {
        var from = Sales.Date(J.Get(crit, "startDate"));
        var to = Sales.Date(J.Get(crit, "endDate"));
        var term = J.Str(J.Get(crit, "searchTerm"));
        string? NameOf(JsonNode? id) => J.IsEmptyId(id) ? null : s.FindAnywhere(J.Str(id)!) is { } hit ? J.NameOf(hit) : null;
        foreach (var e in s.Coll("productprice").OrderByDescending(e => e.Seq))
        {
            var product = s.Find("products", J.Str(J.Get(e.Doc, "productId")))?.Doc;
            var at = Sales.Date(J.Get(e.Doc, "updateDt"));
            if (at < from || at > to || new[] { "productId", "categoryId", "markId" }.Any(k =>
                    !J.IsEmptyId(J.Get(crit, k)) && !J.Eq(J.Get(k == "productId" ? e.Doc : product, k), J.Str(J.Get(crit, k))))) continue;
            var oldPrice = J.Dec(J.Get(e.Doc, "oldPrice")) ?? 0;
            var newPrice = J.Dec(J.Get(e.Doc, "newPrice")) ?? 0;
            var row = new JsonObject
            {
                ["productCode"] = J.Str(J.Get(product, "productCode")), ["productName"] = product is null ? J.Str(J.Get(e.Doc, "name")) : J.Str(J.Get(product, "name")),
                ["categoryName"] = NameOf(J.Get(product, "categoryId")), ["markName"] = NameOf(J.Get(product, "markId")),
                ["oldPrice"] = oldPrice, ["newPrice"] = newPrice,
                ["variationPercent"] = oldPrice > 0 ? Math.Round((newPrice - oldPrice) * 100 / oldPrice, 2) : 0,
                ["updateDt"] = at, ["userName"] = J.Get(e.Doc, "userName")?.DeepClone(), ["id"] = e.Id, ["productId"] = J.Get(e.Doc, "productId")?.DeepClone()
            };
            if (term is null || row.Any(p => J.Str(p.Value)?.Contains(term, StringComparison.CurrentCultureIgnoreCase) == true)) yield return row;
        }
    }
}
