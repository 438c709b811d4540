/*
 * Converts EncodedVtxoResponse to and from JSON for System.Text.Json, handling a single required,
 * non-nullable string field named encoded. Read scans the top level of one object for that field
 * and throws unless it is present and non-null. Write wraps the field in an object through
 * WriteProperties.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A class for serializing and deserializing JSON to and from EncodedVtxoResponse
    /// </summary>
    public class EncodedVtxoResponseJsonConverter : JsonConverter<EncodedVtxoResponse>
    {

        /// <summary>
        /// Deserializes json to <see cref="EncodedVtxoResponse"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override EncodedVtxoResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The start depth identifies the closing token and places the object's own property
            // names one level below it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> encoded = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names directly in the starting object count, so an "encoded" key nested
                // inside some other property's value is skipped.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "encoded":
                            // A JSON null makes GetString return null, which is kept as a set
                            // option and rejected below; a number or boolean makes GetString throw
                            // InvalidOperationException.
                            encoded = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing and null fail with separate messages: an empty object fails here, while
            // {"encoded": null} passes this check and fails the next.
            if (encoded.IsSet == false)
                throw new JsonException("Property is required for class EncodedVtxoResponse: encoded.");

            if (encoded.IsSet && encoded.Value == null)
                throw new JsonException("Property is not nullable for class EncodedVtxoResponse: encoded.");

            // The two checks above guarantee a non-null string at this point.
            return new EncodedVtxoResponse(encoded.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="EncodedVtxoResponse"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="encodedVtxoResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, EncodedVtxoResponse encodedVtxoResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            // WriteProperties writes only the field itself, so the object is opened before that
            // call and closed after it.
            writer.WriteStartObject();

            WriteProperties(writer, encodedVtxoResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="EncodedVtxoResponse"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="encodedVtxoResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, EncodedVtxoResponse encodedVtxoResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("encoded", encodedVtxoResponse.Encoded);
        }
    }
}
