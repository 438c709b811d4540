/*
 * Reads and writes WalletVtxoInfo JSON by hand with System.Text.Json. Read walks one object and
 * stores each of the ten known top-level properties in an Option slot. It then fails with
 * JsonException unless all nine required fields are present and non-null; exit_depth is the only
 * optional field and is handed to the constructor as its Option. The nested state value goes
 * through JsonSerializer with the caller's options in both directions. Write opens and closes the
 * object around WriteProperties, which emits every required field and emits exit_depth only when
 * its Option is set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    public class WalletVtxoInfoJsonConverter : JsonConverter<WalletVtxoInfo>
    {
        public WalletVtxoInfoJsonConverter()
        {
        
        }
        /// <summary>
        /// Deserializes json to <see cref="WalletVtxoInfo"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override WalletVtxoInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the start token: direct members of the object are one level deeper, and its
            // closing token comes back to this depth.
            int currentDepth = utf8JsonReader.CurrentDepth;
        
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                // Read must start on an object or array start token; anything else, such as a bare
                // string, is rejected with a plain JsonException.
                throw new JsonException();
            }
        
            JsonTokenType startingTokenType = utf8JsonReader.TokenType;
        
            // Slots stay at default until their property appears, and IsSet then tells a missing
            // field from one sent as JSON null. A repeated property overwrites the earlier value.
            Option<long?> amountSat = default;
            Option<string?> chainAnchor = default;
            Option<int?> exitDelta = default;
            Option<int?> expiryHeight = default;
            Option<string?> id = default;
            Option<string?> policyType = default;
            Option<string?> serverPubkey = default;
            Option<string?> userPubkey = default;
            Option<VtxoStateInfo?> state = default;
            Option<int?> exitDepth = default;
        
            while (utf8JsonReader.Read())
            {
                // Stops at the end token of the starting container; end tokens of nested values
                // have a greater depth and do not stop the loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only direct members match. Property names inside nested values, such as those of
                // an unknown object-valued field, fail this depth test and are skipped.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the name to its value token, which each case below reads.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "amount_sat":
                            // GetInt64 throws for a non-number or for a value outside the long
                            // range. A negative amount is accepted here and is only flagged by
                            // WalletVtxoInfo's Validate.
                            amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? null : utf8JsonReader.GetInt64());
                            break;
                        case "chain_anchor":
                            // A JSON null gives a set slot holding null, which the not-nullable
                            // checks reject; a non-string token makes GetString throw.
                            chainAnchor = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "exit_delta":
                            // GetInt32 rejects numbers outside the int range: 3000000000 fits a
                            // long but throws here, as do fractional values such as 12.5.
                            exitDelta = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? null : utf8JsonReader.GetInt32());
                            break;
                        case "expiry_height":
                            expiryHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? null : utf8JsonReader.GetInt32());
                            break;
                        case "id":
                            id = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "policy_type":
                            policyType = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "server_pubkey":
                            serverPubkey = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "user_pubkey":
                            userPubkey = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "state":
                            // Delegates to the serializer with the same options, so a converter
                            // registered for VtxoStateInfo applies. The reader is left on the
                            // value's last token, and the loop continues after it.
                            state = new Option<VtxoStateInfo?>(JsonSerializer.Deserialize<VtxoStateInfo?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "exit_depth":
                            // This field is optional, and its slot is passed to the constructor
                            // unchanged, so absent, null and a number all survive.
                            exitDepth = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? null : utf8JsonReader.GetInt32());
                            break;
                        default:
                            break;
                    }
                }
            }
        
            // Every required field's presence is checked before any null check, so a payload that
            // lacks id and has amount_sat null fails on id.
            if (!amountSat.IsSet)
                throw new JsonException("Property is required for class WalletVtxoInfo: amount_sat.");
        
            if (!chainAnchor.IsSet)
                throw new JsonException("Property is required for class WalletVtxoInfo: chain_anchor.");
        
            if (!exitDelta.IsSet)
                throw new JsonException("Property is required for class WalletVtxoInfo: exit_delta.");
        
            if (!expiryHeight.IsSet)
                throw new JsonException("Property is required for class WalletVtxoInfo: expiry_height.");
        
            if (!id.IsSet)
                throw new JsonException("Property is required for class WalletVtxoInfo: id.");
        
            if (!policyType.IsSet)
                throw new JsonException("Property is required for class WalletVtxoInfo: policy_type.");
        
            if (!serverPubkey.IsSet)
                throw new JsonException("Property is required for class WalletVtxoInfo: server_pubkey.");
        
            if (!userPubkey.IsSet)
                throw new JsonException("Property is required for class WalletVtxoInfo: user_pubkey.");
        
            if (!state.IsSet)
                throw new JsonException("Property is required for class WalletVtxoInfo: state.");

            if (amountSat.IsSet)
                if (amountSat.Value == null)
                    throw new JsonException("Property is not nullable for class WalletVtxoInfo: amount_sat.");

            if (chainAnchor.IsSet && chainAnchor.Value == null)
                throw new JsonException("Property is not nullable for class WalletVtxoInfo: chain_anchor.");

            if (exitDelta.IsSet)
                if (exitDelta.Value == null)
                    throw new JsonException("Property is not nullable for class WalletVtxoInfo: exit_delta.");

            if (expiryHeight.IsSet)
                if (expiryHeight.Value == null)
                    throw new JsonException("Property is not nullable for class WalletVtxoInfo: expiry_height.");

            if (id.IsSet && id.Value == null)
                throw new JsonException("Property is not nullable for class WalletVtxoInfo: id.");

            if (policyType.IsSet && policyType.Value == null)
                throw new JsonException("Property is not nullable for class WalletVtxoInfo: policy_type.");

            if (serverPubkey.IsSet && serverPubkey.Value == null)
                throw new JsonException("Property is not nullable for class WalletVtxoInfo: server_pubkey.");

            if (userPubkey.IsSet && userPubkey.Value == null)
                throw new JsonException("Property is not nullable for class WalletVtxoInfo: user_pubkey.");

            if (state.IsSet && state.Value == null)
                throw new JsonException("Property is not nullable for class WalletVtxoInfo: state.");

            // Every required slot is set and non-null by this point, so each unwrap holds;
            // exitDepth keeps its Option state.
            return new WalletVtxoInfo(amountSat.Value.Value, chainAnchor.Value!, exitDelta.Value.Value, expiryHeight.Value.Value, id.Value!, policyType.Value!, serverPubkey.Value!, userPubkey.Value!, state.Value!, exitDepth);
        }

        /// <summary>
        /// Serializes a <see cref="WalletVtxoInfo"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletVtxoInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, WalletVtxoInfo walletVtxoInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();
        
            WriteProperties(writer, walletVtxoInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }
        
        /// <summary>
        /// Serializes the properties of <see cref="WalletVtxoInfo"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletVtxoInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, WalletVtxoInfo walletVtxoInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            // Required fields are written from the model whatever their values; the non-negative
            // rules in Validate are not applied here.
            writer.WriteNumber("amount_sat", walletVtxoInfo.AmountSat);
            writer.WriteString("chain_anchor", walletVtxoInfo.ChainAnchor);
            writer.WriteNumber("exit_delta", walletVtxoInfo.ExitDelta);
            writer.WriteNumber("expiry_height", walletVtxoInfo.ExpiryHeight);
            writer.WriteString("id", walletVtxoInfo.Id);
            writer.WriteString("policy_type", walletVtxoInfo.PolicyType);
            writer.WriteString("server_pubkey", walletVtxoInfo.ServerPubkey);
            writer.WriteString("user_pubkey", walletVtxoInfo.UserPubkey);
            // The name is written first and the serializer then writes the value, so the nested
            // state uses whatever converter the options supply.
            writer.WritePropertyName("state");
            JsonSerializer.Serialize(writer, walletVtxoInfo.State, jsonSerializerOptions);
            // An unset Option omits exit_depth and one set to null writes an explicit null;
            // otherwise the number is written.
            if (walletVtxoInfo.ExitDepthOption.IsSet)
                if (walletVtxoInfo.ExitDepthOption.Value != null)
                    writer.WriteNumber("exit_depth", walletVtxoInfo.ExitDepthOption.Value.Value);
                else
                    writer.WriteNull("exit_depth");
        }
    }
}
