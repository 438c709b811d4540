/*
 * Turns JSON into a Bip321UriRequest and back, keeping the four optional fields (amount_sat,
 * label, message, onchain) in Option wrappers so that an absent field, an explicit null and a real
 * value stay distinct. Read walks the object's top-level properties once and passes the collected
 * Options to the constructor. Write opens an object and hands off to WriteProperties, which writes
 * only the Options that are set. No field is required, so an empty object yields a request with
 * every Option left at its default.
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
    /// A Json converter for type <see cref="Bip321UriRequest" />
    /// </summary>
    public class Bip321UriRequestJsonConverter : JsonConverter<Bip321UriRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="Bip321UriRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override Bip321UriRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token marks where the value ends and which property names
            // belong to it, because top-level names sit one level deeper. For input at depth 0,
            // "label" is at depth 1, while a name inside a nested object is at depth 2 and is
            // ignored.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each field starts at its default Option and only a property actually found replaces
            // it, so missing fields reach the constructor unset.
            Option<long?> amountSat = default;
            Option<string?> label = default;
            Option<string?> message = default;
            Option<bool?> onchain = default;

            while (utf8JsonReader.Read())
            {
                // Stops at the end token that matches the opening one, which leaves the reader
                // where the serializer expects it after a converter returns; nested end tokens
                // fail the depth test.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "amount_sat":
                            // A JSON null becomes a set Option holding null; any other token must
                            // be a number that fits in a long, or GetInt64 throws.
                            amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "label":
                            // GetString returns null for a JSON null token, so an explicit null
                            // gives a set Option with a null value; a non-string token makes it
                            // throw.
                            label = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "message":
                            message = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "onchain":
                            onchain = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        // Unknown properties are skipped. If their value is an object or array,
                        // the loop walks through its tokens without acting, since their names fail
                        // the depth test.
                        default:
                            break;
                    }
                }
            }

            return new Bip321UriRequest(amountSat, label, message, onchain);
        }

        /// <summary>
        /// Serializes a <see cref="Bip321UriRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bip321UriRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, Bip321UriRequest bip321UriRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, bip321UriRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="Bip321UriRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bip321UriRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, Bip321UriRequest bip321UriRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // Each field is written only when its Option is set. A set value is written as is, a
            // set null becomes a JSON null, and an unset field is left out. For example,
            // amount_sat set to 1500 with everything else unset writes {"amount_sat":1500}.
            if (bip321UriRequest.AmountSatOption.IsSet)
                if (bip321UriRequest.AmountSatOption.Value != null)
                    writer.WriteNumber("amount_sat", bip321UriRequest.AmountSatOption.Value!.Value);
                else
                    writer.WriteNull("amount_sat");

            if (bip321UriRequest.LabelOption.IsSet)
                if (bip321UriRequest.LabelOption.Value != null)
                    writer.WriteString("label", bip321UriRequest.Label);
                else
                    writer.WriteNull("label");

            if (bip321UriRequest.MessageOption.IsSet)
                if (bip321UriRequest.MessageOption.Value != null)
                    writer.WriteString("message", bip321UriRequest.Message);
                else
                    writer.WriteNull("message");

            if (bip321UriRequest.OnchainOption.IsSet)
                if (bip321UriRequest.OnchainOption.Value != null)
                    writer.WriteBoolean("onchain", bip321UriRequest.OnchainOption.Value!.Value);
                else
                    writer.WriteNull("onchain");
        }
    }
}
