/*
 * Converts ArkInfo to and from JSON with System.Text.Json, mapping snake_case member names to the
 * ArkInfo constructor arguments and properties. Read walks the tokens of one value and records
 * each recognized top-level member in an Option, so an absent member and one present as null stay
 * distinguishable. It then rejects missing or null required values before calling the constructor.
 * Write opens an object and hands off to WriteProperties, which emits every required member on
 * each call and the optional tos_link and vtxo_lifetime according to their Option state. The
 * nested fees value goes through JsonSerializer in both directions, so the options decide its
 * shape.
 */
using System;
using Second.Elnevan.Client;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ArkInfo" />
    /// </summary>
    public class ArkInfoJsonConverter : JsonConverter<ArkInfo>
    {
        /// <summary>
        /// Deserializes json to <see cref="ArkInfo" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override ArkInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token anchors the loop below: the matching close token sits
            // at this same depth, and direct members of an object sit exactly one level deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Any other starting token, such as a bare number, string or null, fails at once with
            // a JsonException that carries no message.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();
            
            // Remembered so that the loop stops only on a close token of the same kind as the one
            // that opened the value.
            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each local starts as default, meaning not set. An assignment in the switch marks it
            // set even when the JSON value is null, which is how a missing member and an explicit
            // null produce different errors later.
            Option<FeeSchedule> fees = default;
            Option<int?> htlcExpiryDelta = default;
            Option<int?> htlcSendExpiryDelta = default;
            Option<bool?> lnReceiveAntiDosRequired = default;
            Option<string> mailboxPubkey = default;
            Option<int?> maxOffboardInputs = default;
            Option<int?> maxRoundParticipationOutputs = default;
            Option<int?> maxUserInvoiceCltvDelta = default;
            Option<long?> maxVtxoAmount = default;
            Option<int?> maxVtxoExitDepth = default;
            Option<long?> minBoardAmountSat = default;
            Option<int?> nbRoundNonces = default;
            Option<string> network = default;
            Option<long?> offboardFeerateSatPerKvb = default;
            Option<int?> requiredBoardConfirmations = default;
            Option<string> roundInterval = default;
            Option<string> serverPubkey = default;
            Option<int?> vtxoExitDelta = default;
            Option<int?> vtxoExpiryDelta = default;
            // tos_link and vtxo_lifetime are the two members with no presence check below. They go
            // to the constructor as Options, keeping whether they appeared at all.
            Option<string> tosLink = default;
            Option<int?> vtxoLifetime = default;

            while (utf8JsonReader.Read())
            {
                // Nested objects close at greater depths, so only the close token at the starting
                // depth ends the loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Requiring a depth one deeper than the start ignores names inside nested values
                // of unrecognized members. For example, in {"x":{"network":"a"}} the outer object
                // is at depth 0 and the inner network name at depth 2, so it is not taken as the
                // top-level network.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Advances from the member name to its value, so every case below reads the
                    // value token. For fees, that token is the StartObject which JsonSerializer
                    // consumes through its matching end.
                    utf8JsonReader.Read();

                    // A repeated member name overwrites the earlier Option, so the last occurrence
                    // wins.
                    switch (propertyName)
                    {
                        case "fees":
                            // JsonSerializer leaves the reader on the last token of the fees
                            // value, so the outer loop resumes after it without mistaking inner
                            // names for top-level ones. The null-forgiving operator only silences
                            // the compiler, so a JSON null here still reaches the nullability
                            // check below.
                            fees = new Option<FeeSchedule>(JsonSerializer.Deserialize<FeeSchedule>(ref utf8JsonReader, jsonSerializerOptions)!);
                            break;
                        case "htlc_expiry_delta":
                            // A JSON null becomes a set Option holding null. Any other token must
                            // be a number that fits in an int, otherwise GetInt32 throws; for
                            // example, 3000000000 does not fit.
                            htlcExpiryDelta = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "htlc_send_expiry_delta":
                            htlcSendExpiryDelta = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "ln_receive_anti_dos_required":
                            // GetBoolean accepts only the true and false literals, so a quoted
                            // "true" makes it throw.
                            lnReceiveAntiDosRequired = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        case "mailbox_pubkey":
                            // For a JSON null, GetString returns null despite the null-forgiving
                            // operator, and the nullability check rejects it later. A number or
                            // other non-string token makes GetString throw.
                            mailboxPubkey = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "max_offboard_inputs":
                            maxOffboardInputs = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "max_round_participation_outputs":
                            maxRoundParticipationOutputs = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "max_user_invoice_cltv_delta":
                            maxUserInvoiceCltvDelta = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "max_vtxo_amount":
                            // Amounts are read as 64-bit values, so 3000000000 is accepted here,
                            // unlike in the int-typed members.
                            maxVtxoAmount = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "max_vtxo_exit_depth":
                            maxVtxoExitDepth = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "min_board_amount_sat":
                            minBoardAmountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "nb_round_nonces":
                            nbRoundNonces = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "network":
                            network = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "offboard_feerate_sat_per_kvb":
                            offboardFeerateSatPerKvb = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "required_board_confirmations":
                            requiredBoardConfirmations = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "round_interval":
                            roundInterval = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "server_pubkey":
                            serverPubkey = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "vtxo_exit_delta":
                            vtxoExitDelta = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "vtxo_expiry_delta":
                            vtxoExpiryDelta = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "tos_link":
                            // tos_link is the only string stored without a later null check, so an
                            // explicit null reaches the model as a set Option holding null.
                            tosLink = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "vtxo_lifetime":
                            // vtxo_lifetime may be absent, but an explicit null is rejected by the
                            // nullability check below.
                            vtxoLifetime = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        // Unknown members are ignored. The outer loop steps over their value
                        // tokens, including any nested containers, because the depth test filters
                        // out their inner names.
                        default:
                            break;
                    }
                }
            }

            // All presence checks run before any nullability check. So an input that both omits
            // fees and sends a null htlc_expiry_delta reports fees as missing.
            if (!fees.IsSet)
                throw new JsonException("Property is required for class ArkInfo: fees.");
            
            if (!htlcExpiryDelta.IsSet)
                throw new JsonException("Property is required for class ArkInfo: htlc_expiry_delta.");
            
            if (!htlcSendExpiryDelta.IsSet)
                throw new JsonException("Property is required for class ArkInfo: htlc_send_expiry_delta.");
            
            if (!lnReceiveAntiDosRequired.IsSet)
                throw new JsonException("Property is required for class ArkInfo: ln_receive_anti_dos_required.");
            
            if (!mailboxPubkey.IsSet)
                throw new JsonException("Property is required for class ArkInfo: mailbox_pubkey.");
            
            if (!maxOffboardInputs.IsSet)
                throw new JsonException("Property is required for class ArkInfo: max_offboard_inputs.");
            
            if (!maxRoundParticipationOutputs.IsSet)
                throw new JsonException("Property is required for class ArkInfo: max_round_participation_outputs.");
            
            if (!maxUserInvoiceCltvDelta.IsSet)
                throw new JsonException("Property is required for class ArkInfo: max_user_invoice_cltv_delta.");
            
            if (!maxVtxoAmount.IsSet)
                throw new JsonException("Property is required for class ArkInfo: max_vtxo_amount.");
            
            if (!maxVtxoExitDepth.IsSet)
                throw new JsonException("Property is required for class ArkInfo: max_vtxo_exit_depth.");
            
            if (!minBoardAmountSat.IsSet)
                throw new JsonException("Property is required for class ArkInfo: min_board_amount_sat.");
            
            if (!nbRoundNonces.IsSet)
                throw new JsonException("Property is required for class ArkInfo: nb_round_nonces.");
            
            if (!network.IsSet)
                throw new JsonException("Property is required for class ArkInfo: network.");
            
            if (!offboardFeerateSatPerKvb.IsSet)
                throw new JsonException("Property is required for class ArkInfo: offboard_feerate_sat_per_kvb.");
            
            if (!requiredBoardConfirmations.IsSet)
                throw new JsonException("Property is required for class ArkInfo: required_board_confirmations.");
            
            if (!roundInterval.IsSet)
                throw new JsonException("Property is required for class ArkInfo: round_interval.");
            
            if (!serverPubkey.IsSet)
                throw new JsonException("Property is required for class ArkInfo: server_pubkey.");
            
            if (!vtxoExitDelta.IsSet)
                throw new JsonException("Property is required for class ArkInfo: vtxo_exit_delta.");
            
            if (!vtxoExpiryDelta.IsSet)
                throw new JsonException("Property is required for class ArkInfo: vtxo_expiry_delta.");

            // By this point every required Option is set, so only an explicit JSON null can fail
            // these checks.
            if (fees.IsSet && fees.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: fees.");
            
            if (htlcExpiryDelta.IsSet && htlcExpiryDelta.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: htlc_expiry_delta.");
            
            if (htlcSendExpiryDelta.IsSet && htlcSendExpiryDelta.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: htlc_send_expiry_delta.");
            
            if (lnReceiveAntiDosRequired.IsSet && lnReceiveAntiDosRequired.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: ln_receive_anti_dos_required.");
            
            if (mailboxPubkey.IsSet && mailboxPubkey.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: mailbox_pubkey.");
            
            if (maxOffboardInputs.IsSet && maxOffboardInputs.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: max_offboard_inputs.");
            
            if (maxRoundParticipationOutputs.IsSet && maxRoundParticipationOutputs.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: max_round_participation_outputs.");
            
            if (maxUserInvoiceCltvDelta.IsSet && maxUserInvoiceCltvDelta.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: max_user_invoice_cltv_delta.");
            
            if (maxVtxoAmount.IsSet && maxVtxoAmount.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: max_vtxo_amount.");
            
            if (maxVtxoExitDepth.IsSet && maxVtxoExitDepth.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: max_vtxo_exit_depth.");
            
            if (minBoardAmountSat.IsSet && minBoardAmountSat.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: min_board_amount_sat.");
            
            if (nbRoundNonces.IsSet && nbRoundNonces.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: nb_round_nonces.");
            
            // For example, {"network": null, ...} with every other required member valid passes
            // the presence check but stops here with the not-nullable message for network.
            if (network.IsSet && network.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: network.");
            
            if (offboardFeerateSatPerKvb.IsSet && offboardFeerateSatPerKvb.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: offboard_feerate_sat_per_kvb.");
            
            if (requiredBoardConfirmations.IsSet && requiredBoardConfirmations.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: required_board_confirmations.");
            
            if (roundInterval.IsSet && roundInterval.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: round_interval.");
            
            if (serverPubkey.IsSet && serverPubkey.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: server_pubkey.");
            
            if (vtxoExitDelta.IsSet && vtxoExitDelta.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: vtxo_exit_delta.");
            
            if (vtxoExpiryDelta.IsSet && vtxoExpiryDelta.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: vtxo_expiry_delta.");
            
            // vtxo_lifetime is checked for null only when present; when absent, its Option stays
            // unset and is passed on unchanged.
            if (vtxoLifetime.IsSet && vtxoLifetime.Value == null)
                throw new JsonException("Property is not nullable for class ArkInfo: vtxo_lifetime.");

            // Each required value is unwrapped from its Option and, for value types, from its
            // Nullable; the checks above ensure that none is null here. Arguments are positional,
            // so they must follow the constructor's parameter order. Swapping two same-typed
            // values, such as the two htlc deltas, would still compile but fill the wrong
            // properties.
            return new ArkInfo(fees.Value!, htlcExpiryDelta.Value!.Value!, htlcSendExpiryDelta.Value!.Value!, lnReceiveAntiDosRequired.Value!.Value!, mailboxPubkey.Value!, maxOffboardInputs.Value!.Value!, maxRoundParticipationOutputs.Value!.Value!, maxUserInvoiceCltvDelta.Value!.Value!, maxVtxoAmount.Value!.Value!, maxVtxoExitDepth.Value!.Value!, minBoardAmountSat.Value!.Value!, nbRoundNonces.Value!.Value!, network.Value!, offboardFeerateSatPerKvb.Value!.Value!, requiredBoardConfirmations.Value!.Value!, roundInterval.Value!, serverPubkey.Value!, vtxoExitDelta.Value!.Value!, vtxoExpiryDelta.Value!.Value!, tosLink, vtxoLifetime);
        }

        /// <summary>
        /// Serializes a <see cref="ArkInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="arkInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ArkInfo arkInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            // Write produces one complete JSON object: the braces are written here and the members
            // in WriteProperties.
            writer.WriteStartObject();

            // WriteProperties writes members only, so the writer must already have an object open.
            WriteProperties(writer, arkInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes a <see cref="ArkInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="arkInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ArkInfo arkInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            // This check runs before any member is written, so a set but null VtxoLifetime fails
            // without emitting any members.
            if (arkInfo.VtxoLifetimeOption.IsSet && arkInfo.VtxoLifetime == null)
                throw new JsonException("Cannot write null property ArkInfo.VtxoLifetime to non-nullable JSON property 'vtxo_lifetime'.");

            // fees is serialized with the same options that Read passes when deserializing it.
            writer.WritePropertyName("fees");
            JsonSerializer.Serialize(writer, arkInfo.Fees, jsonSerializerOptions);
            // Required members are written on every call, with no presence test and in a fixed
            // order. Read matches by name, so it does not depend on that order.
            writer.WriteNumber("htlc_expiry_delta", arkInfo.HtlcExpiryDelta);
            writer.WriteNumber("htlc_send_expiry_delta", arkInfo.HtlcSendExpiryDelta);
            writer.WriteBoolean("ln_receive_anti_dos_required", arkInfo.LnReceiveAntiDosRequired);
            writer.WriteString("mailbox_pubkey", arkInfo.MailboxPubkey);
            writer.WriteNumber("max_offboard_inputs", arkInfo.MaxOffboardInputs);
            writer.WriteNumber("max_round_participation_outputs", arkInfo.MaxRoundParticipationOutputs);
            writer.WriteNumber("max_user_invoice_cltv_delta", arkInfo.MaxUserInvoiceCltvDelta);
            // Amounts are written as 64-bit numbers, matching the GetInt64 reads.
            writer.WriteNumber("max_vtxo_amount", arkInfo.MaxVtxoAmount);
            writer.WriteNumber("max_vtxo_exit_depth", arkInfo.MaxVtxoExitDepth);
            writer.WriteNumber("min_board_amount_sat", arkInfo.MinBoardAmountSat);
            writer.WriteNumber("nb_round_nonces", arkInfo.NbRoundNonces);
            writer.WriteString("network", arkInfo.Network);
            writer.WriteNumber("offboard_feerate_sat_per_kvb", arkInfo.OffboardFeerateSatPerKvb);
            writer.WriteNumber("required_board_confirmations", arkInfo.RequiredBoardConfirmations);
            writer.WriteString("round_interval", arkInfo.RoundInterval);
            writer.WriteString("server_pubkey", arkInfo.ServerPubkey);
            writer.WriteNumber("vtxo_exit_delta", arkInfo.VtxoExitDelta);
            writer.WriteNumber("vtxo_expiry_delta", arkInfo.VtxoExpiryDelta);
            
            // tos_link has three outcomes: an unset Option omits the member, a set null writes an
            // explicit JSON null, and a set value writes the string.
            if (arkInfo.TosLinkOption.IsSet)
                if (arkInfo.TosLinkOption.Value != null)
                    writer.WriteString("tos_link", arkInfo.TosLink);
                else
                    writer.WriteNull("tos_link");

            // vtxo_lifetime is omitted when unset. When set, the null check at the top of this
            // method ensures the double unwrap holds a value.
            if (arkInfo.VtxoLifetimeOption.IsSet)
                writer.WriteNumber("vtxo_lifetime", arkInfo.VtxoLifetimeOption.Value!.Value);
        }
    }
}
