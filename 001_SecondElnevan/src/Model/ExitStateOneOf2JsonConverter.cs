/*
 * Converts ExitStateOneOf2 to and from a JSON object with the properties claimable_height,
 * confirmed_block, tip_height and type. Read walks the tokens of one object and keeps only the
 * properties one level below its start, storing each in an Option. It then rejects the input if
 * any property is missing or null, and only after that calls the constructor. Write emits the
 * object braces and leaves the four members to WriteProperties, which writes them in a fixed
 * order. The nested BlockRef goes through JsonSerializer with the caller's options in both
 * directions.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{

    /// <summary>
    /// A custom JSON converter for the ExitStateOneOf2
    /// </summary>
    public class ExitStateOneOf2JsonConverter : JsonConverter<ExitStateOneOf2>
    {
        /// <summary>
        /// The Read method.
        /// </summary>
        /// <param name="typeToConvert">The type to convert.</param>
        /// <param name="jsonSerializerOptions">An instance of JsonSerializerOptions.</param>
        public override ExitStateOneOf2 Read(ref Utf8JsonReader utf8JsonReader, System.Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. The loop uses it to find the matching end token and to
            // tell this object's own properties, which sit one level deeper, from those of nested
            // values.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The reader must be positioned on the value's first token, so a bare number or null
            // fails at once.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each Option starts as default. The checks after the loop use IsSet to tell a
            // property that never appeared from one that appeared as JSON null. A repeated
            // property overwrites the earlier one.
            Option<int?> claimableHeight = default;
            Option<BlockRef?> confirmedBlock = default;
            Option<int?> tipHeight = default;
            Option<ExitStateOneOf2.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                // Only the close of the starting object ends the read. The EndObject of a nested
                // value such as confirmed_block sits one level deeper and is passed over.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Property names inside nested or unknown values are deeper, so they fall through
                // here. Later loop passes consume their tokens, which is how the default case
                // skips them.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the property name onto its value, which the case below reads.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "claimable_height":
                            // A JSON null is kept as a set Option holding null, so the
                            // not-nullable check can report it. GetInt32 throws on a non-numeric
                            // token or on one outside the Int32 range. Example: 812 gives 812.
                            claimableHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "confirmed_block":
                            // Deserialize consumes the whole nested value and leaves the reader on
                            // its last token, so the next Read continues with the following
                            // property. A JSON null yields null here.
                            confirmedBlock = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "tip_height":
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "type":
                            // A JSON null gives null and leaves type unset, so it is reported as
                            // missing rather than as null. A string that
                            // TypeEnumFromStringOrDefault does not recognise throws a
                            // JsonException with no message.
                            string? typeRawValue = utf8JsonReader.GetString();
                            if (typeRawValue != null)
                            {
                                ExitStateOneOf2.TypeEnum? typeValue = ExitStateOneOf2.TypeEnumFromStringOrDefault(typeRawValue);
                                if (typeValue == null)
                                    throw new JsonException();
                                type = new Option<ExitStateOneOf2.TypeEnum?>(typeValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing-property checks run before the null checks. Example: an input that lacks
            // claimable_height and has a null tip_height reports claimable_height.
            if (!claimableHeight.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf2: claimable_height.");

            if (!confirmedBlock.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf2: confirmed_block.");

            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf2: tip_height.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf2: type.");

            // After the presence checks every Option is set, so only an explicit JSON null can
            // fail here.
            if (claimableHeight.IsSet && claimableHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf2: claimable_height.");

            if (confirmedBlock.IsSet && confirmedBlock.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf2: confirmed_block.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf2: tip_height.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf2: type.");

            // Both check groups have passed, so each Value is non-null and the nullable ints are
            // unwrapped with .Value.
            return new ExitStateOneOf2(claimableHeight.Value!.Value, confirmedBlock.Value!, tipHeight.Value!.Value, type.Value!.Value);
        }

        /// <summary>
        /// The Write method.
        /// </summary>
        /// <param name="writer">An instance of <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitStateOneOf2">The object to write.</param>
        /// <param name="jsonSerializerOptions">An instance of JsonSerializerOptions.</param>
        public override void Write(Utf8JsonWriter writer, ExitStateOneOf2 exitStateOneOf2, JsonSerializerOptions jsonSerializerOptions)
        {
            // WriteProperties writes members without braces, so it needs an object already opened
            // on the writer, as here.
            writer.WriteStartObject();

            WriteProperties(writer, exitStateOneOf2, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The WriteProperties method.
        /// </summary>
        /// <param name="writer">An instance of <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitStateOneOf2">The object to write.</param>
        /// <param name="jsonSerializerOptions">An instance of JsonSerializerOptions.</param>
        public void WriteProperties(Utf8JsonWriter writer, ExitStateOneOf2 exitStateOneOf2, JsonSerializerOptions jsonSerializerOptions)
        {
            // All four members are always written, in a fixed order. Read accepts them in any
            // order.
            writer.WriteNumber("claimable_height", exitStateOneOf2.ClaimableHeight);
            writer.WritePropertyName("confirmed_block");
            // The nested BlockRef is written with the same options that Read passes to
            // Deserialize.
            JsonSerializer.Serialize(writer, exitStateOneOf2.ConfirmedBlock, jsonSerializerOptions);
            writer.WriteNumber("tip_height", exitStateOneOf2.TipHeight);
            // The enum is written as the string TypeEnumToJsonValue returns, not as its number.
            var rawTypeValue = ExitStateOneOf2.TypeEnumToJsonValue(exitStateOneOf2.Type);
            writer.WriteString("type", rawTypeValue);
        }
    }
}
