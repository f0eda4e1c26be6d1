/*
 * System.Text.Json converters for DateTime and DateTime? that write each value as a UTC ISO-8601
 * string with milliseconds and a Z suffix, and read strings back through DateTime.Parse. The
 * nullable variant turns a JSON null or empty string into null on read and writes JSON null for a
 * missing value.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Syrilix.Tenant.Client.Services.Converters
{
    public class DateTimeLocalConverter : JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var dateStr = reader.GetString();
            // DateTime.Parse turns a Z-suffixed string into local time with Kind Local, so values
            // come back in the machine's zone.
            return DateTime.Parse(dateStr);
        }

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        {
            // ToUniversalTime treats an Unspecified kind as local, so 10:00 local at UTC+2 is
            // written as 08:00:00.000Z.
            writer.WriteStringValue(value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
        }
    }

    public class NullableDateTimeLocalConverter : JsonConverter<DateTime?>
    {
        public override DateTime? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var dateStr = reader.GetString();
            if (string.IsNullOrEmpty(dateStr)) return null;
            return DateTime.Parse(dateStr);
        }

        public override void Write(Utf8JsonWriter writer, DateTime? value, JsonSerializerOptions options)
        {
            if (value.HasValue)
                writer.WriteStringValue(value.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
            else
                writer.WriteNullValue();
        }
    }
}
