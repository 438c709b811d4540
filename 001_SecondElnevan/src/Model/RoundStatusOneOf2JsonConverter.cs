/*
 * Converts RoundStatusOneOf2 to and from JSON using two required properties: funding_txid as a
 * string, and status as a string mapped onto the nested StatusEnum. Read gathers the direct
 * properties into Option holders and turns the status text into an enum through
 * StatusEnumFromStringOrDefault. It then checks both for presence before nullness and calls the
 * two-argument constructor. Write emits funding_txid as is and status as the text
 * StatusEnumToJsonValue returns.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="RoundStatusOneOf2" />
    /// </summary>
    public class RoundStatusOneOf2JsonConverter : JsonConverter<RoundStatusOneOf2>
    {
        /// <summary>
        /// Deserializes json to <see cref="RoundStatusOneOf2" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override RoundStatusOneOf2 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Both start at their default, which the checks after the loop read as absent.
            Option<string?> fundingTxid = default;
            Option<RoundStatusOneOf2.StatusEnum?> status = default;

            while (utf8JsonReader.Read())
            {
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
                        case "funding_txid":
                            // A JSON null is stored as a set null and later fails the nullness
                            // check; a non-string token makes GetString throw.
                            fundingTxid = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "status":
                            // A JSON null status leaves the holder unset, so it is reported as a
                            // missing property rather than a null one.
                            string? statusRawValue = utf8JsonReader.GetString();
                            if (statusRawValue != null)
                                status = new Option<RoundStatusOneOf2.StatusEnum?>(RoundStatusOneOf2.StatusEnumFromStringOrDefault(statusRawValue) ?? throw new JsonException());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Presence is checked for both before nullness, so an object with a null funding_txid
            // and no status fails on status first.
            if (!fundingTxid.IsSet)
                throw new JsonException("Property is required for class RoundStatusOneOf2: funding_txid.");

            if (!status.IsSet)
                throw new JsonException("Property is required for class RoundStatusOneOf2: status.");

            if (fundingTxid.IsSet && fundingTxid.Value == null)
                throw new JsonException("Property is not nullable for class RoundStatusOneOf2: funding_txid.");

            if (status.IsSet && status.Value == null)
                throw new JsonException("Property is not nullable for class RoundStatusOneOf2: status.");

            // Status is a nullable enum here and is unwrapped to its value after the checks.
            return new RoundStatusOneOf2(fundingTxid.Value!, status.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="RoundStatusOneOf2" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundStatusOneOf2"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, RoundStatusOneOf2 roundStatusOneOf2, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, roundStatusOneOf2, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="RoundStatusOneOf2" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundStatusOneOf2"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, RoundStatusOneOf2 roundStatusOneOf2, JsonSerializerOptions jsonSerializerOptions)
        {
            // This overload writes JSON null if FundingTxid is null.
            writer.WriteString("funding_txid", roundStatusOneOf2.FundingTxid);
            // Conversion back to text is left to the model type's StatusEnumToJsonValue, and its
            // result is written as is.
            var statusRawValue = RoundStatusOneOf2.StatusEnumToJsonValue(roundStatusOneOf2.Status);
            writer.WriteString("status", statusRawValue);
        }
    }
}
