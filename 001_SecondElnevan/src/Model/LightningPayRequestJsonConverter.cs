/*
 * Converts LightningPayRequest to and from JSON. Read collects top-level keys into Option locals
 * and insists only on a non-null destination. The fields amount_sat, comment and retry_for_secs
 * may be absent or null and pass to the constructor wrapped. Write opens an object, and
 * WriteProperties writes destination unconditionally and each optional key only when its Option is
 * set.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
///     A Json converter for type <see cref="LightningPayRequest" />
/// </summary>
public class LightningPayRequestJsonConverter : JsonConverter<LightningPayRequest>
{
    /// <summary>
    ///     Deserializes json to <see cref="LightningPayRequest" />
    /// </summary>
    public override LightningPayRequest Read(
        ref Utf8JsonReader utf8JsonReader,
        Type typeToConvert,
        JsonSerializerOptions jsonSerializerOptions)
    {
        // This depth is where the matching closing token must appear to stop the loop, and it is
        // one less than the depth of the keys read.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<string> destination = default;
        Option<long?> amountSat = default;
        Option<string?> comment = default;
        Option<long?> retryForSecs = default;

        while (utf8JsonReader.Read())
        {
            // For a root object at depth 0, an EndObject of a nested value is at depth 1 and does
            // not end the loop; only the depth-0 one does.
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "destination":
                        // A JSON null leaves destination set but null; that passes through here
                        // and is rejected after the loop.
                        destination = new(utf8JsonReader.GetString()!);
                        break;
                    case "amount_sat":
                        // amount_sat is optional in this type, so absent, null and numeric values
                        // are all kept as read.
                        amountSat = new(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    case "comment":
                        comment = new(utf8JsonReader.GetString());
                        break;
                    case "retry_for_secs":
                        retryForSecs = new(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    default:
                        break;
                }
            }
        }

        // The presence check runs before the null check, so each failure gets its own message.
        if (!destination.IsSet)
            throw new JsonException("Property is required for class LightningPayRequest: destination.");

        if (destination.IsSet && destination.Value == null)
            throw new JsonException("Property is not nullable for class LightningPayRequest: destination.");

        // Only destination is unwrapped. The other Options go in unchanged, so set-but-null and
        // unset stay distinct.
        return new(destination.Value!, amountSat, comment, retryForSecs);
    }

    /// <summary>
    ///     Serializes a <see cref="LightningPayRequest" />
    /// </summary>
    public override void Write(
        Utf8JsonWriter writer,
        LightningPayRequest? lightningPayRequest,
        JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        // The braces come from this method; WriteProperties writes just the pairs.
        WriteProperties(writer, lightningPayRequest!, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    ///     Serializes a <see cref="LightningPayRequest" />'s properties.
    /// </summary>
    public void WriteProperties(
        Utf8JsonWriter writer,
        LightningPayRequest lightningPayRequest,
        JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteString("destination", lightningPayRequest.Destination);

        // Unset omits amount_sat, set to null writes JSON null, and otherwise the number is
        // written; comment and retry_for_secs follow the same pattern.
        if (lightningPayRequest.AmountSatOption.IsSet)
            if (lightningPayRequest.AmountSatOption.Value == null)
                writer.WriteNull("amount_sat");
            else
                writer.WriteNumber("amount_sat", lightningPayRequest.AmountSatOption.Value!.Value);

        if (lightningPayRequest.CommentOption.IsSet)
            if (lightningPayRequest.CommentOption.Value! == null)
                writer.WriteNull("comment");
            else
                writer.WriteString("comment", lightningPayRequest.Comment);

        if (lightningPayRequest.RetryForSecsOption.IsSet)
            if (lightningPayRequest.RetryForSecsOption.Value == null)
                writer.WriteNull("retry_for_secs");
            else
                writer.WriteNumber("retry_for_secs", lightningPayRequest.RetryForSecsOption.Value!.Value);
    }
}
