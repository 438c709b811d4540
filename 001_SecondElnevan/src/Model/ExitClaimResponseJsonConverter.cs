/*
 * Converts ExitClaimResponse to and from a JSON object with one string member, message. Read scans
 * the object for message at its top level, requires it to be present and non-null, and builds the
 * model from it. Write wraps WriteProperties in an object.
 */
#nullable enable

using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Custom JsonConverter for the <see cref="ExitClaimResponse"/> class
    /// </summary>
    public class ExitClaimResponseJsonConverter : JsonConverter<ExitClaimResponse>
    {
        /// <summary>
        /// The Reader
        /// </summary>
        /// <param name="utf8JsonReader">The <see cref="Utf8JsonReader"/></param>
        /// <param name="typeToConvert">The <see cref="Type"/></param>
        /// <param name="jsonSerializerOptions">The <see cref="JsonSerializerOptions"/></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitClaimResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // This start depth is used to find the matching end token and the names at the top
            // level.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Anything other than the start of an object or array, such as a bare string, throws a
            // JsonException with no message.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException();
            }

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> message = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names at deeper levels are ignored. In {"data":{"message":"x"}} the nested
                // message does not count, so the read fails with message missing.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // This moves onto the value. An unknown member falls to default, and the outer
                    // loop consumes any nested tokens it has.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "message":
                            // GetString throws if the value is a number, an object or any other
                            // non-string token. A JSON null yields null, which the check below
                            // rejects. If message appears twice, the last value is kept.
                            message = new Option<string?>(utf8JsonReader.GetString());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing is checked before null, so the two cases give different messages.
            if (!message.IsSet)
                throw new JsonException("Property is required for class ExitClaimResponse: message.");

            if (message.IsSet && message.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimResponse: message.");

            return new ExitClaimResponse(message.Value!);
        }

        /// <summary>
        /// The Writer
        /// </summary>
        /// <param name="writer">The <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitClaimResponse">The <see cref="ExitClaimResponse"/></param>
        /// <param name="jsonSerializerOptions">The <see cref="JsonSerializerOptions"/></param>
        public override void Write(Utf8JsonWriter writer, ExitClaimResponse exitClaimResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitClaimResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The WriteProperties
        /// </summary>
        /// <param name="writer">The <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitClaimResponse">The <see cref="ExitClaimResponse"/></param>
        /// <param name="jsonSerializerOptions">The <see cref="JsonSerializerOptions"/></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitClaimResponse exitClaimResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            // There is no null handling here: a null Message is written as a JSON null literal.
            writer.WriteString("message", exitClaimResponse.Message);
        }
    }
}
