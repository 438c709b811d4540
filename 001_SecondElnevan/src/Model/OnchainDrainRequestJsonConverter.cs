/*
 * Converts between a JSON object holding one string key, destination, and OnchainDrainRequest.
 * Read scans the object's direct keys with the same depth-tracking loop as the other converters
 * here. It fails unless destination was present with a non-null string, and then builds the
 * request. Write emits that single key inside braces.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="OnchainDrainRequest" />
    /// </summary>
    public class OnchainDrainRequestJsonConverter : JsonConverter<OnchainDrainRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="OnchainDrainRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override OnchainDrainRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Only an object or array start is accepted; an array has no direct keys, so it ends
            // in the missing-destination error below.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Stays unset until the destination key is read, which lets the checks below tell a
            // missing key from a null one.
            Option<string?> destination = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Keys of nested objects have a greater depth and are skipped, so only a top-level
                // destination counts.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "destination":
                            // GetString returns null for a JSON null, and the ! affects only
                            // nullability analysis, so the null still reaches the holder and is
                            // rejected below; a number or boolean value makes GetString throw
                            // instead, and a repeated key keeps its last value.
                            destination = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // A body such as {} fails here with the required message, while {"destination":null}
            // passes this check and fails the next one.
            if (!destination.IsSet)
                throw new JsonException("Property is required for class OnchainDrainRequest: destination.");

            if (destination.IsSet && destination.Value == null)
                throw new JsonException("Property is not nullable for class OnchainDrainRequest: destination.");

            // Any non-null string is passed through unchanged; its content is not checked here.
            return new OnchainDrainRequest(destination.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="OnchainDrainRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="onchainDrainRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, OnchainDrainRequest onchainDrainRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, onchainDrainRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="OnchainDrainRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="onchainDrainRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, OnchainDrainRequest onchainDrainRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // Written under the same literal key that Read matches.
            writer.WriteString("destination", onchainDrainRequest.Destination);
        }
    }
}
