/*
 * Converts an on-chain send request between JSON and the model, using the property names
 * amount_sat and destination. Read walks the tokens of one object and stores each known property
 * in an Option. It then checks that both properties are present, and after that that neither is
 * null, before building the model. Write opens and closes the object and leaves the fields
 * themselves to WriteProperties.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A Json converter for type <see cref="OnchainSendRequest" />
/// </summary>
public class OnchainSendRequestJsonConverter : JsonConverter<OnchainSendRequest>
{
    /// <summary>
    /// Deserializes json to <see cref="OnchainSendRequest" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override OnchainSendRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // The depth of the opening token. This object's property names sit one level deeper, and
        // its closing token sits at this same depth.
        int currentDepth = utf8JsonReader.CurrentDepth;

        // The reader must already stand on the opening token. An array passes this check, but its
        // items keep their property names two levels down, so nothing is collected and a
        // missing-property exception follows.
        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        // Both stay default until their property is read; the IsSet checks after the loop use this
        // to tell an absent property from one sent as null.
        Option<long?> amountSat = default;
        Option<string> destination = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            // Only this object's own names count. If the object starts at depth 0, the inner name
            // in {"x":{"amount_sat":5}} is at depth 2 and is passed over, along with every token
            // of an unknown value.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "amount_sat":
                        // A JSON null is stored as set but empty, so it is reported as not
                        // nullable rather than missing. A non-number, or a number outside the long
                        // range, makes GetInt64 throw. A repeated property overwrites the earlier
                        // value.
                        amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    case "destination":
                        destination = new Option<string>(utf8JsonReader.GetString()!);
                        break;
                    default:
                        break;
                }
            }
        }

        // Presence is checked for both fields before nullness. So a body that lacks amount_sat and
        // has a null destination reports the missing amount_sat.
        if (!amountSat.IsSet)
            throw new JsonException("Property is required for class OnchainSendRequest: amount_sat.");

        if (!destination.IsSet)
            throw new JsonException("Property is required for class OnchainSendRequest: destination.");

        if (amountSat.IsSet && amountSat.Value == null)
            throw new JsonException("Property is not nullable for class OnchainSendRequest: amount_sat.");

        if (destination.IsSet && destination.Value == null)
            throw new JsonException("Property is not nullable for class OnchainSendRequest: destination.");

        return new OnchainSendRequest(amountSat.Value.Value, destination.Value!);
    }

    /// <summary>
    /// Serializes a <see cref="OnchainSendRequest" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="onchainSendRequest"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, OnchainSendRequest onchainSendRequest, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, onchainSendRequest, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes the properties of <see cref="OnchainSendRequest" />
    /// </summary>
    public void WriteProperties(Utf8JsonWriter writer, OnchainSendRequest onchainSendRequest, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteNumber("amount_sat", onchainSendRequest.AmountSat);
        writer.WriteString("destination", onchainSendRequest.Destination);
    }
}
