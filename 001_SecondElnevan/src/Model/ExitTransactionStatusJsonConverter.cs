/*
 * Converts ExitTransactionStatus to and from a JSON object with required state and vtxo_id fields
 * and optional history and transactions lists. Read reads vtxo_id as a plain string and hands
 * state and both lists to JsonSerializer with the current options, so nested values go through
 * whatever converters those options hold. After the scan it rejects a missing or null required
 * field. It passes the lists on as Options, so an absent list and a null list stay distinct.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitTransactionStatus" />
    /// </summary>
    public class ExitTransactionStatusJsonConverter : JsonConverter<ExitTransactionStatus>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitTransactionStatus" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitTransactionStatus Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Nested objects inside state, history or transactions are consumed by Deserialize.
            // The value of any unknown property is skipped, because its tokens sit deeper than one
            // level below this depth.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<ExitState?> state = default;
            Option<string?> vtxoId = default;
            Option<List<ExitState>?> history = default;
            Option<List<ExitTransactionPackage>?> transactions = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Positions the reader on the value token so each case starts at its first
                    // token.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "history":
                            // An explicit null deserializes to a null list, which is kept as a set
                            // option holding null and written back as null.
                            history = new Option<List<ExitState>?>(JsonSerializer.Deserialize<List<ExitState>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "state":
                            state = new Option<ExitState?>(JsonSerializer.Deserialize<ExitState>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "transactions":
                            transactions = new Option<List<ExitTransactionPackage>?>(JsonSerializer.Deserialize<List<ExitTransactionPackage>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "vtxo_id":
                            // GetString returns null for a JSON null, which then fails the
                            // not-nullable check below. A number or other non-string token makes
                            // GetString throw InvalidOperationException rather than JsonException.
                            // The ! only silences the nullable warning and changes nothing at run
                            // time.
                            vtxoId = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing-field checks run before null checks, so {"vtxo_id": null} with no state
            // reports state as missing, not vtxo_id as null.
            if (!state.IsSet)
                throw new JsonException("Property is required for class ExitTransactionStatus: state.");

            if (!vtxoId.IsSet)
                throw new JsonException("Property is required for class ExitTransactionStatus: vtxo_id.");

            if (state.IsSet && state.Value == null)
                throw new JsonException("Property is not nullable for class ExitTransactionStatus: state.");

            if (vtxoId.IsSet && vtxoId.Value == null)
                throw new JsonException("Property is not nullable for class ExitTransactionStatus: vtxo_id.");

            // history and transactions pass through as Options, so a round trip keeps them absent,
            // null, or filled exactly as read.
            return new ExitTransactionStatus(state.Value!, vtxoId.Value!, history, transactions);
        }

        /// <summary>
        /// Serializes a <see cref="ExitTransactionStatus" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTransactionStatus"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitTransactionStatus exitTransactionStatus, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitTransactionStatus, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitTransactionStatus" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTransactionStatus"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitTransactionStatus exitTransactionStatus, JsonSerializerOptions jsonSerializerOptions)
        {
            // state and vtxo_id are written unconditionally, and state goes through JsonSerializer
            // so its registered converter shapes the nested value.
            writer.WritePropertyName("state");
            JsonSerializer.Serialize(writer, exitTransactionStatus.State, jsonSerializerOptions);
            writer.WriteString("vtxo_id", exitTransactionStatus.VtxoId);

            // History set to an empty list writes "history": [], set to null writes "history":
            // null, and never set writes no history key at all.
            if (exitTransactionStatus.HistoryOption.IsSet)
                if (exitTransactionStatus.HistoryOption.Value != null)
                {
                    writer.WritePropertyName("history");
                    JsonSerializer.Serialize(writer, exitTransactionStatus.History, jsonSerializerOptions);
                }
                else
                    writer.WriteNull("history");

            if (exitTransactionStatus.TransactionsOption.IsSet)
                if (exitTransactionStatus.TransactionsOption.Value != null)
                {
                    writer.WritePropertyName("transactions");
                    JsonSerializer.Serialize(writer, exitTransactionStatus.Transactions, jsonSerializerOptions);
                }
                else
                    writer.WriteNull("transactions");
        }
    }
}
