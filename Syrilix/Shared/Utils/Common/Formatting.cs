using System;

namespace Syrilix.Shared.Utils.Common
{
    public static class Formatting
    {
        /// <summary>
        /// Tries the IANA id first and falls back only on TimeZoneNotFoundException. If the Windows
        /// id is also missing, the exception propagates to the caller's catch.
        /// </summary>
        private static TimeZoneInfo ResolveArgentinaTimeZone()
        {
            try
            {
                // Intenta en Ubuntu/Linux (IANA / tzdata)
                return TimeZoneInfo.FindSystemTimeZoneById("America/Argentina/Buenos_Aires");
            }
            catch (TimeZoneNotFoundException)
            {
                // Intenta en Windows
                return TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
            }
        }

        /// <summary>
        /// Convierte cualquier DateTime a fecha y hora en Argentina.
        /// </summary>
        public static DateTime ToArgentinaTime(this DateTime dt)
        {
            // Unspecified kind is taken to be UTC already, not local time.
            DateTime utcDate = dt.Kind == DateTimeKind.Utc ? dt : 
                               (dt.Kind == DateTimeKind.Local ? dt.ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc));

            try
            {
                // The zone is resolved again on every call.
                var argentinaTz = ResolveArgentinaTimeZone();
                return TimeZoneInfo.ConvertTimeFromUtc(utcDate, argentinaTz);
            }
            catch
            {
                // Fallback universal con offset fijo si falla la consulta al sistema
                var fallbackTz = TimeZoneInfo.CreateCustomTimeZone("ART", TimeSpan.FromHours(-3), "ART", "ART");
                // Fixed UTC−3 with no daylight-saving rules, so 15:00 UTC always becomes 12:00.
                return TimeZoneInfo.ConvertTimeFromUtc(utcDate, fallbackTz);
            }
        }
    }
}
