/*
 * Reads and writes ExitStateOneOf5 as a JSON object with the properties block, tip_height, txid
 * and type. Read walks the tokens of one value and puts each top-level property it knows into an
 * Option holder, skipping any other names. It then throws a JsonException unless all four
 * properties appeared with non-null values, and only then calls the constructor. Write opens an
 * object, lets WriteProperties emit the four properties in a fixed order, and closes it, while
 * Read accepts them in any order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitStateOneOf5" />
    /// </summary>
    public class ExitStateOneOf5JsonConverter : JsonConverter<ExitStateOneOf5>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitStateOneOf5" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitStateOneOf5 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token is the reference for the whole loop: the closing
            // token at this same depth ends the value, and property names one level deeper are the
            // object's own.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Only an object or array start is accepted; a string, number or null at this position
            // throws at once.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each holder stays at its default until its property name is met; a property that
            // appears twice is replaced, so the last occurrence wins.
            Option<BlockRef?> block = default;
            Option<int?> tipHeight = default;
            Option<string?> txid = default;
            Option<ExitStateOneOf5.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the name to its value, so every case below starts on the value
                    // token.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "block":
                            // Deserialize consumes the whole nested value and leaves the reader on
                            // its closing token, which lies deeper than currentDepth and so does
                            // not end the loop.
                            block = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "tip_height":
                            // A JSON null is kept as null here and rejected later as not nullable;
                            // GetInt32 throws for a string, a fraction or a number outside the int
                            // range such as 3000000000.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "txid":
                            // A JSON null comes back from GetString as null despite the ! and is
                            // caught by the nullability check below.
                            txid = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A null type leaves the holder unset, so it is reported as missing
                            // rather than as null.
                            if (typeRawValue != null)
                            {
                                ExitStateOneOf5.TypeEnum? typeValue = ExitStateOneOf5.TypeEnumFromStringOrDefault(typeRawValue);
                                // A string that matches no member of TypeEnum fails with a
                                // JsonException carrying no message.
                                if (typeValue == null)
                                    throw new JsonException();

                                type = new Option<ExitStateOneOf5.TypeEnum?>(typeValue);
                            }
                            break;
                        // Unknown properties are skipped; if their value is an object or array,
                        // the loop reads through its tokens, which lie deeper and match neither
                        // check.
                        default:
                            break;
                    }
                }
            }

            // Presence is checked for all four properties before any null check, so a missing
            // property is reported first.
            if (!block.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf5: block.");

            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf5: tip_height.");

            if (!txid.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf5: txid.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitStateOneOf5: type.");

            if (block.IsSet && block.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf5: block.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf5: tip_height.");

            if (txid.IsSet && txid.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf5: txid.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf5: type.");

            // After the checks every value is present and non-null, so the ! operators and .Value
            // on the nullable int and enum cannot meet null.
            return new ExitStateOneOf5(block.Value!, tipHeight.Value!.Value, txid.Value!, type.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ExitStateOneOf5" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStateOneOf5"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitStateOneOf5 exitStateOneOf5, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // WriteProperties writes only name and value pairs, so the object must be opened
            // before it and closed after it.
            WriteProperties(writer, exitStateOneOf5, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitStateOneOf5" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStateOneOf5"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitStateOneOf5 exitStateOneOf5, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("block");
            // The block is written through the serializer with the same options, so any converter
            // registered there for BlockRef is used.
            JsonSerializer.Serialize(writer, exitStateOneOf5.Block, jsonSerializerOptions);
            writer.WriteNumber("tip_height", exitStateOneOf5.TipHeight);
            writer.WriteString("txid", exitStateOneOf5.Txid);
            // The enum is written as its JSON string form, not as its number.
            var typeRawValue = ExitStateOneOf5.TypeEnumToJsonValue(exitStateOneOf5.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
