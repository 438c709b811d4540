/*
 * Converts a TipResponse to and from a JSON object with one required integer field, tip_height.
 * Read scans the object's top-level keys, ignores all but tip_height, and throws unless that key
 * is present with a non-null number. Write emits the object through WriteProperties, which writes
 * just the number.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="TipResponse" />
    /// </summary>
    public class TipResponseJsonConverter : JsonConverter<TipResponse>
    {
        /// <summary>
        /// Deserializes json to <see cref="TipResponse" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override TipResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token: keys of this object are one level deeper and its closing
            // token is at this depth, which separates them from tokens of nested values.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<int?> tipHeight = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Keys inside nested values fail this depth test and are passed over.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "tip_height":
                            // A JSON null is kept as a set but null slot so the check below can
                            // report it as not nullable; any other token goes to GetInt32, which
                            // throws for strings and throws a FormatException for numbers outside
                            // the int range, such as 3000000000.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        default:
                            break;
                    }
                }
            }

            // A missing key and a null value give different messages: {} fails here, while
            // {"tip_height": null} fails on the next check.
            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class TipResponse: tip_height.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class TipResponse: tip_height.");

            // The first Value unwraps the Option and the second the nullable int, both already
            // proven set and non-null above.
            return new TipResponse(tipHeight.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="TipResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="tipResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, TipResponse tipResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, tipResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="TipResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="tipResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, TipResponse tipResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("tip_height", tipResponse.TipHeight);
        }
    }
}
