/*
 * Converts ExitStatusRequest to and from a JSON object whose two fields, history and transactions,
 * are both optional booleans. Read scans the object's direct properties and keeps each value in an
 * Option, so three states survive a round trip: absent, explicit null, and true or false.
 * WriteProperties mirrors this: it omits an unset field, writes null for a set-but-null one, and
 * writes a boolean otherwise.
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
    /// A Json converter for type <see cref="ExitStatusRequest" />
    /// </summary>
    public class ExitStatusRequestJsonConverter : JsonConverter<ExitStatusRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitStatusRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitStatusRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Only property names one level below the opening token are read, and the closing
            // token at this same depth ends the scan.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // These stay unset when the property never appears, so the field is later left out of
            // the output.
            Option<bool?> history = default;
            Option<bool?> transactions = default;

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
                        case "history":
                            // GetBoolean accepts only true and false tokens. A string such as
                            // "true" or a number makes it throw, so no coercion happens.
                            history = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        case "transactions":
                            transactions = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        default:
                            break;
                    }
                }
            }

            // There are no required or null checks here, so an empty object {} yields a request
            // with both options unset.
            return new ExitStatusRequest(history, transactions);
        }

        /// <summary>
        /// Serializes a <see cref="ExitStatusRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStatusRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitStatusRequest exitStatusRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // WriteProperties writes bare name-value pairs without braces, so Write supplies the
            // enclosing object.
            writer.WriteStartObject();

            WriteProperties(writer, exitStatusRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitStatusRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStatusRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitStatusRequest exitStatusRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // Reading {"history": null} and writing it back gives {"history": null}, while reading
            // {} gives {}. Assigning History through its setter, even to null, marks the option
            // set and makes the field appear.
            if (exitStatusRequest.HistoryOption.IsSet)
                if (exitStatusRequest.HistoryOption.Value != null)
                    writer.WriteBoolean("history", exitStatusRequest.HistoryOption.Value!.Value);
                else
                    writer.WriteNull("history");

            if (exitStatusRequest.TransactionsOption.IsSet)
                if (exitStatusRequest.TransactionsOption.Value != null)
                    writer.WriteBoolean("transactions", exitStatusRequest.TransactionsOption.Value!.Value);
                else
                    writer.WriteNull("transactions");
        }
    }
}
