/*
 * Turns VerifyMessageRequest into and out of a JSON object with required string keys "message" and
 * "signature" and optional string keys "address" and "pubkey". Read collects all four keys into
 * options, fails on a missing or null required key, and passes the two optional options to the
 * constructor unchanged. This lets the instance remember, for each optional key, whether it was
 * absent, null or a string. WriteProperties reads that state back, so an omitted optional key
 * stays omitted and an explicit null stays null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="VerifyMessageRequest" />
    /// </summary>
    public class VerifyMessageRequestJsonConverter : JsonConverter<VerifyMessageRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="VerifyMessageRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override VerifyMessageRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each key has its own option so that, once the loop ends, a key that was never seen
            // can be told apart from one seen with a null value.
            Option<string> message = default;
            Option<string> signature = default;
            Option<string> address = default;
            Option<string> pubkey = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only keys one level below the opening token count, so an "address" inside some
                // nested object cannot fill this request's address.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // This moves onto the value before the switch, so each case reads the value
                    // token rather than the property name.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "message":
                            message = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "signature":
                            signature = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "address":
                            // Address and pubkey accept a JSON null here, and no later check
                            // rejects it, unlike message and signature.
                            address = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "pubkey":
                            pubkey = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        // Keys not listed above are ignored. A nested object or array under such a
                        // key is passed over token by token, and its closing brackets do not end
                        // the loop because of the depth test.
                        default:
                            break;
                    }
                }
            }

            // Presence of both required keys is checked first, so {"message":"m"} fails on the
            // missing signature before the null checks run.
            if (message.IsSet == false)
                throw new JsonException("Property is required for class VerifyMessageRequest: message.");

            if (signature.IsSet == false)
                throw new JsonException("Property is required for class VerifyMessageRequest: signature.");

            // A key given as null gets past the presence checks, so null values are caught in this
            // second pair of checks.
            if (message.IsSet && message.Value == null)
                throw new JsonException("Property is not nullable for class VerifyMessageRequest: message.");

            if (signature.IsSet && signature.Value == null)
                throw new JsonException("Property is not nullable for class VerifyMessageRequest: signature.");

            // Address and pubkey go in as options, not values, so an absent key does not turn into
            // a set null inside the model.
            return new VerifyMessageRequest(message.Value!, signature.Value!, address, pubkey);
        }

        /// <summary>
        /// Serializes a <see cref="VerifyMessageRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="verifyMessageRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, VerifyMessageRequest verifyMessageRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();
            WriteProperties(writer, verifyMessageRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of  <see cref="VerifyMessageRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="verifyMessageRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, VerifyMessageRequest verifyMessageRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // Message and signature are always written, which keeps the output readable by Read
            // above.
            writer.WriteString("message", verifyMessageRequest.Message);

            writer.WriteString("signature", verifyMessageRequest.Signature);

            // The address key is omitted when the option was never set and written as null when it
            // was set to null. Without the outer test, an absent address would come out as
            // "address": null.
            if (verifyMessageRequest.AddressOption.IsSet)
                if (verifyMessageRequest.Address != null)
                    writer.WriteString("address", verifyMessageRequest.Address);
                else
                    writer.WriteNull("address");

            // Pubkey follows the same three-way rule as address, so both optional keys keep the
            // shape they had when read.
            if (verifyMessageRequest.PubkeyOption.IsSet)
                if (verifyMessageRequest.Pubkey != null)
                    writer.WriteString("pubkey", verifyMessageRequest.Pubkey);
                else
                    writer.WriteNull("pubkey");
        }
    }
}
