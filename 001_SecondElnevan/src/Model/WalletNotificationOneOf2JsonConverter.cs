/*
 * Converts WalletNotificationOneOf2 to and from JSON by reading and writing tokens directly with
 * System.Text.Json. Read walks the tokens of one object and picks out only the top-level "type"
 * string. It maps that string to the enum through the model's TypeEnumFromStringOrDefault and
 * builds the model from it. Write opens an object and hands the single field to WriteProperties,
 * which maps the enum back through TypeEnumToJsonValue. In both directions,
 * "wallet-notification-one-of2" is the only value accepted.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    public class WalletNotificationOneOf2JsonConverter : JsonConverter<WalletNotificationOneOf2>
    {
        public WalletNotificationOneOf2JsonConverter()
        {
        
        }
        /// <summary>
        /// Deserializes json to <see cref="WalletNotificationOneOf2"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override WalletNotificationOneOf2 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token: direct properties sit one level deeper, and the matching
            // closing token comes back to this depth.
            int currentDepth = utf8JsonReader.CurrentDepth;
        
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException();
            }
        
            JsonTokenType startingTokenType = utf8JsonReader.TokenType;
        
            Option<WalletNotificationOneOf2.TypeEnum?> type = default;
        
            while (utf8JsonReader.Read())
            {
                // Stops at the end token that closes the container Read started on; end tokens of
                // nested containers have a greater depth and are passed over.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only properties directly in this object are read. Names inside nested values of
                // unknown properties fail this depth test and are skipped, and unknown names fall
                // to the default case.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "type":
                            // GetString returns null for a JSON null, which leaves type unset so
                            // the required check below reports it; a non-string token makes
                            // GetString throw.
                            string? typeRawValue = utf8JsonReader.GetString();
                            if (typeRawValue != null)
                            {
                                // Any other string is rejected here instead of being defaulted. A
                                // repeated "type" property overwrites the earlier one.
                                WalletNotificationOneOf2.TypeEnum? typeRawValueEnumValue = WalletNotificationOneOf2.TypeEnumFromStringOrDefault(typeRawValue) ?? throw new JsonException();
                                type = new Option<WalletNotificationOneOf2.TypeEnum?>(typeRawValueEnumValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        
            if (!type.IsSet)
                throw new JsonException("Property is required for class WalletNotificationOneOf2: type.");
        
            if (type.IsSet)
            {
                if (type.Value == null)
                    throw new JsonException("Property is not nullable for class WalletNotificationOneOf2: type.");
            }
            // Reached only with type set and holding a non-null value, so both Value unwraps hold.
            return new WalletNotificationOneOf2(type.Value.Value);
        }

        /// <summary>
        /// Serializes a <see cref="WalletNotificationOneOf2"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletNotificationOneOf2"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, WalletNotificationOneOf2 walletNotificationOneOf2, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();
        
            // WriteProperties writes only the name/value pair, so the object must already be open,
            // as it is here.
            WriteProperties(writer, walletNotificationOneOf2, jsonSerializerOptions);
            writer.WriteEndObject();
        }
        
        /// <summary>
        /// Serializes the properties of <see cref="WalletNotificationOneOf2"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletNotificationOneOf2"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, WalletNotificationOneOf2 walletNotificationOneOf2, JsonSerializerOptions jsonSerializerOptions)
        {
            // Throws NotImplementedException for any enum value other than
            // WalletNotificationOneOf2, for example a Type holding the undefined value 0.
            var typeRawValue = WalletNotificationOneOf2.TypeEnumToJsonValue(walletNotificationOneOf2.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
