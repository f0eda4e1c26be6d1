using System.Globalization;
using System.Text.Json;
using Syrilix.Admin.Models.Companies;

namespace Syrilix.Tests;

public class AdminModelsTests
{
    private static readonly JsonSerializerOptions Web = new(JsonSerializerDefaults.Web);

    [Fact]
    public void CompanyDetail_StartDate_RoundTripsThroughFlexibleConverter()
    {
        var request = JsonSerializer.Deserialize<SaveCompanyDetailRequest>("{\"startDate\":\"2024-05-01T10:00:00-03:00\"}", Web)!;
        Assert.Equal(new DateTimeOffset(2024, 5, 1, 10, 0, 0, TimeSpan.FromHours(-3)), request.StartDate);

        using var written = JsonDocument.Parse(JsonSerializer.Serialize(request, Web));
        Assert.Equal("2024-05-01T10:00:00-03:00", written.RootElement.GetProperty("startDate").GetString());

        request.StartDate = null;
        using var empty = JsonDocument.Parse(JsonSerializer.Serialize(request, Web));
        Assert.Equal(JsonValueKind.Null, empty.RootElement.GetProperty("startDate").ValueKind);
    }

    [Theory]
    [InlineData("\"2024-05-01T10:00:00+02:00\"", "2024-05-01T10:00:00+02:00")]
    [InlineData("\"2024-05-01 10:00:00\"", "2024-05-01T10:00:00+00:00")]
    [InlineData("\"05/01/2024\"", "2024-05-01T00:00:00+00:00")]
    [InlineData("\"   \"", null)]
    [InlineData("\"no es fecha\"", null)]
    [InlineData("null", null)]
    [InlineData("123", null)]
    public void FlexibleNullableDateTimeOffsetConverter_ReadsLenientlyAsUtcOrNull(string json, string? expected)
    {
        var request = JsonSerializer.Deserialize<SaveCompanyDetailRequest>($"{{\"startDate\":{json}}}", Web)!;
        Assert.Equal(expected, request.StartDate?.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture));
    }
}
