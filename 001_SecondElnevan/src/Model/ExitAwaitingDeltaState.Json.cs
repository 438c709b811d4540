/*
 * Converts ExitAwaitingDeltaState to and from JSON for System.Text.Json. Read collects two integer
 * heights and a nested BlockRef from the top level of one object and throws unless all three are
 * present and non-null. It hands the BlockRef to the serializer with the same options, both when
 * reading and when writing. As a result, whatever converter those options hold for BlockRef
 * decides the shape of confirmed_block.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A class for serializing and deserializing JSON to and from ExitAwaitingDeltaState
    /// </summary>
    public class ExitAwaitingDeltaStateJsonConverter : JsonConverter<ExitAwaitingDeltaState>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitAwaitingDeltaState"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitAwaitingDeltaState Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The start depth locates the closing token and puts this object's own property names
            // one level below it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<int?> claimableHeight = default;
            Option<BlockRef?> confirmedBlock = default;
            Option<int?> tipHeight = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names inside a nested value, such as any within confirmed_block, sit at least
                // two levels below the start and fail this test, so they can never overwrite the
                // heights.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "claimable_height":
                            // GetInt32 throws FormatException for a number outside int range, such
                            // as 2147483648, or for one with a fraction, such as 1.5.
                            claimableHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "confirmed_block":
                            // Deserialize consumes the whole nested value and leaves the reader on
                            // its last token, so the loop's next Read resumes at the following
                            // property. A nested value that comes back as null is kept as
                            // set-but-null and rejected below.
                            confirmedBlock = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "tip_height":
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Presence is checked for all three fields before nullness, so a missing field is
            // reported ahead of any null one.
            if (claimableHeight.IsSet == false)
                throw new JsonException("Property is required for class ExitAwaitingDeltaState: claimable_height.");

            if (confirmedBlock.IsSet == false)
                throw new JsonException("Property is required for class ExitAwaitingDeltaState: confirmed_block.");

            if (tipHeight.IsSet == false)
                throw new JsonException("Property is required for class ExitAwaitingDeltaState: tip_height.");

            if (claimableHeight.IsSet && claimableHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitAwaitingDeltaState: claimable_height.");

            if (confirmedBlock.IsSet && confirmedBlock.Value == null)
                throw new JsonException("Property is not nullable for class ExitAwaitingDeltaState: confirmed_block.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitAwaitingDeltaState: tip_height.");

            // Every value is known to be non-null after the checks. The heights are not
            // range-checked here, so a negative tip_height is accepted and only the model's
            // Validate flags it.
            return new ExitAwaitingDeltaState(claimableHeight.Value!.Value, confirmedBlock.Value!, tipHeight.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ExitAwaitingDeltaState"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitAwaitingDeltaState"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitAwaitingDeltaState exitAwaitingDeltaState, JsonSerializerOptions jsonSerializerOptions)
        {
            // The object must be opened before WriteProperties writes its name/value pairs and
            // closed afterwards.
            writer.WriteStartObject();

            WriteProperties(writer, exitAwaitingDeltaState, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitAwaitingDeltaState"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitAwaitingDeltaState"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitAwaitingDeltaState exitAwaitingDeltaState, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("claimable_height", exitAwaitingDeltaState.ClaimableHeight);
            // The name must be written before Serialize so that the nested BlockRef becomes this
            // property's value inside the open object.
            writer.WritePropertyName("confirmed_block");
            JsonSerializer.Serialize(writer, exitAwaitingDeltaState.ConfirmedBlock, jsonSerializerOptions);
            writer.WriteNumber("tip_height", exitAwaitingDeltaState.TipHeight);
        }
    }
}
