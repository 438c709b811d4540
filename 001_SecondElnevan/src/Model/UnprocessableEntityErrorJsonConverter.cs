/*
 * Reads and writes UnprocessableEntityError as a JSON object whose single required key, "message",
 * must hold a string. Read scans the tokens at the object's own level and ignores every other key.
 * It then rejects a missing or null message before building the instance. Write and
 * WriteProperties split the braces from the body in the same way as the other model converters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="UnprocessableEntityError" />
    /// </summary>
    public class UnprocessableEntityErrorJsonConverter : JsonConverter<UnprocessableEntityError>
    {
        /// <summary>
        /// Deserializes json to <see cref="UnprocessableEntityError" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override UnprocessableEntityError Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // This depth is captured before any Read call, because every later depth test compares
            // against it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Any token other than an opening brace or bracket fails here, before any input is
            // consumed.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> message = default;

            while (utf8JsonReader.Read())
            {
                // Stops at the closing brace that returns to the starting depth, so the reader is
                // left on the last token of this value, as the serializer expects.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // A key counts only one level below the start, so a "message" key inside a nested
                // object is never taken as this object's message.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // This advances from the property name to its value. An unknown key's value is
                    // then stepped over by the loop's own Read calls.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "message":
                            // A later duplicate "message" replaces the earlier one, and a
                            // non-string value makes GetString throw instead of being coerced.
                            message = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // A body such as {} ends the loop with message still at its default, so
            // deserialization fails here with the key name in the text.
            if (message.IsSet == false)
                throw new JsonException("Property is required for class UnprocessableEntityError: message.");

            // {"message": null} passes the presence test above, because the option is set with a
            // null value, and it is rejected at this point.
            if (message.IsSet && message.Value == null)
                throw new JsonException("Property is not nullable for class UnprocessableEntityError: message.");

            // By this point message.Value has passed both checks, so the constructor never
            // receives null.
            return new UnprocessableEntityError(message.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="UnprocessableEntityError" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="unprocessableEntityError"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, UnprocessableEntityError unprocessableEntityError, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();
            WriteProperties(writer, unprocessableEntityError, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of  <see cref="UnprocessableEntityError" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="unprocessableEntityError"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, UnprocessableEntityError unprocessableEntityError, JsonSerializerOptions jsonSerializerOptions)
        {
            // The message is written as is, so the output always carries the key Read requires.
            writer.WriteString("message", unprocessableEntityError.Message);
        }
    }
}
