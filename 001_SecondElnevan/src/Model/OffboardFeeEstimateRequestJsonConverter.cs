/*
 * Reads and writes the JSON form of OffboardFeeEstimateRequest by hand with a streaming reader and
 * writer. Read walks the tokens of one object, picks out the top-level "address" and "vtxo_ids"
 * values and ignores any other member. It then rejects the input if either value is missing or
 * null, and only after that builds the object. Write opens and closes the object and leaves the
 * members to WriteProperties, which emits the same two names that Read looks for.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="OffboardFeeEstimateRequest" />
    /// </summary>
    public class OffboardFeeEstimateRequestJsonConverter : JsonConverter<OffboardFeeEstimateRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="OffboardFeeEstimateRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override OffboardFeeEstimateRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token anchors the loop: a member of this object sits
            // exactly one level deeper, and the closing token that ends the loop comes back to
            // this same depth.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> address = default;
            Option<List<string>?> vtxoIds = default;

            // Each pass advances one token. Tokens inside nested values, such as the value of an
            // unknown member, are read through and skipped because their depth does not match. A
            // repeated member overwrites the earlier one, so the last value wins.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Steps from the property name onto its value, which the switch below
                    // consumes.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "address":
                            // A JSON null stores a null value that the checks below reject. A
                            // number or any other non-string token makes GetString throw
                            // InvalidOperationException.
                            address = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "vtxo_ids":
                            // Deserialize consumes the whole array and leaves the reader on its
                            // closing bracket, so the loop's next Read resumes after it. A JSON
                            // null yields a null list.
                            vtxoIds = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // All presence checks run before any null check. For example, {"vtxo_ids": null}
            // reports the missing address first.
            if (!address.IsSet)
                throw new JsonException("Property is required for class OffboardFeeEstimateRequest: address.");

            if (!vtxoIds.IsSet)
                throw new JsonException("Property is required for class OffboardFeeEstimateRequest: vtxo_ids.");

            if (address.IsSet && address.Value == null)
                throw new JsonException("Property is not nullable for class OffboardFeeEstimateRequest: address.");

            if (vtxoIds.IsSet && vtxoIds.Value == null)
                throw new JsonException("Property is not nullable for class OffboardFeeEstimateRequest: vtxo_ids.");

            return new OffboardFeeEstimateRequest(address.Value!, vtxoIds.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="OffboardFeeEstimateRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="offboardFeeEstimateRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, OffboardFeeEstimateRequest offboardFeeEstimateRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, offboardFeeEstimateRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="OffboardFeeEstimateRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="offboardFeeEstimateRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, OffboardFeeEstimateRequest offboardFeeEstimateRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // WriteProperties writes only the name/value pairs and no braces, so it needs an
            // object already open on the writer, as Write provides.
            writer.WriteString("address", offboardFeeEstimateRequest.Address);
            writer.WritePropertyName("vtxo_ids");
            JsonSerializer.Serialize(writer, offboardFeeEstimateRequest.VtxoIds, jsonSerializerOptions);
        }
    }
}
