/*
 * Maps a JSON object that carries one accepted type string to WalletNotificationOneOf1 and back.
 * Read scans direct properties up to the matching closing token, keeps only type, and rejects the
 * object when type is missing, null or any other string. WriteProperties is public so the
 * WalletNotification converter can write this field into its own object.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="WalletNotificationOneOf1" />
    /// </summary>
    public class WalletNotificationOneOf1JsonConverter : JsonConverter<WalletNotificationOneOf1>
    {
        /// <summary>
        /// Deserializes json to <see cref="WalletNotificationOneOf1" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override WalletNotificationOneOf1 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The check runs before any token is consumed, so a scalar value fails at once.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Stays in its initial state unless an accepted type string is read.
            Option<WalletNotificationOneOf1.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names one level below the opening token count, so a type nested inside
                // another property's value is ignored.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves onto the value. An unknown property with an object value is then read
                    // through token by token and skipped by the depth test.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "type":
                            // GetString returns null for a JSON null, which leaves type unset and
                            // leads to the required-property error; a number or boolean makes
                            // GetString throw InvalidOperationException.
                            string? typeRawValue = utf8JsonReader.GetString();
                            // For example, "wallet-notification-one-of1" maps to
                            // TypeEnum.WalletNotificationOneOf1, while
                            // "wallet-notification-one-of" gives null and the ?? throws
                            // JsonException. A repeated type overwrites the earlier one.
                            if (typeRawValue != null)
                                type = new Option<WalletNotificationOneOf1.TypeEnum?>(WalletNotificationOneOf1.TypeEnumFromStringOrDefault(typeRawValue) ?? throw new JsonException());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Covers both an absent type property and one whose value is JSON null.
            if (!type.IsSet)
                throw new JsonException("Property is required for class WalletNotificationOneOf1: type.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class WalletNotificationOneOf1: type.");

            // The outer Value is the nullable enum and the inner Value the enum itself, which the
            // checks above guarantee is present.
            return new WalletNotificationOneOf1(type.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="WalletNotificationOneOf1" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletNotificationOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, WalletNotificationOneOf1 walletNotificationOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, walletNotificationOneOf1, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="WalletNotificationOneOf1" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletNotificationOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, WalletNotificationOneOf1 walletNotificationOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            // Throws NotImplementedException for any enum value other than the single declared
            // member, such as one cast from an integer.
            var typeRawValue = WalletNotificationOneOf1.TypeEnumToJsonValue(walletNotificationOneOf1.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
