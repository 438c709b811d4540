/*
 * Converts PpmExpiryFeeEntry to and from JSON. Read takes expiry_blocks_threshold as a 32-bit
 * integer and ppm as a 64-bit integer from the object's own keys. Both must be present and not
 * null before the entry is built. Write emits both as JSON numbers through WriteProperties, which
 * can also fill an object the caller has already opened.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A class for PpmExpiryFeeEntryJsonConverter
    /// </summary>
    public class PpmExpiryFeeEntryJsonConverter : JsonConverter<PpmExpiryFeeEntry>
    {
        /// <summary>
        /// Deserializes json to <see cref="PpmExpiryFeeEntry"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override PpmExpiryFeeEntry Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token, used to find this object's own keys and its matching
            // end.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Nullable locals let a JSON null be recorded as set-but-null, which the checks below
            // then reject.
            Option<int?> expiryBlocksThreshold = default;
            Option<long?> ppm = default;

            while (utf8JsonReader.Read())
            {
                // Nested closing tokens sit deeper, so only the object's own end stops the loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Keys exactly one level below the start are this object's. Keys inside nested
                // values are skipped.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == (utf8JsonReader.CurrentDepth - 1))
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves to the value token that the case below reads.
                    utf8JsonReader.Read();


                    switch (propertyName)
                    {
                        case "expiry_blocks_threshold":
                            // A number outside the Int32 range, or a non-number token, makes
                            // GetInt32 throw instead of truncating.
                            expiryBlocksThreshold = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "ppm":
                            // ppm is read as Int64. For example, 3000000000 fits here but would be
                            // too large for the int used by the threshold.
                            ppm = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        // Unknown keys are ignored, and a repeated key keeps its last value.
                        default:
                            break;
                    }
                }
            }

            // Both keys are required. A missing key throws before the null checks run.
            if (!expiryBlocksThreshold.IsSet)
                throw new JsonException("Property is required for class PpmExpiryFeeEntry: expiry_blocks_threshold.");

            if (!ppm.IsSet)
                throw new JsonException("Property is required for class PpmExpiryFeeEntry: ppm.");

            // For example, {"expiry_blocks_threshold": 10, "ppm": null} passes the required checks
            // and throws at the ppm check below.
            if (expiryBlocksThreshold.IsSet && expiryBlocksThreshold.Value == null)
                throw new JsonException("Property is not nullable for class PpmExpiryFeeEntry: expiry_blocks_threshold.");

            if (ppm.IsSet && ppm.Value == null)
                throw new JsonException("Property is not nullable for class PpmExpiryFeeEntry: ppm.");


            // Both values were proven non-null above, so unwrapping the nullables cannot fail.
            return new PpmExpiryFeeEntry(expiryBlocksThreshold.Value!.Value!, ppm.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="PpmExpiryFeeEntry"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="ppmExpiryFeeEntry"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, PpmExpiryFeeEntry ppmExpiryFeeEntry, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, ppmExpiryFeeEntry, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="PpmExpiryFeeEntry"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="ppmExpiryFeeEntry"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, PpmExpiryFeeEntry ppmExpiryFeeEntry, JsonSerializerOptions jsonSerializerOptions)
        {
            // Neither Read nor Write applies the non-negative rule in the model's Validate, so a
            // value such as -1 round-trips unchanged.
            writer.WriteNumber("expiry_blocks_threshold", ppmExpiryFeeEntry.ExpiryBlocksThreshold);

            writer.WriteNumber("ppm", ppmExpiryFeeEntry.Ppm);
        }
    }
}
