/*
 * Holds the chart data of a dashboard: sales comparison series with their labels, top products,
 * sales by category and a heatmap by day and hour. Every list and the Heatmap object start
 * initialized, so an empty result comes out as empty collections rather than null.
 */
namespace Syrilix.ERP.Models.Query;

public class DashboardDataResponse
{
    public List<ChartSeriesData> SalesComparison { get; set; } = [];
    public List<string> ComparisonLabels { get; set; } = [];
    public List<TopProductDataQuery> TopProducts { get; set; } = [];
    public List<CategorySalesData> CategorySales { get; set; } = [];
    public HeatmapData Heatmap { get; set; } = new();
}

public class HeatmapData
{
    public List<string> Days { get; set; } = [];
    public List<HeatmapCell> Cells { get; set; } = [];
}

public class HeatmapCell
{
    /// <summary>
    /// Each cell is placed by its Day string and Hour, and Days lists the day labels separately.
    /// </summary>
    public string? Day { get; set; }
    public int Hour { get; set; }
    public int Intensity { get; set; }
}

public class ChartSeriesData
{
    public string? Name { get; set; }
    public double[]? Data { get; set; }
}

public class TopProductDataQuery
{
    public string? Name { get; set; }
    public double Quantity { get; set; }
}

public class CategorySalesData
{
    public string? CategoryName { get; set; }
    public double Total { get; set; }
    public double Percentage { get; set; }
}
