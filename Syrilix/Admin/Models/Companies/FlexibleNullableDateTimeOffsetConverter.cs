/*
 * JSON converter for nullable DateTimeOffset values that reads leniently: Read sends string tokens
 * to TryParse and maps every other token to null, while Write emits a string or a JSON null.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Syrilix.Admin.Models.Companies;

public sealed class FlexibleNullableDateTimeOffsetConverter : JsonConverter<DateTimeOffset?>
{
    public override DateTimeOffset? Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        // Any token that is not a string, such as a number or boolean, reads as null instead of
        // throwing.
        return reader.TokenType switch
        {
            JsonTokenType.String => TryParse(reader.GetString()),
            JsonTokenType.Null => null,
            _ => null
        };
    }

    public override void Write(
        Utf8JsonWriter writer,
        DateTimeOffset? value,
        JsonSerializerOptions options)
    {
        if (value.HasValue)
        {
            // Utf8JsonWriter writes the value in ISO 8601 form, including its offset.
            writer.WriteStringValue(value.Value);
            return;
        }

        writer.WriteNullValue();
    }

    private static DateTimeOffset? TryParse(string? raw)
    {
        // Empty or whitespace-only strings become null.
        if (string.IsNullOrWhiteSpace(raw))
            return null;

        // AssumeUniversal makes text without an offset, such as 10:00 on some day, parse as 10:00
        // at +00:00; text that fails to parse yields null.
        if (!DateTimeOffset.TryParse(
                raw,
                CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal,
                out var parsed))
        {
            return null;
        }

        return parsed;
    }
}
