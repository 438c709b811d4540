/*
 * Converts SendOnchainFeeEstimateQuery to and from a JSON object with the required members
 * "address" (a string) and "amount_sat" (a 64-bit integer). Read collects both from the direct
 * members of its starting container into Option holders. It first checks that each one was
 * present, then that neither is null, and only then builds the object. Write emits address and
 * then amount_sat inside one object.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="SendOnchainFeeEstimateQuery" />
    /// </summary>
    public class SendOnchainFeeEstimateQueryJsonConverter : JsonConverter<SendOnchainFeeEstimateQuery>
    {
        /// <summary>
        /// Deserializes json to <see cref="SendOnchainFeeEstimateQuery" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override SendOnchainFeeEstimateQuery Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The start depth bounds the loop to this container, so closing tokens of nested
            // values do not end it early.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> address = default;
            Option<long?> amountSat = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Members are matched only one level below the start token, so a nested "address"
                // inside another member's value cannot overwrite the top-level one.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "address":
                            // A JSON null is kept as a set but null value and rejected after the
                            // loop. A non-string token makes GetString throw.
                            address = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "amount_sat":
                            // The null token is tested first because GetInt64 throws on it. A
                            // number that does not fit a long, such as 1.5 or 9223372036854775808,
                            // makes GetInt64 throw FormatException.
                            amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        default:
                            break;
                    }
                }
            }

            // All presence checks run before any null check, so {"address": null} reports the
            // missing amount_sat first, while {"address": null, "amount_sat": 1000} reports the
            // null address.
            if (!address.IsSet)
                throw new JsonException("Property is required for class SendOnchainFeeEstimateQuery: address.");

            if (!amountSat.IsSet)
                throw new JsonException("Property is required for class SendOnchainFeeEstimateQuery: amount_sat.");

            if (address.IsSet && address.Value == null)
                throw new JsonException("Property is not nullable for class SendOnchainFeeEstimateQuery: address.");

            if (amountSat.IsSet && amountSat.Value == null)
                throw new JsonException("Property is not nullable for class SendOnchainFeeEstimateQuery: amount_sat.");

            // Both values are known to be non-null here, so the long is unwrapped from its
            // nullable holder.
            return new SendOnchainFeeEstimateQuery(address.Value!, amountSat.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="SendOnchainFeeEstimateQuery" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="sendOnchainFeeEstimateQuery"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, SendOnchainFeeEstimateQuery sendOnchainFeeEstimateQuery, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, sendOnchainFeeEstimateQuery, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="SendOnchainFeeEstimateQuery" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="sendOnchainFeeEstimateQuery"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, SendOnchainFeeEstimateQuery sendOnchainFeeEstimateQuery, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("address", sendOnchainFeeEstimateQuery.Address);
            // Written as a plain JSON number, so an AmountSat of 1500 becomes "amount_sat":1500.
            writer.WriteNumber("amount_sat", sendOnchainFeeEstimateQuery.AmountSat);
        }
    }
}
