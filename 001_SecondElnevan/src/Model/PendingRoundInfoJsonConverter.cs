/*
 * Converts PendingRoundInfo to and from JSON with System.Text.Json. Read walks the tokens of one
 * object and stores each known top-level key in an Option local. Nested values such as
 * participation, state and status are handed back to JsonSerializer with the same options. Read
 * then checks which keys must be present and which may not be null before calling the constructor.
 * Write opens an object and delegates to WriteProperties, which a caller can also use on its own
 * to add these keys to an object it has already opened.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A class for PendingRoundInfoJsonConverter
    /// </summary>
    public class PendingRoundInfoJsonConverter : JsonConverter<PendingRoundInfo>
    {
        /// <summary>
        /// Deserializes json to <see cref="PendingRoundInfo"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override PendingRoundInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. The loop compares against it to tell this object's own
            // keys and closing token from those of nested values.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Any other starting token, such as a bare number or null, is rejected before anything
            // is read.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each local starts at default and is replaced only when its key is read. That lets
            // the IsSet checks below tell an absent key from a key whose value is null.
            Option<int?> id = default;
            Option<RoundParticipationInfo> participation = default;
            Option<RoundFlowState?> state = default;
            Option<RoundStatus> status = default;
            Option<string?> fundingTxHex = default;
            Option<string?> fundingTxid = default;
            Option<int?> scheduledHeight = default;
            Option<string?> unlockHash = default;

            while (utf8JsonReader.Read())
            {
                // Ends only at the closing token at the starting depth. Closing tokens of nested
                // objects sit deeper and pass through.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // When the value began as an array, reading stops at its matching end. An array
                // has no property names, so nothing gets set and the required checks below throw.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only keys one level below the start belong to this object. For an object that
                // opens at depth 0, its keys are at depth 1 and a nested object's keys are at
                // depth 2 and are skipped. This is also how values of unknown keys are walked past
                // token by token.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == (utf8JsonReader.CurrentDepth - 1))
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the key to its value, so each case reads the value token.
                    utf8JsonReader.Read();


                    // A key that appears twice keeps its last value, because each case overwrites
                    // its local.
                    switch (propertyName)
                    {
                        case "id":
                            // A JSON null is stored as a set Option holding null, so the
                            // not-nullable check below can reject it. Any other non-number token
                            // makes GetInt32 throw.
                            id = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "participation":
                            // JsonSerializer consumes the whole nested value and leaves the reader
                            // on its last token, so the loop's next Read moves past it.
                            participation = new Option<RoundParticipationInfo>(JsonSerializer.Deserialize<RoundParticipationInfo>(ref utf8JsonReader, jsonSerializerOptions)!);
                            break;
                        case "state":
                            state = new Option<RoundFlowState?>(JsonSerializer.Deserialize<RoundFlowState?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "status":
                            status = new Option<RoundStatus>(JsonSerializer.Deserialize<RoundStatus>(ref utf8JsonReader, jsonSerializerOptions)!);
                            break;
                        case "funding_tx_hex":
                            // GetString returns null for a JSON null, so funding_tx_hex can be set
                            // to null. It is optional and has no null check.
                            fundingTxHex = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "funding_txid":
                            fundingTxid = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "scheduled_height":
                            scheduledHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "unlock_hash":
                            unlockHash = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        // Unknown keys are ignored. Their value tokens are consumed by later
                        // passes of the loop.
                        default:
                            break;
                    }
                }
            }

            // funding_tx_hex and scheduled_height have no required check, so they may be absent.
            if (!id.IsSet)
                throw new JsonException("Property is required for class PendingRoundInfo: id.");

            if (!participation.IsSet)
                throw new JsonException("Property is required for class PendingRoundInfo: participation.");

            if (!state.IsSet)
                throw new JsonException("Property is required for class PendingRoundInfo: state.");

            if (!status.IsSet)
                throw new JsonException("Property is required for class PendingRoundInfo: status.");

            // funding_txid and unlock_hash must be present but have no not-nullable check, so an
            // explicit null reaches the constructor.
            if (!fundingTxid.IsSet)
                throw new JsonException("Property is required for class PendingRoundInfo: funding_txid.");

            if (!unlockHash.IsSet)
                throw new JsonException("Property is required for class PendingRoundInfo: unlock_hash.");

            // Presence and nullability are checked separately. For example, {"id": null, ...}
            // passes the required check above and throws here.
            if (id.IsSet && id.Value == null)
                throw new JsonException("Property is not nullable for class PendingRoundInfo: id.");

            if (participation.IsSet && participation.Value == null)
                throw new JsonException("Property is not nullable for class PendingRoundInfo: participation.");

            if (state.IsSet && state.Value == null)
                throw new JsonException("Property is not nullable for class PendingRoundInfo: state.");

            if (status.IsSet && status.Value == null)
                throw new JsonException("Property is not nullable for class PendingRoundInfo: status.");


            // The two optional fields are passed as their Option wrappers, so the model keeps
            // whether each was present. The required ones are unwrapped, and the nullable id and
            // state are reduced to plain values.
            return new PendingRoundInfo(id.Value!.Value!, participation.Value!, state.Value!.Value!, status.Value!, fundingTxHex, fundingTxid.Value!, scheduledHeight, unlockHash.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="PendingRoundInfo"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="pendingRoundInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, PendingRoundInfo pendingRoundInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, pendingRoundInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="PendingRoundInfo"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="pendingRoundInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, PendingRoundInfo pendingRoundInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("id", pendingRoundInfo.Id!);

            writer.WritePropertyName("participation");
            JsonSerializer.Serialize(writer, pendingRoundInfo.Participation, jsonSerializerOptions);
            // state is written as the string that RoundFlowStateValueConverter produces, not
            // through the serializer options.
            var stateRawValue = RoundFlowStateValueConverter.ToJsonValue(pendingRoundInfo.State);
            writer.WriteString("state", stateRawValue);


            writer.WritePropertyName("status");
            JsonSerializer.Serialize(writer, pendingRoundInfo.Status, jsonSerializerOptions);
            // An optional field is written only when its Option is set. A set-but-null value gives
            // an explicit null and an unset one omits the key, matching how Read stored them.
            if (pendingRoundInfo.FundingTxHexOption.IsSet)
            {
                if (pendingRoundInfo.FundingTxHexOption.Value != null)
                    writer.WriteString("funding_tx_hex", pendingRoundInfo.FundingTxHex);
                else
                    writer.WriteNull("funding_tx_hex");
            }

            // funding_txid is always written, as JSON null when the value is null; unlock_hash
            // below is handled the same way.
            if (pendingRoundInfo.FundingTxid != null)
                writer.WriteString("funding_txid", pendingRoundInfo.FundingTxid);
            else
                writer.WriteNull("funding_txid");

            if (pendingRoundInfo.ScheduledHeightOption.IsSet)
            {
                if (pendingRoundInfo.ScheduledHeightOption.Value != null)
                    writer.WriteNumber("scheduled_height", pendingRoundInfo.ScheduledHeightOption.Value!.Value);
                else
                    writer.WriteNull("scheduled_height");
            }

            if (pendingRoundInfo.UnlockHash != null)
                writer.WriteString("unlock_hash", pendingRoundInfo.UnlockHash);
            else
                writer.WriteNull("unlock_hash");
        }
    }
}
