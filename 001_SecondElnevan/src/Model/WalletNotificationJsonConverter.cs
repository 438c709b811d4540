/*
 * Reads and writes WalletNotification as a single JSON object whose shape matches one of its
 * variant types. Read scans a copy of the reader and, at each top-level property, tries to
 * deserialize every variant from the value's opening token. It then walks the real reader to the
 * matching closing token so the caller resumes after this value, and returns the first variant
 * that came back non-null. Write opens one object and has each set variant's converter write its
 * fields into it, so variant fields are flattened into that object rather than nested.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="WalletNotification" />
    /// </summary>
    public class WalletNotificationJsonConverter : JsonConverter<WalletNotification>
    {
        /// <summary>
        /// Deserializes json to <see cref="WalletNotification" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override WalletNotification Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The closing token is found again at this depth, and direct properties sit one level
            // deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Only an object or array can open the value; a bare string, number or null is
            // rejected here.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            WalletNotificationOneOf? walletNotificationOneOf = null;
            WalletNotificationOneOf1? walletNotificationOneOf1 = null;
            WalletNotificationOneOf2? walletNotificationOneOf2 = null;

            // Utf8JsonReader is a struct, so this copies its position, and reading the copy leaves
            // the caller's reader on the opening token for the second pass.
            Utf8JsonReader utf8JsonReaderOneOf = utf8JsonReader;
            while (utf8JsonReaderOneOf.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                // Each direct property triggers a fresh round of attempts, and every attempt
                // copies the original reader, so it starts at the opening token and sees the whole
                // object. With several properties, later results overwrite earlier ones in the
                // locals.
                if (utf8JsonReaderOneOf.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReaderOneOf.CurrentDepth - 1)
                {
                    Utf8JsonReader utf8JsonReaderWalletNotificationOneOf = utf8JsonReader;
                    ClientUtils.TryDeserialize<WalletNotificationOneOf>(ref utf8JsonReaderWalletNotificationOneOf, jsonSerializerOptions, out walletNotificationOneOf);

                    Utf8JsonReader utf8JsonReaderWalletNotificationOneOf1 = utf8JsonReader;
                    ClientUtils.TryDeserialize<WalletNotificationOneOf1>(ref utf8JsonReaderWalletNotificationOneOf1, jsonSerializerOptions, out walletNotificationOneOf1);

                    Utf8JsonReader utf8JsonReaderWalletNotificationOneOf2 = utf8JsonReader;
                    ClientUtils.TryDeserialize<WalletNotificationOneOf2>(ref utf8JsonReaderWalletNotificationOneOf2, jsonSerializerOptions, out walletNotificationOneOf2);
                }
            }

            // This pass consumes the value on the caller's reader. Tokens inside nested values are
            // read but fail the depth tests, so the loop stops only at the matching closing token.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    // The name is read and discarded, and Read moves onto the value, which the
                    // loop then steps through.
                    utf8JsonReader.GetString();
                    utf8JsonReader.Read();
                }
            }

            // This order sets precedence: when more than one variant was deserialized,
            // WalletNotificationOneOf wins over OneOf1, which wins over OneOf2.
            if (walletNotificationOneOf != null)
                return new WalletNotification(walletNotificationOneOf);

            if (walletNotificationOneOf1 != null)
                return new WalletNotification(walletNotificationOneOf1);

            if (walletNotificationOneOf2 != null)
                return new WalletNotification(walletNotificationOneOf2);

            // An empty object or array also ends here, because it has no property to trigger any
            // attempt.
            throw new JsonException();
        }

        /// <summary>
        /// Serializes a <see cref="WalletNotification" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletNotification"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, WalletNotification walletNotification, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            if (walletNotification.WalletNotificationOneOf != null)
            {
                // First picks the first registered converter whose CanConvert accepts the
                // variant's runtime type, and the cast requires exactly this class. With none
                // registered, First throws InvalidOperationException; if a different class comes
                // first, the cast throws InvalidCastException.
                WalletNotificationOneOfJsonConverter walletNotificationOneOfJsonConverter = (WalletNotificationOneOfJsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(walletNotification.WalletNotificationOneOf.GetType()));
                // WriteProperties writes fields without braces, so they land inside the object
                // opened above. If several variants are set, all their fields go into this one
                // object.
                walletNotificationOneOfJsonConverter.WriteProperties(writer, walletNotification.WalletNotificationOneOf, jsonSerializerOptions);
            }

            if (walletNotification.WalletNotificationOneOf1 != null)
            {
                WalletNotificationOneOf1JsonConverter walletNotificationOneOf1JsonConverter = (WalletNotificationOneOf1JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(walletNotification.WalletNotificationOneOf1.GetType()));
                walletNotificationOneOf1JsonConverter.WriteProperties(writer, walletNotification.WalletNotificationOneOf1, jsonSerializerOptions);
            }

            if (walletNotification.WalletNotificationOneOf2 != null)
            {
                WalletNotificationOneOf2JsonConverter walletNotificationOneOf2JsonConverter = (WalletNotificationOneOf2JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(walletNotification.WalletNotificationOneOf2.GetType()));
                walletNotificationOneOf2JsonConverter.WriteProperties(writer, walletNotification.WalletNotificationOneOf2, jsonSerializerOptions);
            }

            // The wrapper's own WriteProperties has an empty body, so only variant fields appear,
            // and an empty object is written when no variant is set.
            WriteProperties(writer, walletNotification, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="WalletNotification" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletNotification"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, WalletNotification walletNotification, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
