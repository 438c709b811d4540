/*
 * Converts RefreshFees to and from JSON using two properties, base_fee_sat and ppm_expiry_table,
 * both required and non-null. Read collects the direct properties of the starting object into
 * Option holders and hands the table to the serializer with the same options. It then checks
 * presence before nullness and builds the instance through its constructor. Unknown properties are
 * skipped. Write wraps WriteProperties in an object, emitting the number and then the table.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="RefreshFees" />
    /// </summary>
    public class RefreshFeesJsonConverter : JsonConverter<RefreshFees>
    {
        /// <summary>
        /// Deserializes json to <see cref="RefreshFees" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override RefreshFees Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Both holders start at their default, which the checks after the loop treat as
            // absent; only a matching property sets them.
            Option<long?> baseFeeSat = default;
            Option<List<PpmExpiryFeeEntry>?> ppmExpiryTable = default;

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
                        case "base_fee_sat":
                            // JSON null is stored as a set null so the later nullness check can
                            // report it. A non-number token, or a number outside the long range,
                            // makes GetInt64 throw.
                            baseFeeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "ppm_expiry_table":
                            // The serializer consumes the whole array and leaves the reader on its
                            // closing bracket, so the next loop Read moves past it. A JSON null
                            // gives a set null.
                            ppmExpiryTable = new Option<List<PpmExpiryFeeEntry>?>(JsonSerializer.Deserialize<List<PpmExpiryFeeEntry>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing checks run before null checks, so {"base_fee_sat":null} fails on the absent
            // table before the null fee is reported.
            if (!baseFeeSat.IsSet)
                throw new JsonException("Property is required for class RefreshFees: base_fee_sat.");

            if (!ppmExpiryTable.IsSet)
                throw new JsonException("Property is required for class RefreshFees: ppm_expiry_table.");

            if (baseFeeSat.IsSet && baseFeeSat.Value == null)
                throw new JsonException("Property is not nullable for class RefreshFees: base_fee_sat.");

            if (ppmExpiryTable.IsSet && ppmExpiryTable.Value == null)
                throw new JsonException("Property is not nullable for class RefreshFees: ppm_expiry_table.");

            // Both values are known non-null here, so the nullable long is unwrapped directly.
            return new RefreshFees(baseFeeSat.Value!.Value!, ppmExpiryTable.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="RefreshFees" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="refreshFees"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, RefreshFees refreshFees, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, refreshFees, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="RefreshFees" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="refreshFees"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, RefreshFees refreshFees, JsonSerializerOptions jsonSerializerOptions)
        {
            // Both properties are written unconditionally and in this order.
            writer.WriteNumber("base_fee_sat", refreshFees.BaseFeeSat);
            writer.WritePropertyName("ppm_expiry_table");
            JsonSerializer.Serialize(writer, refreshFees.PpmExpiryTable, jsonSerializerOptions);
        }
    }
}
