/*
 * Converts ExitProgressRequest, whose two properties are both optional, to and from JSON. Each
 * value is held in an Option that records three states: absent, explicit null, or a value. Read
 * fills those Options from one object's direct properties without requiring either property.
 * WriteProperties uses the same states to decide whether to omit a key, write null or write the
 * value, so a read-then-write round trip keeps that difference.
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
    /// A Json converter for type <see cref="ExitProgressRequest" />
    /// </summary>
    public class ExitProgressRequestJsonConverter : JsonConverter<ExitProgressRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitProgressRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitProgressRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. Direct properties are one level deeper, and the closing
            // token returns here.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // An opening array is read to its end without matching any key, which yields an
            // instance with both Options unset.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Default holders stand for "not present", and the constructor takes them as they are.
            Option<long?> feeRate = default;
            Option<bool?> wait = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Keys nested inside unknown values are skipped by this depth test.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "fee_rate":
                            // A JSON null is kept as set-but-null. GetInt64 throws FormatException
                            // for 1.5 and InvalidOperationException for a string such as "5".
                            feeRate = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "wait":
                            // GetBoolean accepts only true or false tokens. The string "true"
                            // makes it throw InvalidOperationException.
                            wait = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        default:
                            break;
                    }
                }
            }

            // There is no required check, so {} gives an instance with both Options unset.
            return new ExitProgressRequest(feeRate, wait);
        }

        /// <summary>
        /// Serializes a <see cref="ExitProgressRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitProgressRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitProgressRequest exitProgressRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitProgressRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitProgressRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitProgressRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitProgressRequest exitProgressRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // Unset omits the key, set to null writes "fee_rate":null, and set to 5 writes
            // "fee_rate":5. Assigning FeeRate marks the Option set, even when the assigned value
            // is null.
            if (exitProgressRequest.FeeRateOption.IsSet)
                if (exitProgressRequest.FeeRateOption.Value != null)
                    writer.WriteNumber("fee_rate", exitProgressRequest.FeeRateOption.Value!.Value);
                else
                    writer.WriteNull("fee_rate");

            // {"wait":null} read in is written back as "wait":null, while {} writes no wait key at
            // all.
            if (exitProgressRequest.WaitOption.IsSet)
                if (exitProgressRequest.WaitOption.Value != null)
                    writer.WriteBoolean("wait", exitProgressRequest.WaitOption.Value!.Value);
                else
                    writer.WriteNull("wait");
        }
    }
}
