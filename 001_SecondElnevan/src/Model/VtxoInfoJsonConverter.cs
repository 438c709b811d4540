/*
 * Converts a VtxoInfo to and from a JSON object of eight required fields and one optional field,
 * exit_depth. Read scans the top-level keys and stores each known value in its own Option slot. It
 * then checks every required slot for presence, then for null, before building the object.
 * exit_depth skips both checks and is handed to the constructor as the Option itself, so absence
 * and explicit null stay distinct. Write emits the required fields in a fixed order through
 * WriteProperties and writes exit_depth according to the object's ExitDepthOption.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="VtxoInfo" />
    /// </summary>
    public class VtxoInfoJsonConverter : JsonConverter<VtxoInfo>
    {
        /// <summary>
        /// Deserializes json to <see cref="VtxoInfo" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override VtxoInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The opening token's depth is the reference: this object's keys are one level deeper
            // and its closing token sits at this depth.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // A bare value or null at the start is rejected before any token is consumed.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each slot stays at its default until its key is read; the later checks use IsSet to
            // tell a missing key from a JSON null.
            Option<long?> amountSat = default;
            Option<string?> chainAnchor = default;
            Option<int?> exitDelta = default;
            Option<int?> expiryHeight = default;
            Option<string?> id = default;
            Option<string?> policyType = default;
            Option<string?> serverPubkey = default;
            Option<string?> userPubkey = default;
            Option<int?> exitDepth = default;

            while (utf8JsonReader.Read())
            {
                // Matching on depth as well as token type lets nested objects inside unknown
                // fields close without ending the loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only keys exactly one level below the start are read; an array start never has
                // keys at that level, so it fails the first required check.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Steps onto the value; the number cases test for Null first so that null is
                    // stored as a set but empty slot instead of reaching the Get call.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "amount_sat":
                            // amount_sat is read as a 64-bit integer while the other numbers use
                            // GetInt32, so a value such as 5000000000 fits here but would throw a
                            // FormatException in exit_delta.
                            amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "chain_anchor":
                            // GetString returns null for a JSON null and throws for a number or
                            // object; the null-forgiving operator does not change that.
                            chainAnchor = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "exit_delta":
                            exitDelta = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "expiry_height":
                            expiryHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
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
                        // A repeated key overwrites the earlier slot, so the last occurrence wins,
                        // here and in every case above.
                        case "exit_depth":
                            exitDepth = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        default:
                            break;
                    }
                }
            }

            // All eight presence checks precede the null checks, so input lacking id with
            // amount_sat null fails on id; exit_depth appears in neither group.
            if (!amountSat.IsSet)
                throw new JsonException("Property is required for class VtxoInfo: amount_sat.");

            if (!chainAnchor.IsSet)
                throw new JsonException("Property is required for class VtxoInfo: chain_anchor.");

            if (!exitDelta.IsSet)
                throw new JsonException("Property is required for class VtxoInfo: exit_delta.");

            if (!expiryHeight.IsSet)
                throw new JsonException("Property is required for class VtxoInfo: expiry_height.");

            if (!id.IsSet)
                throw new JsonException("Property is required for class VtxoInfo: id.");

            if (!policyType.IsSet)
                throw new JsonException("Property is required for class VtxoInfo: policy_type.");

            if (!serverPubkey.IsSet)
                throw new JsonException("Property is required for class VtxoInfo: server_pubkey.");

            if (!userPubkey.IsSet)
                throw new JsonException("Property is required for class VtxoInfo: user_pubkey.");

            if (amountSat.IsSet && amountSat.Value == null)
                throw new JsonException("Property is not nullable for class VtxoInfo: amount_sat.");

            if (chainAnchor.IsSet && chainAnchor.Value == null)
                throw new JsonException("Property is not nullable for class VtxoInfo: chain_anchor.");

            if (exitDelta.IsSet && exitDelta.Value == null)
                throw new JsonException("Property is not nullable for class VtxoInfo: exit_delta.");

            if (expiryHeight.IsSet && expiryHeight.Value == null)
                throw new JsonException("Property is not nullable for class VtxoInfo: expiry_height.");

            if (id.IsSet && id.Value == null)
                throw new JsonException("Property is not nullable for class VtxoInfo: id.");

            if (policyType.IsSet && policyType.Value == null)
                throw new JsonException("Property is not nullable for class VtxoInfo: policy_type.");

            if (serverPubkey.IsSet && serverPubkey.Value == null)
                throw new JsonException("Property is not nullable for class VtxoInfo: server_pubkey.");

            if (userPubkey.IsSet && userPubkey.Value == null)
                throw new JsonException("Property is not nullable for class VtxoInfo: user_pubkey.");

            // Value!.Value! unwraps the Option and then the nullable number, both proven present
            // and non-null above; exitDepth is passed as the Option, unwrapped by nothing.
            return new VtxoInfo(amountSat.Value!.Value!, chainAnchor.Value!, exitDelta.Value!.Value!, expiryHeight.Value!.Value!, id.Value!, policyType.Value!, serverPubkey.Value!, userPubkey.Value!, exitDepth);
        }

        /// <summary>
        /// Serializes a <see cref="VtxoInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="vtxoInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, VtxoInfo vtxoInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, vtxoInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="VtxoInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="vtxoInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, VtxoInfo vtxoInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            // amount_sat, exit_delta and expiry_height are written as numbers, and the string
            // fields follow in the same fixed order each time.
            writer.WriteNumber("amount_sat", vtxoInfo.AmountSat);
            writer.WriteString("chain_anchor", vtxoInfo.ChainAnchor);
            writer.WriteNumber("exit_delta", vtxoInfo.ExitDelta);
            writer.WriteNumber("expiry_height", vtxoInfo.ExpiryHeight);
            writer.WriteString("id", vtxoInfo.Id);
            writer.WriteString("policy_type", vtxoInfo.PolicyType);
            writer.WriteString("server_pubkey", vtxoInfo.ServerPubkey);
            writer.WriteString("user_pubkey", vtxoInfo.UserPubkey);
            // The else pairs with the inner if, giving three outcomes: unset writes nothing, set
            // with null writes exit_depth as null, and set with 4 writes exit_depth as 4.
            if (vtxoInfo.ExitDepthOption.IsSet)
                if (vtxoInfo.ExitDepthOption.Value != null)
                    writer.WriteNumber("exit_depth", vtxoInfo.ExitDepthOption.Value!.Value);
                else
                    writer.WriteNull("exit_depth");
        }
    }
}
