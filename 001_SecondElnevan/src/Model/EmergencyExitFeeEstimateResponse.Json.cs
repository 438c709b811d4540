/*
 * Converts EmergencyExitFeeEstimateResponse to and from JSON for System.Text.Json. Read gathers
 * six top-level snake_case fields into Option holders while walking the tokens. It then rejects
 * the payload unless every field is present and non-null, and only after that unwraps the fields
 * into the constructor. Write opens an object and lets WriteProperties write all six fields
 * unconditionally, since the model holds them as non-nullable values.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A class for serializing and deserializing JSON to and from EmergencyExitFeeEstimateResponse
    /// </summary>
    public class EmergencyExitFeeEstimateResponseJsonConverter : JsonConverter<EmergencyExitFeeEstimateResponse>
    {

        /// <summary>
        /// Deserializes json to <see cref="EmergencyExitFeeEstimateResponse"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override EmergencyExitFeeEstimateResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The start depth marks both where the matching end token will appear and that the
            // object's own property names sit exactly one level below it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each holder starts at default, which the checks after the loop treat as not set;
            // this is how a missing field is told apart from one sent as null.
            Option<long?> claimFeeSat = default;
            Option<long?> exitBroadcastFeeSat = default;
            Option<double?> feeRateSatPerVb = default;
            Option<bool?> fundable = default;
            Option<long?> totalFeeSat = default;
            Option<int?> txsToBroadcast = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // For an object opened at depth 0, its fields are names at depth 1; names nested
                // deeper inside an unknown property's value fail this test and are skipped. An
                // array start never matches, so every holder stays unset and the first required
                // check throws.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves onto the value token; if a field name appears twice, the later value
                    // overwrites the earlier one.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "claim_fee_sat":
                            // GetInt64 throws FormatException when the number has a fraction or
                            // does not fit a long, for example 1.5.
                            claimFeeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "exit_broadcast_fee_sat":
                            exitBroadcastFeeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "fee_rate_sat_per_vb":
                            feeRateSatPerVb = new Option<double?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (double?)null : utf8JsonReader.GetDouble());
                            break;
                        case "fundable":
                            // GetBoolean accepts only the true and false tokens; a quoted "true"
                            // throws InvalidOperationException.
                            fundable = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        case "total_fee_sat":
                            totalFeeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "txs_to_broadcast":
                            // The transaction count is read as int, so a value such as 3000000000,
                            // which exceeds int range, throws FormatException even though the fee
                            // fields would accept it.
                            txsToBroadcast = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        // Unknown fields are ignored without error.
                        default:
                            break;
                    }
                }
            }

            // All presence checks run before any null check. A body that omits txs_to_broadcast
            // and also sends "claim_fee_sat": null therefore fails with the required-property
            // message for txs_to_broadcast.
            if (claimFeeSat.IsSet == false)
                throw new JsonException("Property is required for class EmergencyExitFeeEstimateResponse: claim_fee_sat.");

            if (exitBroadcastFeeSat.IsSet == false)
                throw new JsonException("Property is required for class EmergencyExitFeeEstimateResponse: exit_broadcast_fee_sat.");

            if (feeRateSatPerVb.IsSet == false)
                throw new JsonException("Property is required for class EmergencyExitFeeEstimateResponse: fee_rate_sat_per_vb.");

            if (fundable.IsSet == false)
                throw new JsonException("Property is required for class EmergencyExitFeeEstimateResponse: fundable.");

            if (totalFeeSat.IsSet == false)
                throw new JsonException("Property is required for class EmergencyExitFeeEstimateResponse: total_fee_sat.");

            if (txsToBroadcast.IsSet == false)
                throw new JsonException("Property is required for class EmergencyExitFeeEstimateResponse: txs_to_broadcast.");

            // A field sent as JSON null is set but empty: "fundable": null passes the presence
            // check above and fails here.
            if (claimFeeSat.IsSet && claimFeeSat.Value == null)
                throw new JsonException("Property is not nullable for class EmergencyExitFeeEstimateResponse: claim_fee_sat.");

            if (exitBroadcastFeeSat.IsSet && exitBroadcastFeeSat.Value == null)
                throw new JsonException("Property is not nullable for class EmergencyExitFeeEstimateResponse: exit_broadcast_fee_sat.");

            if (feeRateSatPerVb.IsSet && feeRateSatPerVb.Value == null)
                throw new JsonException("Property is not nullable for class EmergencyExitFeeEstimateResponse: fee_rate_sat_per_vb.");

            if (fundable.IsSet && fundable.Value == null)
                throw new JsonException("Property is not nullable for class EmergencyExitFeeEstimateResponse: fundable.");

            if (totalFeeSat.IsSet && totalFeeSat.Value == null)
                throw new JsonException("Property is not nullable for class EmergencyExitFeeEstimateResponse: total_fee_sat.");

            if (txsToBroadcast.IsSet && txsToBroadcast.Value == null)
                throw new JsonException("Property is not nullable for class EmergencyExitFeeEstimateResponse: txs_to_broadcast.");

            // The double unwrap cannot fail, because the checks above proved every option set and
            // non-null. No range check is made here, so a negative fee such as -5 is accepted; the
            // non-negative rules live in the model's Validate.
            return new EmergencyExitFeeEstimateResponse(claimFeeSat.Value.Value, exitBroadcastFeeSat.Value.Value, feeRateSatPerVb.Value.Value, fundable.Value.Value, totalFeeSat.Value.Value, txsToBroadcast.Value.Value);
        }

        /// <summary>
        /// Serializes a <see cref="EmergencyExitFeeEstimateResponse"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="emergencyExitFeeEstimateResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, EmergencyExitFeeEstimateResponse emergencyExitFeeEstimateResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            // WriteProperties writes only the name/value pairs, so the surrounding object is
            // opened and closed here.
            writer.WriteStartObject();

            WriteProperties(writer, emergencyExitFeeEstimateResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="EmergencyExitFeeEstimateResponse"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="emergencyExitFeeEstimateResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, EmergencyExitFeeEstimateResponse emergencyExitFeeEstimateResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            // No set or null tests are needed, because every property is a value type; all six
            // fields are always written, in this fixed order.
            writer.WriteNumber("claim_fee_sat", emergencyExitFeeEstimateResponse.ClaimFeeSat);
            writer.WriteNumber("exit_broadcast_fee_sat", emergencyExitFeeEstimateResponse.ExitBroadcastFeeSat);
            writer.WriteNumber("fee_rate_sat_per_vb", emergencyExitFeeEstimateResponse.FeeRateSatPerVb);
            writer.WriteBoolean("fundable", emergencyExitFeeEstimateResponse.Fundable);
            writer.WriteNumber("total_fee_sat", emergencyExitFeeEstimateResponse.TotalFeeSat);
            writer.WriteNumber("txs_to_broadcast", emergencyExitFeeEstimateResponse.TxsToBroadcast);
        }
    }
}
