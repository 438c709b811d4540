/*
 * Converts RefreshRequest to and from JSON as an object with one required, non-null string array
 * named vtxos. Read takes the direct vtxos property of the starting object through the serializer
 * and ignores other properties. It throws JsonException if vtxos is absent or null. Write emits
 * the list under the same name inside an object. A starting array never yields vtxos, so it always
 * fails the required check.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="RefreshRequest" />
    /// </summary>
    public class RefreshRequestJsonConverter : JsonConverter<RefreshRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="RefreshRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override RefreshRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Compared with later token depths to find the matching end and the direct properties
            // one level below.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Stays at its default, which the check after the loop treats as absent, unless vtxos
            // appears.
            Option<List<string>?> vtxos = default;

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
                        case "vtxos":
                            // Deserializing through the ref reader consumes the full array and
                            // stops on its closing bracket. A non-string element makes the
                            // serializer throw, and "vtxos": null stores a set null.
                            vtxos = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // A missing property and a null one give different messages. If vtxos occurs twice,
            // the later value has already replaced the earlier.
            if (!vtxos.IsSet)
                throw new JsonException("Property is required for class RefreshRequest: vtxos.");

            if (vtxos.IsSet && vtxos.Value == null)
                throw new JsonException("Property is not nullable for class RefreshRequest: vtxos.");

            return new RefreshRequest(vtxos.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="RefreshRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="refreshRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, RefreshRequest refreshRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, refreshRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="RefreshRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="refreshRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, RefreshRequest refreshRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // The name is written first so that the serializer's array output becomes its value;
            // an empty list is written as [].
            writer.WritePropertyName("vtxos");
            JsonSerializer.Serialize(writer, refreshRequest.Vtxos, jsonSerializerOptions);
        }
    }
}
