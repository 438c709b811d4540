/*
 * Converts EmergencyExitFeeEstimateQuery to and from JSON for System.Text.Json. Read walks the
 * tokens of one object and picks out four snake_case properties at its top level, wrapping each in
 * an Option so the query can tell an absent property from one sent as null. None of the four is
 * required, so an empty object yields a query with every option unset. Write opens an object and
 * calls WriteProperties, which writes only the options that are set.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A class for serializing and deserializing JSON to and from EmergencyExitFeeEstimateQuery
    /// </summary>
    public class EmergencyExitFeeEstimateQueryJsonConverter : JsonConverter<EmergencyExitFeeEstimateQuery>
    {

        /// <summary>
        /// Deserializes json to <see cref="EmergencyExitFeeEstimateQuery"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override EmergencyExitFeeEstimateQuery Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token anchors the loop, because the matching end token sits
            // at this same depth and the object's own property names sit one level deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> destination = default;
            Option<double?> feeMargin = default;
            Option<double?> feeRateSatPerVb = default;
            Option<string?> vtxoIds = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names exactly one level below the start count. For an object opened at
                // depth 0, its own names are at depth 1, while names inside a nested value of an
                // unknown property are at depth 2 or more and are stepped over. If the start token
                // was an array, no name can sit one level below it, so every option stays unset.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the name to the value's first token so the cases below read the
                    // value itself; if a name appears twice, the last occurrence wins.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "destination":
                            // GetString returns null for a JSON null, so an explicit null becomes
                            // a set option holding null; a number or boolean makes GetString throw
                            // InvalidOperationException.
                            destination = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "fee_margin":
                            // The null token is tested first because GetDouble throws on it; a
                            // quoted value such as "1.5" also throws, since only JSON numbers are
                            // read.
                            feeMargin = new Option<double?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (double?)null : utf8JsonReader.GetDouble());
                            break;
                        case "fee_rate_sat_per_vb":
                            feeRateSatPerVb = new Option<double?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (double?)null : utf8JsonReader.GetDouble());
                            break;
                        case "vtxo_ids":
                            vtxoIds = new Option<string?>(utf8JsonReader.GetString());
                            break;
                        // Unknown names are ignored, and the depth test above keeps their nested
                        // content from being read as top-level properties.
                        default:
                            break;
                    }
                }
            }

            return new EmergencyExitFeeEstimateQuery(destination, feeMargin, feeRateSatPerVb, vtxoIds);
        }

        /// <summary>
        /// Serializes a <see cref="EmergencyExitFeeEstimateQuery"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="emergencyExitFeeEstimateQuery"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, EmergencyExitFeeEstimateQuery emergencyExitFeeEstimateQuery, JsonSerializerOptions jsonSerializerOptions)
        {
            // WriteProperties writes bare name/value pairs, so the object must be opened before
            // that call and closed after it.
            writer.WriteStartObject();

            WriteProperties(writer, emergencyExitFeeEstimateQuery, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="EmergencyExitFeeEstimateQuery"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="emergencyExitFeeEstimateQuery"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, EmergencyExitFeeEstimateQuery emergencyExitFeeEstimateQuery, JsonSerializerOptions jsonSerializerOptions)
        {
            // Each property has three outcomes: an unset option is left out, a set option holding
            // null is written as JSON null, and any other value is written as is. For example, a
            // query read from "fee_margin": null writes that null back.
            if (emergencyExitFeeEstimateQuery.DestinationOption.IsSet)
                if (emergencyExitFeeEstimateQuery.DestinationOption.Value != null)
                    writer.WriteString("destination", emergencyExitFeeEstimateQuery.Destination);
                else
                    writer.WriteNull("destination");

            if (emergencyExitFeeEstimateQuery.FeeMarginOption.IsSet)
                if (emergencyExitFeeEstimateQuery.FeeMarginOption.Value != null)
                    writer.WriteNumber("fee_margin", emergencyExitFeeEstimateQuery.FeeMarginOption.Value.Value);
                else
                    writer.WriteNull("fee_margin");

            if (emergencyExitFeeEstimateQuery.FeeRateSatPerVbOption.IsSet)
                if (emergencyExitFeeEstimateQuery.FeeRateSatPerVbOption.Value != null)
                    writer.WriteNumber("fee_rate_sat_per_vb", emergencyExitFeeEstimateQuery.FeeRateSatPerVbOption.Value.Value);
                else
                    writer.WriteNull("fee_rate_sat_per_vb");

            if (emergencyExitFeeEstimateQuery.VtxoIdsOption.IsSet)
                if (emergencyExitFeeEstimateQuery.VtxoIdsOption.Value != null)
                    writer.WriteString("vtxo_ids", emergencyExitFeeEstimateQuery.VtxoIds);
                else
                    writer.WriteNull("vtxo_ids");
        }
    }
}
