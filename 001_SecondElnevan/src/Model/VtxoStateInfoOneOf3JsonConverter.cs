/*
 * Reads and writes VtxoStateInfoOneOf3 as a JSON object with a required "type" string and an
 * optional "movement_id" integer. Read stores the object's direct properties in Option holders,
 * then requires type and hands both holders to the model's constructor. Write wraps
 * WriteProperties in an object's opening and closing tokens. Because Option tracks whether a value
 * was present, a missing movement_id stays missing and an explicit null stays null across a read
 * and a write.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="VtxoStateInfoOneOf3" />
    /// </summary>
    public class VtxoStateInfoOneOf3JsonConverter : JsonConverter<VtxoStateInfoOneOf3>
    {
        /// <summary>
        /// Deserializes json to <see cref="VtxoStateInfoOneOf3" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override VtxoStateInfoOneOf3 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The loop breaks on the closing token at this depth and only reads property names
            // exactly one level below, so properties of nested values are skipped.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // An array start also passes, but the names inside its items sit two levels down, so
            // type remains unset and the required check below throws.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<VtxoStateInfoOneOf3.TypeEnum?> type = default;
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
                            // "vtxo-state-info-one-of3" makes the lookup return null and throws
                            // JsonException.
                            string? typeRawValue = utf8JsonReader.GetString();
                            if (typeRawValue != null)
                                type = new Option<VtxoStateInfoOneOf3.TypeEnum?>(VtxoStateInfoOneOf3.TypeEnumFromStringOrDefault(typeRawValue) ?? throw new JsonException());
                            break;
                        case "movement_id":
                            // Null is stored as a set Option holding null, distinct from an absent
                            // key, which stays unset; {"movement_id":3} gives a set 3, and
                            // GetInt32 throws if the number does not fit an Int32.
                            movementId = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        // Unknown keys are dropped; the reader then steps through their values,
                        // whose inner names and closing tokens fail the depth tests.
                        default:
                            break;
                    }
                }
            }

            if (!type.IsSet)
                throw new JsonException("Property is required for class VtxoStateInfoOneOf3: type.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class VtxoStateInfoOneOf3: type.");

            return new VtxoStateInfoOneOf3(type.Value!.Value!, movementId);
        }

        /// <summary>
        /// Serializes a <see cref="VtxoStateInfoOneOf3" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="vtxoStateInfoOneOf3"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, VtxoStateInfoOneOf3 vtxoStateInfoOneOf3, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, vtxoStateInfoOneOf3, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="VtxoStateInfoOneOf3" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="vtxoStateInfoOneOf3"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, VtxoStateInfoOneOf3 vtxoStateInfoOneOf3, JsonSerializerOptions jsonSerializerOptions)
        {
            // Throws NotImplementedException when Type is anything other than the enum's single
            // member, such as a cast integer.
            var typeRawValue = VtxoStateInfoOneOf3.TypeEnumToJsonValue(vtxoStateInfoOneOf3.Type);
            writer.WriteString("type", typeRawValue);
            // An unset Option omits the key, a set null writes JSON null, and a set number writes
            // that number.
            if (vtxoStateInfoOneOf3.MovementIdOption.IsSet)
                if (vtxoStateInfoOneOf3.MovementIdOption.Value != null)
                    writer.WriteNumber("movement_id", vtxoStateInfoOneOf3.MovementIdOption.Value!.Value);
                else
                    writer.WriteNull("movement_id");
        }
    }
}
