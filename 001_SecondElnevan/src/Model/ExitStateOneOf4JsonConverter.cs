/*
 * Converts ExitStateOneOf4 to and from a JSON object with claim_txid, claimable_since, tip_height
 * and type, all required and none nullable. Read scans the direct properties of one object and
 * stores each in an Option. It then throws a JsonException naming the first absent property, and
 * after that the first null one, before building the instance. Write opens and closes the object,
 * and WriteProperties writes the four members in a fixed order. claimable_since is passed through
 * JsonSerializer with the caller's options.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{

    /// <summary>
    /// A custom JSON converter for the ExitStateOneOf4
    /// </summary>
    public class ExitStateOneOf4JsonConverter : JsonConverter<ExitStateOneOf4>
    {
        /// <summary>
        /// The Read method.
        /// </summary>
        /// <param name="typeToConvert">The type to convert.</param>
        /// <param name="jsonSerializerOptions">An instance of JsonSerializerOptions.</param>
        public override ExitStateOneOf4 Read(ref Utf8JsonReader utf8JsonReader, System.Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the start token. It marks both where this object ends and which property
            // names belong to it directly.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each Option starts as default. IsSet after the loop separates a property that never
            // appeared from one given as JSON null, and a repeated property keeps its last value.
            Option<string?> claimTxid = default;
            Option<BlockRef?> claimableSince = default;
            Option<int?> tipHeight = default;
            Option<ExitStateOneOf4.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                // Only the EndObject at the starting depth ends the read; the closing brace of
                // claimable_since is one level deeper.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names more than one level deep, inside nested or unrecognised values, are passed
                // over while the loop keeps reading through their tokens.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves onto the property's value.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "claim_txid":
                            // The ! suppresses only the nullable warning. A JSON null still stores
                            // null, which the not-nullable check below rejects, and a number or
                            // object token makes GetString throw.
                            claimTxid = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "claimable_since":
                            // Deserialize consumes the nested value and leaves the reader on its
                            // last token, so the loop's next Read moves past it.
                            claimableSince = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "tip_height":
                            // Example: 900 gives 900, while null gives a set Option holding null
                            // that is rejected later. A value beyond the Int32 range makes
                            // GetInt32 throw.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            if (typeRawValue != null)
                            {
                                // Only claim-in-progress maps to a value, and another string
                                // throws a JsonException. A JSON null leaves type unset, so it is
                                // reported as missing.
                                ExitStateOneOf4.TypeEnum? typeValue = ExitStateOneOf4.TypeEnumFromStringOrDefault(typeRawValue);
                                if (typeValue == null)
                                    throw new JsonException();
                                type = new Option<ExitStateOneOf4.TypeEnum?>(typeValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Presence checks run before the null checks, so absence is reported first.
            if (!claimTxid.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf4: claim_txid.");

            if (!claimableSince.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf4: claimable_since.");

            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf4: tip_height.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf4: type.");

            // By now each Option is set, so only an explicit JSON null can fail these checks.
            if (claimTxid.IsSet && claimTxid.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf4: claim_txid.");

            if (claimableSince.IsSet && claimableSince.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf4: claimable_since.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf4: tip_height.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf4: type.");

            // Both check groups have passed, so every Value is non-null and the unwraps hold.
            return new ExitStateOneOf4(claimTxid.Value!, claimableSince.Value!, tipHeight.Value!.Value, type.Value!.Value);
        }

        /// <summary>
        /// The Write method.
        /// </summary>
        /// <param name="writer">An instance of <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitStateOneOf4">The object to write.</param>
        /// <param name="jsonSerializerOptions">An instance of JsonSerializerOptions.</param>
        public override void Write(Utf8JsonWriter writer, ExitStateOneOf4 exitStateOneOf4, JsonSerializerOptions jsonSerializerOptions)
        {
            // The braces come from here. WriteProperties writes members only and relies on the
            // object already being open.
            writer.WriteStartObject();

            WriteProperties(writer, exitStateOneOf4, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The WriteProperties method.
        /// </summary>
        /// <param name="writer">An instance of <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitStateOneOf4">The object to write.</param>
        /// <param name="jsonSerializerOptions">An instance of JsonSerializerOptions.</param>
        public void WriteProperties(Utf8JsonWriter writer, ExitStateOneOf4 exitStateOneOf4, JsonSerializerOptions jsonSerializerOptions)
        {
            // Members are written in a fixed order, while Read accepts them in any order.
            writer.WriteString("claim_txid", exitStateOneOf4.ClaimTxid);
            writer.WritePropertyName("claimable_since");
            JsonSerializer.Serialize(writer, exitStateOneOf4.ClaimableSince, jsonSerializerOptions);
            writer.WriteNumber("tip_height", exitStateOneOf4.TipHeight);
            // Returns claim-in-progress, the only string Read accepts. Any other TypeEnum value
            // makes it throw NotImplementedException.
            var rawTypeValue = ExitStateOneOf4.TypeEnumToJsonValue(exitStateOneOf4.Type);
            writer.WriteString("type", rawTypeValue);
        }
    }
}
