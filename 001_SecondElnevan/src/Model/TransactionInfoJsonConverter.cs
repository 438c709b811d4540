/*
 * Converts TransactionInfo to and from a JSON object with two required string keys, "tx" and
 * "txid". Read walks the tokens from the opening token to its matching close and keeps only the
 * object's own keys. It then checks that each key is present and non-null before calling the
 * constructor. Write wraps WriteProperties in braces, so WriteProperties alone can add the two
 * keys to an object opened elsewhere.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="TransactionInfo" />
    /// </summary>
    public class TransactionInfoJsonConverter : JsonConverter<TransactionInfo>
    {
        /// <summary>
        /// Deserializes json to <see cref="TransactionInfo" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override TransactionInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The object's own property names sit exactly one level below this depth, and its
            // matching closing token comes back to it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The reader must already be on the opening token, so a bare string or number is
            // rejected here with a message-less JsonException.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> tx = default;
            Option<string> txid = default;

            while (utf8JsonReader.Read())
            {
                // Only the brace matching the opening one ends the loop, because the closing
                // braces of nested values come at a greater depth.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Keys of nested values are skipped: with the outer object at depth 0, its keys
                // are at depth 1, and a nested object's keys are at depth 2.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "tx":
                            // A repeated key overwrites the earlier value, so the last one wins,
                            // and GetString throws if the value is a number, boolean or container.
                            tx = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "txid":
                            txid = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // A key that never appears leaves its variable at the default given before the loop,
            // and these checks report it as missing.
            if (tx.IsSet == false)
                throw new JsonException("Property is required for class TransactionInfo: tx.");

            if (txid.IsSet == false)
                throw new JsonException("Property is required for class TransactionInfo: txid.");

            // A JSON null gets past the presence check, because GetString returns null for a null
            // token, and it fails here instead.
            if (tx.IsSet && tx.Value == null)
                throw new JsonException("Property is not nullable for class TransactionInfo: tx.");

            if (txid.IsSet && txid.Value == null)
                throw new JsonException("Property is not nullable for class TransactionInfo: txid.");

            return new TransactionInfo(tx.Value!, txid.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="TransactionInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="transactionInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, TransactionInfo transactionInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();
            WriteProperties(writer, transactionInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of  <see cref="TransactionInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="transactionInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, TransactionInfo transactionInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            // Both keys are written without any presence check, matching what Read requires.
            writer.WriteString("tx", transactionInfo.Tx);

            writer.WriteString("txid", transactionInfo.Txid);
        }
    }
}
