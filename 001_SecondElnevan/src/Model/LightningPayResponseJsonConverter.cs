/*
 * Converts LightningPayResponse to and from JSON. Read picks message and payment_hash from the
 * object's top-level keys and requires message to be present and non-null. It keeps payment_hash
 * as an Option so absence and null stay apart. Write wraps WriteProperties, which writes message
 * unconditionally and writes payment_hash only when set.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
///     A Json converter for type <see cref="LightningPayResponse" />
/// </summary>
public class LightningPayResponseJsonConverter : JsonConverter<LightningPayResponse>
{
    /// <summary>
    ///     Deserializes json to <see cref="LightningPayResponse" />
    /// </summary>
    public override LightningPayResponse Read(
        ref Utf8JsonReader utf8JsonReader,
        Type typeToConvert,
        JsonSerializerOptions jsonSerializerOptions)
    {
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<string> message = default;
        Option<string?> paymentHash = default;

        // The loop ends at the start token's matching close, found by equal depth, or when the
        // reader runs out of tokens.
        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            // Keys nested inside values are deeper than one level below the start and so are
            // skipped.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "message":
                        // A JSON null here gives a set Option holding null despite the !, and the
                        // check below turns that into an exception.
                        message = new(utf8JsonReader.GetString()!);
                        break;
                    case "payment_hash":
                        // payment_hash accepts null here, unlike message.
                        paymentHash = new(utf8JsonReader.GetString());
                        break;
                    default:
                        break;
                }
            }
        }

        // A missing message and a null one are reported separately, presence first.
        if (!message.IsSet)
            throw new JsonException("Property is required for class LightningPayResponse: message.");

        if (message.IsSet && message.Value == null)
            throw new JsonException("Property is not nullable for class LightningPayResponse: message.");

        // message is known non-null here; paymentHash goes in wrapped so Write can reproduce
        // absence or null.
        return new(message.Value!, paymentHash);
    }

    /// <summary>
    ///     Serializes a <see cref="LightningPayResponse" />
    /// </summary>
    public override void Write(
        Utf8JsonWriter writer,
        LightningPayResponse? lightningPayResponse,
        JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, lightningPayResponse!, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    ///     Serializes a <see cref="LightningPayResponse" />'s properties.
    /// </summary>
    public void WriteProperties(
        Utf8JsonWriter writer,
        LightningPayResponse lightningPayResponse,
        JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteString("message", lightningPayResponse.Message);

        // Unset omits payment_hash, set to null writes JSON null, and otherwise the string is
        // written.
        if (lightningPayResponse.PaymentHashOption.IsSet)
            if (lightningPayResponse.PaymentHashOption.Value! == null)
                writer.WriteNull("payment_hash");
            else
                writer.WriteString("payment_hash", lightningPayResponse.PaymentHash);
    }
}
