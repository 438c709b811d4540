/*
 * Reads and writes ExitTxStatusOneOf1 as a JSON object with a "txids" array of strings and a
 * "type" string that must map to the class's TypeEnum. Read collects the object's direct members
 * into Option holders and rejects an unrecognised type string at once. After the closing token it
 * turns a missing or null member into a JsonException. Write wraps WriteProperties in braces, and
 * WriteProperties is public so a wrapping converter can emit these members inside its own object.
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
    /// A Json converter for type <see cref="ExitTxStatusOneOf1" />
    /// </summary>
    public class ExitTxStatusOneOf1JsonConverter : JsonConverter<ExitTxStatusOneOf1>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitTxStatusOneOf1" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitTxStatusOneOf1 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // This object's property names sit one level below this depth and its closing token
            // sits at this depth; anything deeper is skipped.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<List<string>?> txids = default;
            Option<ExitTxStatusOneOf1.TypeEnum?> type = default;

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
                        case "txids":
                            // The serializer consumes the whole array and leaves the reader on its
                            // closing bracket. [] gives an empty list and is accepted, while null
                            // gives a set Option holding null.
                            txids = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A JSON null for type leaves the Option unset, so
                            // {"txids":[],"type":null} fails with the required message rather than
                            // the not-nullable one.
                            if (typeRawValue != null)
                            {
                                ExitTxStatusOneOf1.TypeEnum? typeValue = ExitTxStatusOneOf1.TypeEnumFromStringOrDefault(typeRawValue);
                                // TypeEnumFromStringOrDefault signals an unknown string with null,
                                // which fails here with a JsonException that carries no message.
                                if (typeValue == null)
                                    throw new JsonException();

                                type = new Option<ExitTxStatusOneOf1.TypeEnum?>(typeValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Both members are required, and presence is checked for each before nullability, so a
            // missing member is reported before a null one.
            if (!txids.IsSet)
                throw new JsonException("Property is required for class ExitTxStatusOneOf1: txids.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitTxStatusOneOf1: type.");

            if (txids.IsSet && txids.Value == null)
                throw new JsonException("Property is not nullable for class ExitTxStatusOneOf1: txids.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitTxStatusOneOf1: type.");

            // type.Value is a nullable enum, so the second Value unwraps it; both levels have been
            // checked non-null above.
            return new ExitTxStatusOneOf1(txids.Value!, type.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ExitTxStatusOneOf1" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTxStatusOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitTxStatusOneOf1 exitTxStatusOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitTxStatusOneOf1, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitTxStatusOneOf1" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTxStatusOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitTxStatusOneOf1 exitTxStatusOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            // Members are written as txids, then type; TypeEnumToJsonValue turns the enum back
            // into its JSON string.
            writer.WritePropertyName("txids");
            JsonSerializer.Serialize(writer, exitTxStatusOneOf1.Txids, jsonSerializerOptions);
            var typeRawValue = ExitTxStatusOneOf1.TypeEnumToJsonValue(exitTxStatusOneOf1.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
