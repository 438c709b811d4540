/*
 * Maps a JSON object whose type string is the one accepted value to WalletNotificationOneOf and
 * back. Read walks the whole value to its matching closing token, so the reader ends past it, and
 * keeps only the type property. Write wraps the same single field that WriteProperties emits,
 * which the WalletNotification converter also calls to flatten this variant into its object.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="WalletNotificationOneOf" />
    /// </summary>
    public class WalletNotificationOneOfJsonConverter : JsonConverter<WalletNotificationOneOf>
    {
        /// <summary>
        /// Deserializes json to <see cref="WalletNotificationOneOf" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override WalletNotificationOneOf Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Both an object and an array are allowed to open the value; each is closed by its
            // matching token at the starting depth.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Only replaced when the type string is one the enum lookup accepts.
            Option<WalletNotificationOneOf.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // The depth test limits matching to direct properties; names inside nested values
                // are passed over.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Advances onto the property's value, so the switch below reads the value, not
                    // the name.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "type":
                            // A JSON null gives null here and type stays unset, while a non-string
                            // token makes GetString throw InvalidOperationException.
                            string? typeRawValue = utf8JsonReader.GetString();
                            // The match is an exact, case-sensitive comparison:
                            // "wallet-notification-one-of" gives TypeEnum.WalletNotificationOneOf,
                            // and "Wallet-Notification-One-Of" or "wallet-notification-one-of1"
                            // make the lookup return null and throw JsonException.
                            if (typeRawValue != null)
                                type = new Option<WalletNotificationOneOf.TypeEnum?>(WalletNotificationOneOf.TypeEnumFromStringOrDefault(typeRawValue) ?? throw new JsonException());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Reached when the object has no direct type property or its value was JSON null.
            if (!type.IsSet)
                throw new JsonException("Property is required for class WalletNotificationOneOf: type.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class WalletNotificationOneOf: type.");

            // The enum is unwrapped from the option and the nullable.
            return new WalletNotificationOneOf(type.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="WalletNotificationOneOf" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletNotificationOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, WalletNotificationOneOf walletNotificationOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // The braces come from here, and WriteProperties adds only the field, so the two
            // together give an object like {"type":"wallet-notification-one-of"}.
            WriteProperties(writer, walletNotificationOneOf, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="WalletNotificationOneOf" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletNotificationOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, WalletNotificationOneOf walletNotificationOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            // Throws NotImplementedException for any value outside the single declared member.
            var typeRawValue = WalletNotificationOneOf.TypeEnumToJsonValue(walletNotificationOneOf.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
