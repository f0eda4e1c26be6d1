/*
 * Turns a DateRangePreset into an inclusive pair of dates with no time of day, counted from a
 * reference date or from the local clock. Resolve picks the range in one switch and hands the
 * week-start and previous-month cases to two private helpers.
 */
namespace Syrilix.ERP.Models.Report;

public static class DateRangePresetHelper
{
    /// <summary>
    /// Calcula un rango inclusivo [DateFrom, DateTo] en hora local para mostrar exactamente "el último N" en el header.
    /// </summary>
    public static (DateTime DateFrom, DateTime DateTo) Resolve(DateRangePreset preset, DateTime? referenceLocalDate = default)
    {
        // Normaliza a fecha (sin hora)
        var today = (referenceLocalDate ?? DateTime.Now).Date;

        // Presets counted in days include today, so Last7Days subtracts 6. AddMonths clamps to the
        // end of a shorter month: starting from a 31st, when the month two back has 30 days,
        // Last2Months begins on the 1st of the month in between. An unmatched preset falls back to
        // the last 30 days.
        return preset switch
        {
            DateRangePreset.Today =>
                (today, today),

            DateRangePreset.ThisWeek =>
                (GetWeekStartMonday(today), today),

            DateRangePreset.ThisMonth =>
                (new DateTime(today.Year, today.Month, 1), today),

            DateRangePreset.LastMonth =>
                GetPreviousMonthRange(today),

            // "Últimos N días" inclusivo: today..(today - (N-1))
            DateRangePreset.Last7Days =>
                (today.AddDays(-6), today),

            DateRangePreset.Last30Days =>
                (today.AddDays(-29), today),

            DateRangePreset.Last2Months =>
                (today.AddMonths(-2).AddDays(1), today),

            DateRangePreset.Last6Months =>
                (today.AddMonths(-6).AddDays(1), today),

            DateRangePreset.ThisYear =>
                (new DateTime(today.Year, 1, 1), today),

            _ => (today.AddDays(-29), today)
        };
    }

    /// <summary>
    /// DayOfWeek runs from Sunday=0 to Saturday=6. Adding 7 before the modulo turns Sunday's -1
    /// into 6, so a Sunday steps back six days and a Wednesday steps back two.
    /// </summary>
    private static DateTime GetWeekStartMonday(DateTime date)
    {
        // Monday = 1, ..., Sunday = 0
        var diff = ((int)date.DayOfWeek - (int)DayOfWeek.Monday + 7) % 7;
        return date.AddDays(-diff).Date;
    }

    private static (DateTime DateFrom, DateTime DateTo) GetPreviousMonthRange(DateTime today)
    {
        var firstDayOfCurrentMonth = new DateTime(today.Year, today.Month, 1);
        // One day before the 1st is the previous month's last day, whatever that month's length,
        // and from January this lands in December of the prior year.
        var lastDayOfPreviousMonth = firstDayOfCurrentMonth.AddDays(-1);
        var firstDayOfPreviousMonth = new DateTime(lastDayOfPreviousMonth.Year, lastDayOfPreviousMonth.Month, 1);

        return (firstDayOfPreviousMonth, lastDayOfPreviousMonth);
    }
}
