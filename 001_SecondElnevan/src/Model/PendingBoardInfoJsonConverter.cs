/*
 * Converts a pending board record between JSON and the model. The amount and the movement id are
 * numbers, funding_tx is a nested TransactionInfo and vtxos is a list of strings. Read collects
 * the number fields directly and hands the two nested values to JsonSerializer with the caller's
 * options, so any converter those options hold applies to them. All four properties are required
 * and must not be null. The minimum-zero rules in PendingBoardInfo's validation are not applied
 * here, so a negative amount reads without error.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A Json converter for type <see cref="PendingBoardInfo" />
/// </summary>
public class PendingBoardInfoJsonConverter : JsonConverter<PendingBoardInfo>
{
    /// <summary>
    /// Deserializes json to <see cref="PendingBoardInfo" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override PendingBoardInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // Marks the depth at which this object's closing token appears; its own property names are
        // one level deeper.
        int currentDepth = utf8JsonReader.CurrentDepth;

        // An array start passes this check, but an array's items keep their names two levels down,
        // so array input always ends in a missing-property exception.
        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        // All four stay default until their property is read, which lets the later IsSet checks
        // tell an absent property from a null one.
        Option<long?> amountSat = default;
        Option<TransactionInfo?> fundingTx = default;
        Option<int?> movementId = default;
        Option<List<string>?> vtxos = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            // With the object at depth 0, its names are at depth 1. Names inside funding_tx or
            // inside unknown values are deeper and do not match.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "amount_sat":
                        // A JSON null becomes a set but empty value, which is rejected later as
                        // not nullable. A non-number makes GetInt64 throw.
                        amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    case "funding_tx":
                        // Deserialize reads the whole nested value and leaves the reader on its
                        // last token, so the outer loop resumes after it. A JSON null yields null,
                        // which is rejected below.
                        fundingTx = new Option<TransactionInfo?>(JsonSerializer.Deserialize<TransactionInfo>(ref utf8JsonReader, jsonSerializerOptions));
                        break;
                    case "movement_id":
                        // GetInt32 throws for a number that does not fit in an int, such as
                        // 3000000000, even though the JSON number is valid.
                        movementId = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                        break;
                    case "vtxos":
                        // A non-string element inside the array makes this deserialization throw;
                        // an empty array is accepted as an empty list.
                        vtxos = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                        break;
                    default:
                        break;
                }
            }
        }

        // All four presence checks run before any nullness check, so a missing field is reported
        // ahead of a null one, in the order amount_sat, funding_tx, movement_id, vtxos.
        if (!amountSat.IsSet)
            throw new JsonException("Property is required for class PendingBoardInfo: amount_sat.");

        if (!fundingTx.IsSet)
            throw new JsonException("Property is required for class PendingBoardInfo: funding_tx.");

        if (!movementId.IsSet)
            throw new JsonException("Property is required for class PendingBoardInfo: movement_id.");

        if (!vtxos.IsSet)
            throw new JsonException("Property is required for class PendingBoardInfo: vtxos.");

        if (amountSat.IsSet && amountSat.Value == null)
            throw new JsonException("Property is not nullable for class PendingBoardInfo: amount_sat.");

        if (fundingTx.IsSet && fundingTx.Value == null)
            throw new JsonException("Property is not nullable for class PendingBoardInfo: funding_tx.");

        if (movementId.IsSet && movementId.Value == null)
            throw new JsonException("Property is not nullable for class PendingBoardInfo: movement_id.");

        if (vtxos.IsSet && vtxos.Value == null)
            throw new JsonException("Property is not nullable for class PendingBoardInfo: vtxos.");

        // The nullness checks above make every forced unwrap here non-null.
        return new PendingBoardInfo(amountSat.Value!.Value!, fundingTx.Value!, movementId.Value!.Value!, vtxos.Value!);
    }

    /// <summary>
    /// Serializes a <see cref="PendingBoardInfo" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="pendingBoardInfo"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, PendingBoardInfo pendingBoardInfo, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, pendingBoardInfo, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes the properties of <see cref="PendingBoardInfo" />
    /// </summary>
    public void WriteProperties(Utf8JsonWriter writer, PendingBoardInfo pendingBoardInfo, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteNumber("amount_sat", pendingBoardInfo.AmountSat);

        // Serialize writes only a value, so the nested fields need their property name written
        // first, unlike the number fields.
        writer.WritePropertyName("funding_tx");
        // The caller's options are passed on, so TransactionInfo is written with the same
        // converter setup that Read uses.
        JsonSerializer.Serialize(writer, pendingBoardInfo.FundingTx, jsonSerializerOptions);
        writer.WriteNumber("movement_id", pendingBoardInfo.MovementId);

        writer.WritePropertyName("vtxos");
        JsonSerializer.Serialize(writer, pendingBoardInfo.Vtxos, jsonSerializerOptions);
    }
}
