/*
 * Reads and writes VtxoStateInfoOneOf1 as a JSON object with a required "type" string and an
 * optional "movement_id" integer. Read collects the object's direct properties into Option
 * holders, then requires type and passes both holders to the model's constructor. Write frames the
 * object and lets WriteProperties emit the fields. Because Option tracks presence, a missing
 * movement_id stays missing and an explicit null stays null through a read followed by a write.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="VtxoStateInfoOneOf1" />
    /// </summary>
    public class VtxoStateInfoOneOf1JsonConverter : JsonConverter<VtxoStateInfoOneOf1>
    {
        /// <summary>
        /// Deserializes json to <see cref="VtxoStateInfoOneOf1" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override VtxoStateInfoOneOf1 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The loop stops at the closing token at this depth and takes only property names one
            // level below it, so properties of nested values are never read.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // An array start passes this check, but the names inside its items sit two levels
            // deeper, so type stays unset and the required check below throws.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<VtxoStateInfoOneOf1.TypeEnum?> type = default;
            Option<int?> movementId = default;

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
                        case "type":
                            // A JSON null leaves type unset, and any string other than
                            // "vtxo-state-info-one-of1" makes the lookup return null and throws
                            // JsonException.
                            string? typeRawValue = utf8JsonReader.GetString();
                            if (typeRawValue != null)
                                type = new Option<VtxoStateInfoOneOf1.TypeEnum?>(VtxoStateInfoOneOf1.TypeEnumFromStringOrDefault(typeRawValue) ?? throw new JsonException());
                            break;
                        case "movement_id":
                            // Null becomes a set Option holding null, unlike an absent key, which
                            // stays unset; for {"movement_id":7} it holds 7, and GetInt32 throws
                            // if the number does not fit an Int32.
                            movementId = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        // Unknown keys are skipped; the reader then walks through their values,
                        // whose inner names and closing tokens fail the depth tests.
                        default:
                            break;
                    }
                }
            }

            if (!type.IsSet)
                throw new JsonException("Property is required for class VtxoStateInfoOneOf1: type.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class VtxoStateInfoOneOf1: type.");

            return new VtxoStateInfoOneOf1(type.Value!.Value!, movementId);
        }

        /// <summary>
        /// Serializes a <see cref="VtxoStateInfoOneOf1" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="vtxoStateInfoOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, VtxoStateInfoOneOf1 vtxoStateInfoOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, vtxoStateInfoOneOf1, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="VtxoStateInfoOneOf1" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="vtxoStateInfoOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, VtxoStateInfoOneOf1 vtxoStateInfoOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            // Throws NotImplementedException for any Type value other than the enum's one member,
            // such as a cast integer.
            var typeRawValue = VtxoStateInfoOneOf1.TypeEnumToJsonValue(vtxoStateInfoOneOf1.Type);
            writer.WriteString("type", typeRawValue);
            // An unset Option omits the key, a set null writes JSON null, and a set number writes
            // that number.
            if (vtxoStateInfoOneOf1.MovementIdOption.IsSet)
                if (vtxoStateInfoOneOf1.MovementIdOption.Value != null)
                    writer.WriteNumber("movement_id", vtxoStateInfoOneOf1.MovementIdOption.Value!.Value);
                else
                    writer.WriteNull("movement_id");
        }
    }
}
