/*
 * Converts SendRequest to and from JSON by hand. Read checks only that destination is present and
 * non-null. It hands the three optional fields to the constructor still wrapped in Option, so the
 * model remembers whether each key was absent or explicitly null. WriteProperties reverses this:
 * an unset option writes no key, a set null option writes a JSON null, and anything else writes
 * its value. A payload therefore keeps its absent-versus-null shape through a read and write.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="SendRequest" />
    /// </summary>
    public class SendRequestJsonConverter : JsonConverter<SendRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="SendRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override SendRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> destination = default;
            // default Option values have IsSet false; they stay that way when the key never
            // appears and are passed on unchanged.
            Option<long?> amountSat = default;
            Option<string?> comment = default;
            Option<long?> retryForSecs = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names one level below the start count; in
                // {"destination":"x","extra":{"comment":"y"}} the inner comment sits two levels
                // down and is ignored.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "destination":
                            destination = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "amount_sat":
                            // An explicit null here is accepted and stored as set-but-null, unlike
                            // in the required destination field.
                            amountSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "comment":
                            // A JSON null yields a set option holding null, which WriteProperties
                            // later writes back as "comment":null.
                            comment = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "retry_for_secs":
                            retryForSecs = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Only destination is enforced; the optional fields may be missing, null or set.
            if (!destination.IsSet)
                throw new JsonException("Property is required for class SendRequest: destination.");

            if (destination.IsSet && destination.Value == null)
                throw new JsonException("Property is not nullable for class SendRequest: destination.");

            // The Option wrappers are passed through as read, which keeps the absent-versus-null
            // distinction in the model.
            return new SendRequest(destination.Value!, amountSat, comment, retryForSecs);
        }

        /// <summary>
        /// Serializes a <see cref="SendRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="sendRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, SendRequest sendRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, sendRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="SendRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="sendRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, SendRequest sendRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // destination is written unconditionally, even when the property holds null.
            writer.WriteString("destination", sendRequest.Destination);
            // Each else belongs to the inner if, so an unset option writes nothing at all. For
            // example, AmountSatOption set to 1000 writes "amount_sat":1000, and set to null
            // writes "amount_sat":null.
            if (sendRequest.AmountSatOption.IsSet)
                if (sendRequest.AmountSatOption.Value != null)
                    writer.WriteNumber("amount_sat", sendRequest.AmountSatOption.Value!.Value);
                else
                    writer.WriteNull("amount_sat");
            if (sendRequest.CommentOption.IsSet)
                if (sendRequest.CommentOption.Value != null)
                    writer.WriteString("comment", sendRequest.Comment);
                else
                    writer.WriteNull("comment");
            // For example, RetryForSecs set to 30 writes "retry_for_secs":30, while a request
            // built without it omits the key entirely.
            if (sendRequest.RetryForSecsOption.IsSet)
                if (sendRequest.RetryForSecsOption.Value != null)
                    writer.WriteNumber("retry_for_secs", sendRequest.RetryForSecsOption.Value!.Value);
                else
                    writer.WriteNull("retry_for_secs");
        }
    }
}
