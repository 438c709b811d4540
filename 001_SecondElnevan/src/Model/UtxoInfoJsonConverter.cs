/*
 * Maps UtxoInfo to and from a JSON object with required "amount_sat" (integer) and "outpoint"
 * (string) and an optional "confirmation_height". Read gathers each key into an option, rejects a
 * missing or null required key, and passes the optional height on as an option. The instance
 * therefore remembers whether the key was absent, null or a number. WriteProperties uses that
 * state to omit, null or write the height, so a read followed by a write keeps the same shape.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="UtxoInfo" />
    /// </summary>
    public class UtxoInfoJsonConverter : JsonConverter<UtxoInfo>
    {
        /// <summary>
        /// Deserializes json to <see cref="UtxoInfo" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override UtxoInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // The amount is held as a nullable long so that a JSON null can be stored and then
            // rejected with the not-nullable message, instead of failing inside GetInt64.
            Option<long?> amountSat = default;
            Option<string> outpoint = default;
            Option<int?> confirmationHeight = default;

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
                        case "amount_sat":
                            // GetInt64 throws a FormatException for a number it cannot hold as a
                            // whole 64-bit value, such as 1.5 or 1e30, and a string such as "1000"
                            // makes it throw as well.
                            amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "outpoint":
                            outpoint = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "confirmation_height":
                            // The height is stored even when it is null, so
                            // {"confirmation_height": null} differs from leaving the key out.
                            confirmationHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Only the two required keys are checked, so a missing height is accepted. Read does
            // not check sign either: a negative amount is caught later by UtxoInfo's Validate.
            if (amountSat.IsSet == false)
                throw new JsonException("Property is required for class UtxoInfo: amount_sat.");

            if (outpoint.IsSet == false)
                throw new JsonException("Property is required for class UtxoInfo: outpoint.");

            if (amountSat.IsSet && amountSat.Value == null)
                throw new JsonException("Property is not nullable for class UtxoInfo: amount_sat.");

            if (outpoint.IsSet && outpoint.Value == null)
                throw new JsonException("Property is not nullable for class UtxoInfo: outpoint.");

            // The first Value unwraps the option and the second unwraps the nullable long, and
            // both are known to be non-null after the checks above.
            return new UtxoInfo(amountSat.Value!.Value!, outpoint.Value!, confirmationHeight);
        }

        /// <summary>
        /// Serializes a <see cref="UtxoInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="utxoInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, UtxoInfo utxoInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();
            WriteProperties(writer, utxoInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of  <see cref="UtxoInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="utxoInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, UtxoInfo utxoInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            // The amount and outpoint are written without conditions, so every output holds the
            // two keys Read requires.
            writer.WriteNumber("amount_sat", utxoInfo.AmountSat);

            writer.WriteString("outpoint", utxoInfo.Outpoint);

            // There are three outcomes: an unset option writes no key, a set null writes
            // "confirmation_height": null, and a set 812000 writes the number. For example,
            // {"amount_sat":1000,"outpoint":"x"} comes back out without the height key.
            if (utxoInfo.ConfirmationHeightOption.IsSet)
                if (utxoInfo.ConfirmationHeight != null)
                    writer.WriteNumber("confirmation_height", utxoInfo.ConfirmationHeight.Value);
                else
                    writer.WriteNull("confirmation_height");
        }
    }
}
