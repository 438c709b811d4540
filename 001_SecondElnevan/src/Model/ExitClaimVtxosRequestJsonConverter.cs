/*
 * Converts ExitClaimVtxosRequest to and from JSON with three members: a required destination
 * string, a required vtxos string array and an optional fee_rate integer. Read collects each
 * top-level member into an Option and fails if destination or vtxos is missing or null. It passes
 * fee_rate's Option straight to the constructor, so the request remembers whether fee_rate was
 * absent, null or a number. WriteProperties follows the same three cases when writing.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Custom JsonConverter for the <see cref="ExitClaimVtxosRequest"/> class
    /// </summary>
    public class ExitClaimVtxosRequestJsonConverter : JsonConverter<ExitClaimVtxosRequest>
    {
        /// <summary>
        /// The Reader
        /// </summary>
        /// <param name="utf8JsonReader">The <see cref="Utf8JsonReader"/></param>
        /// <param name="typeToConvert">The <see cref="Type"/></param>
        /// <param name="jsonSerializerOptions">The <see cref="JsonSerializerOptions"/></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitClaimVtxosRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // This start depth is used to find the value's own end token and its direct members.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException();
            }

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> destination = default;
            Option<List<string>?> vtxos = default;
            Option<long?> feeRate = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only direct members are read. Names inside nested values sit at a greater depth
                // and are skipped.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // This moves onto the value. Unknown members are left for the outer loop to
                    // walk past, and a repeated member overwrites the earlier one.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "destination":
                            destination = new Option<string?>(utf8JsonReader.GetString());
                            break;
                        case "vtxos":
                            // The serializer reads the whole array. A JSON null gives null, which
                            // is rejected below, and an element that is not a string makes it
                            // throw.
                            vtxos = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "fee_rate":
                            // GetInt64 throws on fractional or out-of-range numbers such as 1.5. A
                            // negative value is accepted here, and the model's Validate reports
                            // it.
                            feeRate = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        default:
                            break;
                    }
                }
            }

            // fee_rate has no checks here because it may be absent or null.
            if (!destination.IsSet)
                throw new JsonException("Property is required for class ExitClaimVtxosRequest: destination.");

            if (!vtxos.IsSet)
                throw new JsonException("Property is required for class ExitClaimVtxosRequest: vtxos.");

            if (destination.IsSet && destination.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimVtxosRequest: destination.");

            if (vtxos.IsSet && vtxos.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimVtxosRequest: vtxos.");

            // feeRate is passed as the Option itself, not its value, so an absent fee_rate stays
            // unset instead of becoming an explicit null.
            return new ExitClaimVtxosRequest(destination.Value!, vtxos.Value!, feeRate);
        }

        /// <summary>
        /// The Writer
        /// </summary>
        /// <param name="writer">The <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitClaimVtxosRequest">The <see cref="ExitClaimVtxosRequest"/></param>
        /// <param name="jsonSerializerOptions">The <see cref="JsonSerializerOptions"/></param>
        public override void Write(Utf8JsonWriter writer, ExitClaimVtxosRequest exitClaimVtxosRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitClaimVtxosRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The WriteProperties
        /// </summary>
        /// <param name="writer">The <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitClaimVtxosRequest">The <see cref="ExitClaimVtxosRequest"/></param>
        /// <param name="jsonSerializerOptions">The <see cref="JsonSerializerOptions"/></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitClaimVtxosRequest exitClaimVtxosRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("destination", exitClaimVtxosRequest.Destination);
            writer.WritePropertyName("vtxos");
            JsonSerializer.Serialize(writer, exitClaimVtxosRequest.Vtxos, jsonSerializerOptions);
            // The else belongs to the inner if. An unset FeeRateOption writes nothing, a set null
            // writes "fee_rate": null, and a set number such as 2000 writes "fee_rate": 2000. So
            // input without fee_rate is written back without it.
            if (exitClaimVtxosRequest.FeeRateOption.IsSet)
                if (exitClaimVtxosRequest.FeeRateOption.Value != null)
                    writer.WriteNumber("fee_rate", exitClaimVtxosRequest.FeeRateOption.Value!.Value);
                else
                    writer.WriteNull("fee_rate");
        }
    }
}
