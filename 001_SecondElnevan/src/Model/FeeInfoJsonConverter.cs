/*
 * Converts FeeInfo to and from a JSON object with the two numbers fee_rate_sat_per_kvb and
 * total_fee_sat. Read loops over the tokens of one value, keeping each recognised top-level number
 * in an Option so that a missing key and a null one can be reported separately. Once the closing
 * token is reached, it requires both keys and rejects nulls before constructing the object. Write
 * adds the braces and delegates to WriteProperties, which writes only the two properties and so
 * can be reused inside an object opened elsewhere.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A Json converter for type <see cref="FeeInfo" />
/// </summary>
public class FeeInfoJsonConverter : JsonConverter<FeeInfo>
{
    /// <summary>
    /// Deserializes json to <see cref="FeeInfo" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    public override FeeInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // The depth of the opening token lets the loop find its own closing token and ignore names
        // that belong to nested objects.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException();
        }

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        // Both start unset, and the checks after the loop treat unset as a missing key.
        Option<long?> feeRateSatPerKvb = default;
        Option<long?> totalFeeSat = default;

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

            // Keys inside nested objects fail this depth test, and unknown keys reach the empty
            // default case, so both are read past. A duplicate key overwrites the earlier value.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "fee_rate_sat_per_kvb":
                        // GetInt64 throws if the token is a string or a number outside long range.
                        // A null becomes a set Option holding null and is rejected after the loop.
                        feeRateSatPerKvb = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    case "total_fee_sat":
                        totalFeeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    default:
                        break;
                }
            }
        }

        // Presence is checked for both keys before nullness, so {"fee_rate_sat_per_kvb": null}
        // reports total_fee_sat as missing.
        if (!feeRateSatPerKvb.IsSet)
            throw new JsonException("Property is required for class FeeInfo: fee_rate_sat_per_kvb.");

        if (!totalFeeSat.IsSet)
            throw new JsonException("Property is required for class FeeInfo: total_fee_sat.");

        if (feeRateSatPerKvb.IsSet && feeRateSatPerKvb.Value == null)
            throw new JsonException("Property is not nullable for class FeeInfo: fee_rate_sat_per_kvb.");

        if (totalFeeSat.IsSet && totalFeeSat.Value == null)
            throw new JsonException("Property is not nullable for class FeeInfo: total_fee_sat.");

        // The checks above leave both values non-null. Negative numbers such as -5 still pass,
        // because the minimum of zero is enforced only by Validate.
        return new FeeInfo(feeRateSatPerKvb.Value!.Value!, totalFeeSat.Value!.Value!);
    }

    /// <summary>
    /// Serializes a <see cref="FeeInfo" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="feeInfo"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, FeeInfo feeInfo, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, feeInfo, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes a <see cref="FeeInfo" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="feeInfo"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, FeeInfo feeInfo, JsonSerializerOptions jsonSerializerOptions)
    {
        // Both numbers are always written, so output from Write includes the two keys that Read
        // requires.
        writer.WriteNumber("fee_rate_sat_per_kvb", feeInfo.FeeRateSatPerKvb);
        writer.WriteNumber("total_fee_sat", feeInfo.TotalFeeSat);
    }
}
