/*
 * Converts SendOnchainRequest to and from JSON by hand, using the wire names amount_sat and
 * destination. Read walks the tokens of one object and keeps its direct properties in Option
 * holders, so a missing key can be told apart from an explicit null. It rejects either case for
 * both fields before calling the constructor. Write opens an object and hands the fields to
 * WriteProperties, which always emits both.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="SendOnchainRequest" />
    /// </summary>
    public class SendOnchainRequestJsonConverter : JsonConverter<SendOnchainRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="SendOnchainRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override SendOnchainRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the loop compares against it to find the matching
            // closing token and to pick out only first-level property names.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<long?> amountSat = default;
            Option<string?> destination = default;

            while (utf8JsonReader.Read())
            {
                // Breaking only at the closing token of the same depth leaves the reader on that
                // token, so closing tokens of nested values inside unknown properties do not end
                // the loop early.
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
                            // A JSON null is kept as a set-but-null value, so it fails the
                            // nullability check rather than the required check. GetInt64 throws
                            // for a non-number token or a number outside the long range. A
                            // repeated key overwrites the earlier value.
                            amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "destination":
                            // GetString returns null for a JSON null token, which the check below
                            // rejects; the ! only silences the compiler.
                            destination = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing-key checks run before the null checks, so {"destination":"x"} reports
            // amount_sat as required.
            if (!amountSat.IsSet)
                throw new JsonException("Property is required for class SendOnchainRequest: amount_sat.");

            if (!destination.IsSet)
                throw new JsonException("Property is required for class SendOnchainRequest: destination.");

            if (amountSat.IsSet && amountSat.Value == null)
                throw new JsonException("Property is not nullable for class SendOnchainRequest: amount_sat.");

            if (destination.IsSet && destination.Value == null)
                throw new JsonException("Property is not nullable for class SendOnchainRequest: destination.");

            // Both values are proven set and non-null here, so unwrapping the nullable long cannot
            // fail.
            return new SendOnchainRequest(amountSat.Value!.Value!, destination.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="SendOnchainRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="sendOnchainRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, SendOnchainRequest sendOnchainRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, sendOnchainRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="SendOnchainRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="sendOnchainRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, SendOnchainRequest sendOnchainRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // Both fields are written unconditionally; a null Destination becomes a JSON null,
            // which Read in this class would then reject.
            writer.WriteNumber("amount_sat", sendOnchainRequest.AmountSat);
            writer.WriteString("destination", sendOnchainRequest.Destination);
        }
    }
}
