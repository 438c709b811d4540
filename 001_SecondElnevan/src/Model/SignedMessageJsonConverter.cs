/*
 * Converts a SignedMessage to and from a JSON object holding four string fields: message,
 * message_hash, pubkey and signature. Read walks the reader token by token and keeps each known
 * top-level field in its own Option slot, skipping other keys. It builds the object only when all
 * four are present and non-null. Write opens and closes the object and leaves the fields to
 * WriteProperties, which is public so a caller that has already opened an object can place these
 * fields inside it.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="SignedMessage" />
    /// </summary>
    public class SignedMessageJsonConverter : JsonConverter<SignedMessage>
    {
        /// <summary>
        /// Deserializes json to <see cref="SignedMessage" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override SignedMessage Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token marks this object's level: its own keys sit one level
            // deeper and its closing token at the same depth, which is how nested values are told
            // apart from top-level ones.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Any other starting token, such as a bare string or null, is rejected with an empty
            // JsonException before anything is read.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each slot stays at its default until its key is met, so the IsSet checks after the
            // loop can tell a missing key from one whose value was JSON null.
            Option<string?> message = default;
            Option<string?> messageHash = default;
            Option<string?> pubkey = default;
            Option<string?> signature = default;

            while (utf8JsonReader.Read())
            {
                // Ending only on the closing token at the starting depth keeps the loop from
                // stopping at the end of a nested object inside an unknown field.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // An array start is accepted, but its elements lie a level deeper, so no key
                // passes the depth test below and the required check for message then throws.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves onto the value so GetString reads it; a JSON null yields null, which
                    // the non-null checks later reject, while a number or object here makes
                    // GetString throw.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "message":
                            // A repeated key overwrites the earlier value, so the last occurrence
                            // wins.
                            message = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "message_hash":
                            messageHash = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "pubkey":
                            pubkey = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "signature":
                            signature = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // All presence checks run before any null check, so input missing message_hash with
            // message set to null reports the missing message_hash first.
            if (!message.IsSet)
                throw new JsonException("Property is required for class SignedMessage: message.");

            if (!messageHash.IsSet)
                throw new JsonException("Property is required for class SignedMessage: message_hash.");

            if (!pubkey.IsSet)
                throw new JsonException("Property is required for class SignedMessage: pubkey.");

            if (!signature.IsSet)
                throw new JsonException("Property is required for class SignedMessage: signature.");

            if (message.IsSet && message.Value == null)
                throw new JsonException("Property is not nullable for class SignedMessage: message.");

            if (messageHash.IsSet && messageHash.Value == null)
                throw new JsonException("Property is not nullable for class SignedMessage: message_hash.");

            if (pubkey.IsSet && pubkey.Value == null)
                throw new JsonException("Property is not nullable for class SignedMessage: pubkey.");

            if (signature.IsSet && signature.Value == null)
                throw new JsonException("Property is not nullable for class SignedMessage: signature.");

            return new SignedMessage(message.Value!, messageHash.Value!, pubkey.Value!, signature.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="SignedMessage" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="signedMessage"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, SignedMessage signedMessage, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, signedMessage, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="SignedMessage" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="signedMessage"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, SignedMessage signedMessage, JsonSerializerOptions jsonSerializerOptions)
        {
            // Fields are written in this fixed order, whatever order they had when read.
            writer.WriteString("message", signedMessage.Message);
            writer.WriteString("message_hash", signedMessage.MessageHash);
            writer.WriteString("pubkey", signedMessage.Pubkey);
            writer.WriteString("signature", signedMessage.Signature);
        }
    }
}
