/*
 * Converts between JSON objects with six snake_case integer satoshi keys and OnchainBalance
 * instances. Read walks the reader token by token and stores each known key in an Option holder.
 * It then rejects the payload if any key is absent or null, and otherwise calls the six-argument
 * constructor. Write opens an object and delegates to WriteProperties, which emits the same six
 * keys as JSON numbers, so output from Write is accepted by Read.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="OnchainBalance" />
    /// </summary>
    public class OnchainBalanceJsonConverter : JsonConverter<OnchainBalance>
    {
        /// <summary>
        /// Deserializes json to <see cref="OnchainBalance" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override OnchainBalance Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token anchors the loop below: the matching end token sits
            // at this same depth, and the object's own keys sit one level deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Any other starting token, such as a number, a string or null, fails at once with an
            // unlabelled JsonException.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each holder starts at default, and the checks after the loop treat it as unset until
            // its key is seen; this is what lets a missing key be told apart from a key given as
            // JSON null.
            Option<long?> confirmedSat = default;
            Option<long?> immatureSat = default;
            Option<long?> totalSat = default;
            Option<long?> trustedPendingSat = default;
            Option<long?> trustedSpendableSat = default;
            Option<long?> untrustedPendingSat = default;

            // The loop consumes every token up to and including the matching end token, so the
            // reader finishes on that token, where System.Text.Json expects a converter's Read to
            // stop; tokens inside nested values of unknown keys are consumed here too.
            while (utf8JsonReader.Read())
            {
                // Both the token type and the depth must match, so an EndObject inside a nested
                // value, being deeper, does not stop the loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // When the input starts as an array, its direct children are values rather than
                // property names, so nothing is collected and the presence checks below throw.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // The depth test keeps only this object's direct keys; for {"x":{"total_sat":1}}
                // the inner total_sat is at depth 2 and is ignored, leaving total_sat unset.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Steps from the key onto its value token; for an unknown key whose value is
                    // an object or array, this lands on the start token and the outer loop walks
                    // through its contents.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "confirmed_sat":
                            // JSON null is stored as a set-but-null holder, and any other token
                            // goes to GetInt64, which throws if it is not a number or does not fit
                            // a signed 64-bit integer, so 1.5 or a quoted "100" fails; a repeated
                            // key overwrites the earlier value.
                            confirmedSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "immature_sat":
                            immatureSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "total_sat":
                            totalSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "trusted_pending_sat":
                            trustedPendingSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "trusted_spendable_sat":
                            trustedSpendableSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "untrusted_pending_sat":
                            untrustedPendingSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        default:
                            break;
                    }
                }
            }

            // All presence checks run before any null check, so input that lacks confirmed_sat and
            // has immature_sat null reports the missing confirmed_sat.
            if (!confirmedSat.IsSet)
                throw new JsonException("Property is required for class OnchainBalance: confirmed_sat.");

            if (!immatureSat.IsSet)
                throw new JsonException("Property is required for class OnchainBalance: immature_sat.");

            if (!totalSat.IsSet)
                throw new JsonException("Property is required for class OnchainBalance: total_sat.");

            if (!trustedPendingSat.IsSet)
                throw new JsonException("Property is required for class OnchainBalance: trusted_pending_sat.");

            if (!trustedSpendableSat.IsSet)
                throw new JsonException("Property is required for class OnchainBalance: trusted_spendable_sat.");

            if (!untrustedPendingSat.IsSet)
                throw new JsonException("Property is required for class OnchainBalance: untrusted_pending_sat.");

            // A key present as null, such as "confirmed_sat": null, passes the presence check
            // above and fails here with the not-nullable message.
            if (confirmedSat.IsSet && confirmedSat.Value == null)
                throw new JsonException("Property is not nullable for class OnchainBalance: confirmed_sat.");

            if (immatureSat.IsSet && immatureSat.Value == null)
                throw new JsonException("Property is not nullable for class OnchainBalance: immature_sat.");

            if (totalSat.IsSet && totalSat.Value == null)
                throw new JsonException("Property is not nullable for class OnchainBalance: total_sat.");

            if (trustedPendingSat.IsSet && trustedPendingSat.Value == null)
                throw new JsonException("Property is not nullable for class OnchainBalance: trusted_pending_sat.");

            if (trustedSpendableSat.IsSet && trustedSpendableSat.Value == null)
                throw new JsonException("Property is not nullable for class OnchainBalance: trusted_spendable_sat.");

            if (untrustedPendingSat.IsSet && untrustedPendingSat.Value == null)
                throw new JsonException("Property is not nullable for class OnchainBalance: untrusted_pending_sat.");

            // After both rounds of checks, every holder is set and non-null, so the double unwrap
            // reaches the long inside each Option<long?>; the arguments follow the constructor's
            // order.
            return new OnchainBalance(confirmedSat.Value!.Value!, immatureSat.Value!.Value!, totalSat.Value!.Value!, trustedPendingSat.Value!.Value!, trustedSpendableSat.Value!.Value!, untrustedPendingSat.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="OnchainBalance" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="onchainBalance"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, OnchainBalance onchainBalance, JsonSerializerOptions jsonSerializerOptions)
        {
            // The braces are written here rather than in WriteProperties, so that method can add
            // these keys into an object that a caller has already opened.
            writer.WriteStartObject();

            WriteProperties(writer, onchainBalance, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="OnchainBalance" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="onchainBalance"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, OnchainBalance onchainBalance, JsonSerializerOptions jsonSerializerOptions)
        {
            // Keys are written as the same literal strings that Read matches, and each long
            // becomes a JSON number, so a value such as 21000 round-trips unchanged.
            writer.WriteNumber("confirmed_sat", onchainBalance.ConfirmedSat);
            writer.WriteNumber("immature_sat", onchainBalance.ImmatureSat);
            writer.WriteNumber("total_sat", onchainBalance.TotalSat);
            writer.WriteNumber("trusted_pending_sat", onchainBalance.TrustedPendingSat);
            writer.WriteNumber("trusted_spendable_sat", onchainBalance.TrustedSpendableSat);
            writer.WriteNumber("untrusted_pending_sat", onchainBalance.UntrustedPendingSat);
        }
    }
}
