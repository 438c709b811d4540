/*
 * Converts NwcConnectionListResponse to and from a JSON object with one required key, connections,
 * holding an array of NwcConnectionInfo. Read scans the starting object or array for that
 * top-level key and deserializes its array through JsonSerializer with the given options. It then
 * rejects a missing key or a null value. Write opens an object, writes the key and serializes the
 * list with the same options, so element handling depends on what those options supply for
 * NwcConnectionInfo.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="NwcConnectionListResponse" />
    /// </summary>
    public class NwcConnectionListResponseJsonConverter : JsonConverter<NwcConnectionListResponse>
    {
        /// <summary>
        /// Deserializes json to <see cref="NwcConnectionListResponse" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override NwcConnectionListResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The closing token has this depth, and the object's own keys are one level deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // A value that does not start with an object or array fails immediately.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            // Picks the stop token; with array input, no top-level key is seen and the required
            // check throws.
            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Default, absent Option until the connections key is read.
            Option<List<NwcConnectionInfo>?> connections = default;

            while (utf8JsonReader.Read())
            {
                // The depth test keeps the closing braces of list elements, which are deeper, from
                // ending the scan.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Matches only the array closer at the starting depth.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Keys inside the list's element objects are deeper and are skipped here.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves onto the value, normally StartArray, that Deserialize then consumes in
                    // full.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "connections":
                            // Each element is read by whatever NwcConnectionInfo handling the
                            // options supply. An empty array gives an empty list, which passes the
                            // checks; JSON null gives null, which is rejected below. A repeated
                            // key keeps the last list.
                            connections = new Option<List<NwcConnectionInfo>?>(JsonSerializer.Deserialize<List<NwcConnectionInfo>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            // Other keys are ignored, and the loop reads past their tokens.
                            break;
                    }
                }
            }

            // connections is required even when the list would be empty.
            if (!connections.IsSet)
                throw new JsonException("Property is required for class NwcConnectionListResponse: connections.");

            // A null list is rejected, while an empty one is accepted.
            if (connections.IsSet && connections.Value == null)
                throw new JsonException("Property is not nullable for class NwcConnectionListResponse: connections.");

            // Value! unwraps the Option; the checks above ensure the list is non-null.
            return new NwcConnectionListResponse(connections.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="NwcConnectionListResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="nwcConnectionListResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, NwcConnectionListResponse nwcConnectionListResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // Writes the pair into the object opened above.
            WriteProperties(writer, nwcConnectionListResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="NwcConnectionListResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="nwcConnectionListResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, NwcConnectionListResponse nwcConnectionListResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            // The name must be written before Serialize emits the array that serves as its value.
            writer.WritePropertyName("connections");
            // Element output depends on the converters in the options; an empty list is written as
            // [].
            JsonSerializer.Serialize(writer, nwcConnectionListResponse.Connections, jsonSerializerOptions);
        }
    }
}
