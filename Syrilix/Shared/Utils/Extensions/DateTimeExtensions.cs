namespace Syrilix.Shared.Utils.Extensions;

public static class DateTimeExtensions
{
    /// <summary>Start of the local day of <paramref name="date"/>, in UTC.</summary>
    public static DateTime ToLocalUtcStart(this DateTime date)
        => DateTime.SpecifyKind(date.Date, DateTimeKind.Local).ToUniversalTime();

    /// <summary>Last tick of the local day of <paramref name="date"/>, in UTC.</summary>
    public static DateTime ToLocalUtcEndInclusive(this DateTime date)
        => DateTime.SpecifyKind(date.Date.AddDays(1).AddTicks(-1), DateTimeKind.Local).ToUniversalTime();
}
