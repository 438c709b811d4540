/*
 * Converts CreateWalletResponse to and from a JSON object holding one required string, "message".
 * Read walks the tokens of one object, keeps the top-level "message" value and passes over
 * everything else, then throws JsonException if that key was absent or null. Write opens the
 * object and hands off to WriteProperties, which emits only the member, so the braces come from
 * Write alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="CreateWalletResponse" />
    /// </summary>
    public class CreateWalletResponseJsonConverter : JsonConverter<CreateWalletResponse>
    {
        /// <summary>
        /// Deserializes json to <see cref="CreateWalletResponse" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override CreateWalletResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token: only an end token back at this depth ends the loop, and
            // only property names exactly one level deeper are read, so keys inside nested values
            // are skipped.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Reading must start on an opening token; a scalar or a null fails here with a
            // JsonException that has no message. An array start is accepted but never yields a
            // "message" key, so it ends in the required-property error below.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> message = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the name onto its value; for an unlisted key the value's inner
                    // tokens are then passed over by the depth tests.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "message":
                            // GetString returns null for a JSON null, which the not-nullable check
                            // reports; a number or other non-string token makes GetString throw. A
                            // repeated key overwrites the earlier value.
                            message = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Presence is checked before nullness, so {} and {"message":null} give different
            // messages.
            if (!message.IsSet)
                throw new JsonException("Property is required for class CreateWalletResponse: message.");

            if (message.IsSet && message.Value == null)
                throw new JsonException("Property is not nullable for class CreateWalletResponse: message.");

            return new CreateWalletResponse(message.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="CreateWalletResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="createWalletResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, CreateWalletResponse createWalletResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, createWalletResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="CreateWalletResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="createWalletResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, CreateWalletResponse createWalletResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            // A null Message is written as a JSON null, which Read would then reject.
            writer.WriteString("message", createWalletResponse.Message);
        }
    }
}
