/*
 * Reads and writes FeeEstimateQuery as a JSON object holding the single number amount_sat. Read
 * records whether the key appeared and whether it was null, and after the closing token it throws
 * a JsonException for either case. Write wraps WriteProperties in braces, and WriteProperties
 * writes just the bare property for callers that manage the enclosing object themselves.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A Json converter for type <see cref="FeeEstimateQuery" />
/// </summary>
public class FeeEstimateQueryJsonConverter : JsonConverter<FeeEstimateQuery>
{
    /// <summary>
    /// Deserializes json to <see cref="FeeEstimateQuery" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    public override FeeEstimateQuery Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // The depth of the opening token is the reference for both the loop's exit test and the
        // match of top-level names.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException();
        }

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        // This stays unset until amount_sat is seen, which lets the check after the loop tell a
        // missing key apart from a null one.
        Option<long?> amountSat = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
            {
                break;
            }

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
            {
                break;
            }

            // A name one level deeper than the opening token sits directly in this object. Keys
            // nested further down, or unknown keys, are read past without effect. If amount_sat
            // appears twice, the last value wins.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "amount_sat":
                        // GetInt64 throws for a quoted number such as "5", a fraction such as 1.5,
                        // or a value outside long range.
                        amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    default:
                        break;
                }
            }
        }

        // The missing-key check comes first, so an absent amount_sat and a null one raise
        // different messages.
        if (!amountSat.IsSet)
            throw new JsonException("Property is required for class FeeEstimateQuery: amount_sat.");

        if (amountSat.IsSet && amountSat.Value == null)
            throw new JsonException("Property is not nullable for class FeeEstimateQuery: amount_sat.");

        // The checks above leave a non-null long here. A negative amount such as -1 is still
        // accepted, because the minimum is enforced only by Validate.
        return new FeeEstimateQuery(amountSat.Value!.Value!);
    }

    /// <summary>
    /// Serializes a <see cref="FeeEstimateQuery" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="feeEstimateQuery"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, FeeEstimateQuery feeEstimateQuery, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, feeEstimateQuery, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes a <see cref="FeeEstimateQuery" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="feeEstimateQuery"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, FeeEstimateQuery feeEstimateQuery, JsonSerializerOptions jsonSerializerOptions)
    {
        // The value is written as a plain JSON number, which matches the GetInt64 read above.
        writer.WriteNumber("amount_sat", feeEstimateQuery.AmountSat);
    }
}
