/*
 * Converts Send to and from a JSON object with one required string member "txid". Read scans only
 * the direct members of the container it starts on and keeps the last "txid" it meets. It rejects
 * input where that member is missing or null. Write wraps WriteProperties in an object's braces.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="Send" />
    /// </summary>
    public class SendJsonConverter : JsonConverter<Send>
    {
        /// <summary>
        /// Deserializes json to <see cref="Send" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override Send Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Recorded so the loop stops at the end token of this container and not at the end of
            // a nested value.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> txid = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names one level below the start token are direct members. Names inside
                // other members' nested values, or inside array elements when the input starts
                // with an array, are skipped.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "txid":
                            // A JSON null is stored as a set but null value, which the
                            // non-nullable check below turns into a JsonException. A number or
                            // other non-string token makes GetString throw.
                            txid = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Presence is checked before null, so {} reports the required-property error while
            // {"txid": null} reports the not-nullable one.
            if (!txid.IsSet)
                throw new JsonException("Property is required for class Send: txid.");

            if (txid.IsSet && txid.Value == null)
                throw new JsonException("Property is not nullable for class Send: txid.");

            return new Send(txid.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="Send" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="send"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, Send send, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, send, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="Send" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="send"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, Send send, JsonSerializerOptions jsonSerializerOptions)
        {
            // A null Txid is written as JSON null, which Read then rejects with the not-nullable
            // exception.
            writer.WriteString("txid", send.Txid);
        }
    }
}
