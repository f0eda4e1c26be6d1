/*
 * Two System.Text.Json converters turn DateTime and nullable DateTime values into local time on
 * read and UTC on write, so the client shows local times while the wire carries UTC.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Syrilix.ERP.Client.Services.Converters;

public class DateTimeLocalConverter : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var date = reader.GetDateTime();
        // ToLocalTime treats Unspecified as UTC, so an offset-less 12:00 read on a UTC-3 machine
        // becomes 09:00; values already Local pass through untouched.
        if (date.Kind == DateTimeKind.Unspecified || date.Kind == DateTimeKind.Utc)
        {
            return date.ToLocalTime();
        }
        return date;
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        // ToUniversalTime treats Unspecified as local time, and the writer marks the resulting Utc
        // value with a trailing Z.
        writer.WriteStringValue(value.ToUniversalTime());
    }
}

public class NullableDateTimeLocalConverter : JsonConverter<DateTime?>
{
    public override DateTime? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A JSON null must be caught before GetDateTime, which throws on a non-string token.
        if (reader.TokenType == JsonTokenType.Null) return null;
        var date = reader.GetDateTime();
        if (date.Kind == DateTimeKind.Unspecified || date.Kind == DateTimeKind.Utc)
        {
            return date.ToLocalTime();
        }
        return date;
    }

    public override void Write(Utf8JsonWriter writer, DateTime? value, JsonSerializerOptions options)
    {
        if (value.HasValue)
        {
            writer.WriteStringValue(value.Value.ToUniversalTime());
        }
        else
        {
            writer.WriteNullValue();
        }
    }
}
