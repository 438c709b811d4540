/*
 * Converts ExitStateOneOf3 to and from JSON, with required claimable_since, tip_height and type
 * and an optional last_scanned_block. Read collects the direct properties of one object into
 * Options and requires the first three to be present and non-null. It hands the last_scanned_block
 * Option to the constructor unchanged. Write emits the braces, and WriteProperties writes the
 * required members, then last_scanned_block only when its Option is set, as JSON null when the
 * Option holds null. An absent property and an explicit null therefore stay distinct across a Read
 * and a Write.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Model
{

    /// <summary>
    /// A custom JSON converter for the ExitStateOneOf3
    /// </summary>
    public class ExitStateOneOf3JsonConverter : JsonConverter<ExitStateOneOf3>
    {
        /// <summary>
        /// The Read method.
        /// </summary>
        /// <param name="typeToConvert">The type to convert.</param>
        /// <param name="jsonSerializerOptions">An instance of JsonSerializerOptions.</param>
        public override ExitStateOneOf3 Read(ref Utf8JsonReader utf8JsonReader, System.Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; both the end-of-object test and the direct-property test
            // compare against it. Example: for a root object this is 0, its own property names are
            // at 1, and names inside claimable_since are at 2 and ignored.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Only an object or array start is accepted; any other token throws at once.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<BlockRef?> claimableSince = default;
            Option<int?> tipHeight = default;
            Option<ExitStateOneOf3.TypeEnum?> type = default;
            // Unlike the other three, this Option is never required or null-checked. Whatever
            // state it ends in goes straight to the constructor.
            Option<BlockRef?> lastScannedBlock = default;

            while (utf8JsonReader.Read())
            {
                // The closing brace of a nested BlockRef is one level deeper, so it does not end
                // the read.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names one level below the start belong to this object. Deeper names, inside
                // nested or unknown values, are read past by later loop passes.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Steps onto the value so that each case reads it directly.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "claimable_since":
                            // Deserialize reads the whole nested object and stops on its closing
                            // token, so the loop's next Read moves past it.
                            claimableSince = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "tip_height":
                            // A JSON null is kept as a set Option with null, so the later check
                            // names it as not nullable. GetInt32 throws on a non-numeric or
                            // out-of-range token.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            if (typeRawValue != null)
                            {
                                // Only the string claimable maps to a value, and any other string
                                // throws a JsonException. A JSON null leaves type unset, so it is
                                // reported as missing.
                                ExitStateOneOf3.TypeEnum? typeValue = ExitStateOneOf3.TypeEnumFromStringOrDefault(typeRawValue);
                                if (typeValue == null)
                                    throw new JsonException();
                                type = new Option<ExitStateOneOf3.TypeEnum?>(typeValue);
                            }
                            break;
                        case "last_scanned_block":
                            // A JSON null here yields a set Option holding null. Read accepts it,
                            // and Write later writes it back out as null.
                            lastScannedBlock = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Presence checks come first, so a missing property is reported before a null one.
            if (!claimableSince.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf3: claimable_since.");

            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf3: tip_height.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf3: type.");

            // Every required Option is set by now, so only an explicit JSON null fails these
            // checks.
            if (claimableSince.IsSet && claimableSince.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf3: claimable_since.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf3: tip_height.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf3: type.");

            // The three required Options are set and non-null, so the unwraps hold.
            // lastScannedBlock may be unset, set with null, or set with a value.
            return new ExitStateOneOf3(claimableSince.Value!, tipHeight.Value!.Value, type.Value!.Value!, lastScannedBlock);
        }

        /// <summary>
        /// The Write method.
        /// </summary>
        /// <param name="writer">An instance of <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitStateOneOf3">The object to write.</param>
        /// <param name="jsonSerializerOptions">An instance of JsonSerializerOptions.</param>
        public override void Write(Utf8JsonWriter writer, ExitStateOneOf3 exitStateOneOf3, JsonSerializerOptions jsonSerializerOptions)
        {
            // Write supplies only the braces; WriteProperties adds the members inside them.
            writer.WriteStartObject();

            WriteProperties(writer, exitStateOneOf3, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The WriteProperties method.
        /// </summary>
        /// <param name="writer">An instance of <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitStateOneOf3">The object to write.</param>
        /// <param name="jsonSerializerOptions">An instance of JsonSerializerOptions.</param>
        public void WriteProperties(Utf8JsonWriter writer, ExitStateOneOf3 exitStateOneOf3, JsonSerializerOptions jsonSerializerOptions)
        {
            // The three required members are always written, in the same order.
            writer.WritePropertyName("claimable_since");
            JsonSerializer.Serialize(writer, exitStateOneOf3.ClaimableSince, jsonSerializerOptions);
            writer.WriteNumber("tip_height", exitStateOneOf3.TipHeight);
            // Gives claimable for the single enum member. Any other TypeEnum value, such as one
            // cast from a number, makes it throw NotImplementedException.
            var rawTypeValue = ExitStateOneOf3.TypeEnumToJsonValue(exitStateOneOf3.Type);
            writer.WriteString("type", rawTypeValue);
            // An unset Option writes nothing, so an object read without last_scanned_block is
            // written without it.
            if (exitStateOneOf3.LastScannedBlockOption.IsSet)
            {
                if (exitStateOneOf3.LastScannedBlockOption.Value != null)
                {
                    writer.WritePropertyName("last_scanned_block");
                    JsonSerializer.Serialize(writer, exitStateOneOf3.LastScannedBlock, jsonSerializerOptions);
                }
                else
                {
                    // A set Option holding null writes an explicit JSON null, matching what Read
                    // kept.
                    writer.WriteNull("last_scanned_block");
                }
            }
        }
    }
}
