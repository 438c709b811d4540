/*
 * Converts ExitProcessingState, an integer tip height plus a list of ExitTx, to and from JSON.
 * Read gathers tip_height and transactions from the direct properties of one object, passing the
 * list to JsonSerializer with the caller's options. It throws if either property is missing or
 * null. Write opens an object, writes tip_height as a number and serializes transactions through
 * the same options.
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
    /// A Json converter for type <see cref="ExitProcessingState" />
    /// </summary>
    public class ExitProcessingStateJsonConverter : JsonConverter<ExitProcessingState>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitProcessingState" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitProcessingState Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. Direct properties are one level deeper, and the closing
            // token returns here.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // An opening array matches no property, so after reading it to the end the required
            // checks throw.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Nullable holders let an explicit JSON null be recorded, and then rejected with its
            // own message.
            Option<int?> tipHeight = default;
            Option<List<ExitTx>?> transactions = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // The depth test keeps keys nested inside transactions or unknown values from
                // being read as top-level properties.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "tip_height":
                            // GetInt32 throws FormatException for 3000000000, which is beyond
                            // Int32 range, or for 1.5. It throws InvalidOperationException for a
                            // string token.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "transactions":
                            // The whole array is consumed, with the reader left on its closing
                            // bracket. Each element goes through whatever ExitTx handling the
                            // options provide.
                            transactions = new Option<List<ExitTx>?>(JsonSerializer.Deserialize<List<ExitTx>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Absence is reported before nullability, so {"transactions":[]} fails here for
            // tip_height.
            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitProcessingState: tip_height.");

            if (!transactions.IsSet)
                throw new JsonException("Property is required for class ExitProcessingState: transactions.");

            // A negative value such as -1 is accepted here. Only ExitProcessingState's Validate
            // reports it, and this converter does not call Validate.
            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitProcessingState: tip_height.");

            if (transactions.IsSet && transactions.Value == null)
                throw new JsonException("Property is not nullable for class ExitProcessingState: transactions.");

            // Both values have passed the null checks, so the null-forgiving accesses are safe to
            // unwrap.
            return new ExitProcessingState(tipHeight.Value!.Value, transactions.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="ExitProcessingState" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitProcessingState"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitProcessingState exitProcessingState, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // WriteProperties writes no braces and expects an open object.
            WriteProperties(writer, exitProcessingState, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitProcessingState" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitProcessingState"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitProcessingState exitProcessingState, JsonSerializerOptions jsonSerializerOptions)
        {
            // TipHeight is an int, so it is always written, as a plain number.
            writer.WriteNumber("tip_height", exitProcessingState.TipHeight);
            writer.WritePropertyName("transactions");
            // Passing the options on keeps the ExitTx output consistent with how Read parsed it.
            JsonSerializer.Serialize(writer, exitProcessingState.Transactions, jsonSerializerOptions);
        }
    }
}
