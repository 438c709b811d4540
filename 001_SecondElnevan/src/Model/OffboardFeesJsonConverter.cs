/*
 * Converts OffboardFees to and from JSON with a hand-written token loop. Read scans the members of
 * one object and keeps the two integer fields and the fee table, skipping unknown members. It
 * throws JsonException when any of the three is absent or null, and only then calls the
 * constructor. Write emits the same three names through WriteProperties, so its output satisfies
 * Read's checks.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="OffboardFees" />
    /// </summary>
    public class OffboardFeesJsonConverter : JsonConverter<OffboardFees>
    {
        /// <summary>
        /// Deserializes json to <see cref="OffboardFees" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override OffboardFees Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the start token is used twice: the loop ends on the closing token at
            // this depth, and only property names one level below it count as members.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<long?> baseFeeSat = default;
            Option<long?> fixedAdditionalVb = default;
            Option<List<PpmExpiryFeeEntry>?> ppmExpiryTable = default;

            // Nested content is read token by token and ignored unless its depth matches. A
            // duplicated member is overwritten, so the last occurrence is kept.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the name to its value. The number readers and Deserialize below
                    // all expect the reader to sit on the value token.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "base_fee_sat":
                            // A JSON null is recorded as a present null so that the later check
                            // can report it as not nullable. GetInt64 throws FormatException for a
                            // number such as 1.5 or one beyond the long range. It throws
                            // InvalidOperationException for a string such as "5".
                            baseFeeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "fixed_additional_vb":
                            fixedAdditionalVb = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "ppm_expiry_table":
                            // Deserialize reads the whole array, using each entry's own JSON
                            // handling through the shared options, and stops on the closing
                            // bracket. The loop's next Read then continues past it.
                            ppmExpiryTable = new Option<List<PpmExpiryFeeEntry>?>(JsonSerializer.Deserialize<List<PpmExpiryFeeEntry>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Presence is checked for all three fields before any null check. For example,
            // {"base_fee_sat": null} fails on the missing fixed_additional_vb rather than on the
            // null.
            if (!baseFeeSat.IsSet)
                throw new JsonException("Property is required for class OffboardFees: base_fee_sat.");

            if (!fixedAdditionalVb.IsSet)
                throw new JsonException("Property is required for class OffboardFees: fixed_additional_vb.");

            if (!ppmExpiryTable.IsSet)
                throw new JsonException("Property is required for class OffboardFees: ppm_expiry_table.");

            if (baseFeeSat.IsSet && baseFeeSat.Value == null)
                throw new JsonException("Property is not nullable for class OffboardFees: base_fee_sat.");

            if (fixedAdditionalVb.IsSet && fixedAdditionalVb.Value == null)
                throw new JsonException("Property is not nullable for class OffboardFees: fixed_additional_vb.");

            if (ppmExpiryTable.IsSet && ppmExpiryTable.Value == null)
                throw new JsonException("Property is not nullable for class OffboardFees: ppm_expiry_table.");

            // The double Value unwraps the Option and then the nullable long. It cannot fail here
            // because the null checks above have already thrown for any null.
            return new OffboardFees(baseFeeSat.Value!.Value!, fixedAdditionalVb.Value!.Value!, ppmExpiryTable.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="OffboardFees" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="offboardFees"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, OffboardFees offboardFees, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, offboardFees, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="OffboardFees" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="offboardFees"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, OffboardFees offboardFees, JsonSerializerOptions jsonSerializerOptions)
        {
            // Both integers are written as JSON numbers, and the table is passed to the serializer
            // with the same options that Read uses for it.
            writer.WriteNumber("base_fee_sat", offboardFees.BaseFeeSat);
            writer.WriteNumber("fixed_additional_vb", offboardFees.FixedAdditionalVb);
            writer.WritePropertyName("ppm_expiry_table");
            JsonSerializer.Serialize(writer, offboardFees.PpmExpiryTable, jsonSerializerOptions);
        }
    }
}
