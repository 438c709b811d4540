/*
 * Converts FeeEstimateResponse to and from JSON with the keys fee_sat, gross_amount_sat,
 * net_amount_sat and vtxos_spent. Read scans the top-level properties of one value, keeping each
 * of the four in an Option so that absence and null stay distinct. After the closing token it
 * rejects any missing key first, then any null, and only then builds the object. Read does not
 * compare the three amounts with each other or check their signs. Write puts braces around
 * WriteProperties, which emits the four properties in a fixed order for callers that manage the
 * enclosing object themselves.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A Json converter for type <see cref="FeeEstimateResponse" />
/// </summary>
public class FeeEstimateResponseJsonConverter : JsonConverter<FeeEstimateResponse>
{
    /// <summary>
    /// Deserializes json to <see cref="FeeEstimateResponse" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    public override FeeEstimateResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // This depth is the yardstick: the loop ends on the closing token at the same depth, and
        // only names exactly one level deeper are treated as this object's own properties.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException();
        }

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        // Each default Option counts as not yet seen. Keys may arrive in any order, so nothing is
        // validated until the loop has finished.
        Option<long?> feeSat = default;
        Option<long?> grossAmountSat = default;
        Option<long?> netAmountSat = default;
        Option<List<string>?> vtxosSpent = default;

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

            // Properties of nested objects and unknown keys are skipped by this depth test and by
            // the empty default case. A key that occurs twice keeps its last value.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "fee_sat":
                        // GetInt64 throws on a string token or a number outside long range. An
                        // explicit null is kept as a set Option holding null.
                        feeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    case "gross_amount_sat":
                        grossAmountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    case "net_amount_sat":
                        netAmountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    case "vtxos_spent":
                        // Deserialize reads the whole array and stops on its closing bracket, and
                        // the loop's Read then moves past it. An empty array [] is accepted as an
                        // empty list.
                        vtxosSpent = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                        break;
                    default:
                        break;
                }
            }
        }

        // All four presence checks run before the null checks. For example, {"fee_sat": null} with
        // the other keys absent reports gross_amount_sat as missing, not fee_sat as null.
        if (!feeSat.IsSet)
            throw new JsonException("Property is required for class FeeEstimateResponse: fee_sat.");

        if (!grossAmountSat.IsSet)
            throw new JsonException("Property is required for class FeeEstimateResponse: gross_amount_sat.");

        if (!netAmountSat.IsSet)
            throw new JsonException("Property is required for class FeeEstimateResponse: net_amount_sat.");

        if (!vtxosSpent.IsSet)
            throw new JsonException("Property is required for class FeeEstimateResponse: vtxos_spent.");

        // The null checks are what allow the non-null unwrapping in the constructor call below.
        if (feeSat.IsSet && feeSat.Value == null)
            throw new JsonException("Property is not nullable for class FeeEstimateResponse: fee_sat.");

        if (grossAmountSat.IsSet && grossAmountSat.Value == null)
            throw new JsonException("Property is not nullable for class FeeEstimateResponse: gross_amount_sat.");

        if (netAmountSat.IsSet && netAmountSat.Value == null)
            throw new JsonException("Property is not nullable for class FeeEstimateResponse: net_amount_sat.");

        if (vtxosSpent.IsSet && vtxosSpent.Value == null)
            throw new JsonException("Property is not nullable for class FeeEstimateResponse: vtxos_spent.");

        // Values pass straight through. A fee of 10 with a gross of 100 and a net of 50 would
        // still be built, since no arithmetic relation between the amounts is checked here.
        return new FeeEstimateResponse(feeSat.Value!.Value!, grossAmountSat.Value!.Value!, netAmountSat.Value!.Value!, vtxosSpent.Value!);
    }

    /// <summary>
    /// Serializes a <see cref="FeeEstimateResponse" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="feeEstimateResponse"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, FeeEstimateResponse feeEstimateResponse, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, feeEstimateResponse, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes a <see cref="FeeEstimateResponse" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="feeEstimateResponse"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, FeeEstimateResponse feeEstimateResponse, JsonSerializerOptions jsonSerializerOptions)
    {
        // These amounts are written unconditionally as numbers in this order. Read accepts them in
        // any order.
        writer.WriteNumber("fee_sat", feeEstimateResponse.FeeSat);
        writer.WriteNumber("gross_amount_sat", feeEstimateResponse.GrossAmountSat);
        writer.WriteNumber("net_amount_sat", feeEstimateResponse.NetAmountSat);
        // A null VtxosSpent would be written as JSON null, and Read rejects that when reading it
        // back.
        writer.WritePropertyName("vtxos_spent");
        JsonSerializer.Serialize(writer, feeEstimateResponse.VtxosSpent, jsonSerializerOptions);
    }
}
