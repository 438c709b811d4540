/*
 * Maps the JSON form of a Lightning receive record to LightningReceiveInfo and back. Read scans
 * one object's direct properties into per-field Options, requires the six core keys and forbids
 * null in them. It hands the four timestamp and preimage Options to the constructor unchanged, so
 * a missing key stays distinct from an explicit null. Write emits the core fields every time and
 * each optional field only when its Option is set, either as a formatted string or as null. Nested
 * lists, the state and incoming dates go through JsonSerializer with the caller's options, while
 * outgoing dates use the format properties.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Runtime.CompilerServices;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="LightningReceiveInfo" />
    /// </summary>
    public class LightningReceiveInfoJsonConverter : JsonConverter<LightningReceiveInfo>
    {
        /// <summary>
        /// The format to use to serialize FinishedAt
        /// </summary>
        public string FinishedAtFormat { get; private set; } = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK";

        /// <summary>
        /// The format to use to serialize PreimageRevealedAt
        /// </summary>
        public string PreimageRevealedAtFormat { get; private set; } = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK";

        /// <summary>
        /// The format to use to serialize SettledAt
        /// </summary>
        public string SettledAtFormat { get; private set; } = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK";

        /// <summary>
        /// Deserializes json to <see cref="LightningReceiveInfo" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override LightningReceiveInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. Property names exactly one level deeper are this
            // object's own, and the end token at this depth ends the scan.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The reader has to be positioned on the opening token; a scalar or null here is
            // rejected.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // All slots start at default and are replaced only when their key is read; the IsSet
            // checks after the loop treat an untouched slot as a missing key.
            Second.Elnevan.Client.Option<long?> amountSat = default;
            Second.Elnevan.Client.Option<List<string>?> htlcVtxoIds = default;
            Second.Elnevan.Client.Option<List<WalletVtxoInfo>?> htlcVtxos = default;
            Second.Elnevan.Client.Option<string?> invoice = default;
            Second.Elnevan.Client.Option<string?> paymentHash = default;
            Second.Elnevan.Client.Option<LightningReceiveStateKind?> state = default;
            // These four are optional: they are never checked after the loop and reach the
            // constructor as Options, keeping absent and null apart.
            Second.Elnevan.Client.Option<DateTime?> finishedAt = default;
            Second.Elnevan.Client.Option<string?> paymentPreimage = default;
            Second.Elnevan.Client.Option<DateTime?> preimageRevealedAt = default;
            Second.Elnevan.Client.Option<DateTime?> settledAt = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // For an array start no direct child is a property name, so the scan reaches the
                // end and the first required check throws.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Properties of nested values belonging to unknown keys sit deeper and are
                // ignored, so the loop steps through those values token by token.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves to the value token so each case can read the value. A case that calls
                    // JsonSerializer.Deserialize consumes the whole value, leaving the reader on
                    // its last token.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "amount_sat":
                            amountSat = new Second.Elnevan.Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "htlc_vtxo_ids":
                            // A JSON null here yields a set Option holding null, which the
                            // not-nullable check for htlc_vtxo_ids then rejects.
                            htlcVtxoIds = new Second.Elnevan.Client.Option<List<string>?>(JsonSerializer.Deserialize<List<string>?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "htlc_vtxos":
                            htlcVtxos = new Second.Elnevan.Client.Option<List<WalletVtxoInfo>?>(JsonSerializer.Deserialize<List<WalletVtxoInfo>?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "invoice":
                            // GetString returns null for a JSON null token and throws if the token
                            // is a number, a boolean or a container.
                            invoice = new Second.Elnevan.Client.Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "payment_hash":
                            paymentHash = new Second.Elnevan.Client.Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "state":
                            // Which converter parses the state text depends on the options passed
                            // in; a null token gives a set Option holding null.
                            state = new Second.Elnevan.Client.Option<LightningReceiveStateKind?>(JsonSerializer.Deserialize<LightningReceiveStateKind?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "finished_at":
                            // Incoming dates are parsed by JsonSerializer under the given options,
                            // not with the format properties above, which only shape output.
                            finishedAt = new Second.Elnevan.Client.Option<DateTime?>(JsonSerializer.Deserialize<DateTime?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "payment_preimage":
                            // Unlike invoice, a null preimage is kept: the Option is set with a
                            // null value and later written back as null.
                            paymentPreimage = new Second.Elnevan.Client.Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "preimage_revealed_at":
                            preimageRevealedAt = new Second.Elnevan.Client.Option<DateTime?>(JsonSerializer.Deserialize<DateTime?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "settled_at":
                            settledAt = new Second.Elnevan.Client.Option<DateTime?>(JsonSerializer.Deserialize<DateTime?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        // Unknown keys are skipped; a repeated known key overwrites the earlier
                        // value.
                        default:
                            break;
                    }
                }
            }

            // Missing-key checks run before the null checks, in field order, so a record lacking
            // both amount_sat and state reports amount_sat.
            if (!amountSat.IsSet)
                throw new JsonException("Property is required for class LightningReceiveInfo: amount_sat.");

            if (!htlcVtxoIds.IsSet)
                throw new JsonException("Property is required for class LightningReceiveInfo: htlc_vtxo_ids.");

            if (!htlcVtxos.IsSet)
                throw new JsonException("Property is required for class LightningReceiveInfo: htlc_vtxos.");

            if (!invoice.IsSet)
                throw new JsonException("Property is required for class LightningReceiveInfo: invoice.");

            if (!paymentHash.IsSet)
                throw new JsonException("Property is required for class LightningReceiveInfo: payment_hash.");

            if (!state.IsSet)
                throw new JsonException("Property is required for class LightningReceiveInfo: state.");

            // A key that is present but null passes the checks above and fails here; for example
            // "invoice": null throws on invoice.
            if (amountSat.IsSet && amountSat.Value == null)
                throw new JsonException("Property is not nullable for class LightningReceiveInfo: amount_sat.");

            if (htlcVtxoIds.IsSet && htlcVtxoIds.Value == null)
                throw new JsonException("Property is not nullable for class LightningReceiveInfo: htlc_vtxo_ids.");

            if (htlcVtxos.IsSet && htlcVtxos.Value == null)
                throw new JsonException("Property is not nullable for class LightningReceiveInfo: htlc_vtxos.");

            if (invoice.IsSet && invoice.Value == null)
                throw new JsonException("Property is not nullable for class LightningReceiveInfo: invoice.");

            if (paymentHash.IsSet && paymentHash.Value == null)
                throw new JsonException("Property is not nullable for class LightningReceiveInfo: payment_hash.");

            if (state.IsSet && state.Value == null)
                throw new JsonException("Property is not nullable for class LightningReceiveInfo: state.");

            // The checks above ensure each required Option is set and non-null, so the unwrapping
            // here cannot fail; amountSat and state are unwrapped twice, Option then Nullable.
            return new LightningReceiveInfo(amountSat.Value.Value!, htlcVtxoIds.Value!, htlcVtxos.Value!, invoice.Value!, paymentHash.Value!, state.Value!.Value!, finishedAt, paymentPreimage, preimageRevealedAt, settledAt);
        }

        /// <summary>
        /// Serializes a <see cref="LightningReceiveInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="lightningReceiveInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, LightningReceiveInfo lightningReceiveInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, lightningReceiveInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="LightningReceiveInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="lightningReceiveInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, LightningReceiveInfo lightningReceiveInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("amount_sat", lightningReceiveInfo.AmountSat);

            // Lists are written through JsonSerializer with the same options, so element
            // converters registered there apply.
            writer.WritePropertyName("htlc_vtxo_ids");
            JsonSerializer.Serialize(writer, lightningReceiveInfo.HtlcVtxoIds, jsonSerializerOptions);
            writer.WritePropertyName("htlc_vtxos");
            JsonSerializer.Serialize(writer, lightningReceiveInfo.HtlcVtxos, jsonSerializerOptions);
            writer.WriteString("invoice", lightningReceiveInfo.Invoice);

            writer.WriteString("payment_hash", lightningReceiveInfo.PaymentHash);

            // The state is written as its hyphenated text; ToJsonValue throws for an enum value
            // outside its six known cases.
            string? stateRawValue = LightningReceiveStateKindValueConverter.ToJsonValue(lightningReceiveInfo.State);
            writer.WriteString("state", stateRawValue);

            // Optional fields are written only when their Option is set: an unset Option omits the
            // key and a set null writes null. A date is formatted with seven fractional second
            // digits and a K specifier, which adds Z for UTC kind, the offset for Local kind and
            // nothing for Unspecified.
            if (lightningReceiveInfo.FinishedAtOption.IsSet)
                if (lightningReceiveInfo.FinishedAtOption.Value != null)
                    writer.WriteString("finished_at", lightningReceiveInfo.FinishedAtOption.Value.Value.ToString(FinishedAtFormat));
                else
                    writer.WriteNull("finished_at");

            // The same three-way rule applies to the preimage, written as plain text.
            if (lightningReceiveInfo.PaymentPreimageOption.IsSet)
                if (lightningReceiveInfo.PaymentPreimageOption.Value != null)
                    writer.WriteString("payment_preimage", lightningReceiveInfo.PaymentPreimage);
                else
                    writer.WriteNull("payment_preimage");

            if (lightningReceiveInfo.PreimageRevealedAtOption.IsSet)
                if (lightningReceiveInfo.PreimageRevealedAtOption.Value != null)
                    writer.WriteString("preimage_revealed_at", lightningReceiveInfo.PreimageRevealedAtOption.Value.Value.ToString(PreimageRevealedAtFormat));
                else
                    writer.WriteNull("preimage_revealed_at");

            if (lightningReceiveInfo.SettledAtOption.IsSet)
                if (lightningReceiveInfo.SettledAtOption.Value != null)
                    writer.WriteString("settled_at", lightningReceiveInfo.SettledAtOption.Value.Value.ToString(SettledAtFormat));
                else
                    writer.WriteNull("settled_at");
        }
    }
}
