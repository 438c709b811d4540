/*
 * Converts ExitClaimAllRequest to and from JSON, keeping a required destination string and an
 * optional fee rate. Read gathers both direct properties of one object, fails when destination is
 * absent or null, and hands the fee rate over still wrapped in its option. WriteProperties then
 * writes fee_rate only when that option is set, so both an absent value and an explicit null
 * survive a read and write round trip.
 */
using System;
using Second.Elnevan.Client;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitClaimAllRequest" />
    /// </summary>
    public class ExitClaimAllRequestJsonConverter : JsonConverter<ExitClaimAllRequest>
    {
        /// <inheritdoc/>
        public override ExitClaimAllRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> destination = default;
            // Unlike destination, no check after the loop looks at this option, so a missing or
            // null fee rate is accepted.
            Option<long?> feeRate = default;

            while (utf8JsonReader.Read())
            {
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
                        case "destination":
                            destination = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "fee_rate":
                            // GetInt64 throws for non-numeric tokens and for values that do not
                            // fit a long. Negative values are accepted here and are reported only
                            // by the model's Validate.
                            feeRate = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!destination.IsSet)
                throw new JsonException("Property is required for class ExitClaimAllRequest: destination.");

            if (destination.IsSet && destination.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimAllRequest: destination.");

            // The option itself is passed, not its value, so the request can later tell an omitted
            // fee_rate from one sent as null.
            return new ExitClaimAllRequest(destination.Value!, feeRate);
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, ExitClaimAllRequest exitClaimAllRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitClaimAllRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <inheritdoc/>
        public void WriteProperties(Utf8JsonWriter writer, ExitClaimAllRequest exitClaimAllRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // A null Destination, which the public setter allows, is written by WriteString as a
            // JSON null.
            writer.WriteString("destination", exitClaimAllRequest.Destination);

            // Three cases: unset omits the property, set to null writes "fee_rate": null, and set
            // to a value such as 250 writes "fee_rate": 250.
            if (exitClaimAllRequest.FeeRateOption.IsSet)
                if (exitClaimAllRequest.FeeRateOption.Value != null)
                    writer.WriteNumber("fee_rate", exitClaimAllRequest.FeeRateOption.Value.Value);
                else
                    writer.WriteNull("fee_rate");
        }
    }
}
