/*
 * Converts OffboardResult to and from JSON with a manual reader loop and writer calls. Read
 * collects the top-level "movement_id" integer and "offboard_txid" string and ignores any other
 * member. It fails with JsonException unless both are present and non-null. Write delegates the
 * members to WriteProperties, which emits exactly those two names.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="OffboardResult" />
    /// </summary>
    public class OffboardResultJsonConverter : JsonConverter<OffboardResult>
    {
        /// <summary>
        /// Deserializes json to <see cref="OffboardResult" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override OffboardResult Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The loop ends on the closing token at this starting depth. Property names count only
            // one level below it, so names inside nested values never match.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<int?> movementId = default;
            Option<string?> offboardTxid = default;

            // Every token, nested ones included, passes through here. Only direct members are
            // decoded. If a member appears twice, the later value replaces the earlier one.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // After the name is taken, one Read lands on its value, so each case sees the
                // value token itself.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "movement_id":
                            // A null token becomes a present null, which the later check rejects.
                            // GetInt32 throws FormatException for values that do not fit an int,
                            // for example 3000000000, and for fractions.
                            movementId = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "offboard_txid":
                            // GetString returns null for a JSON null, which is rejected below. It
                            // throws InvalidOperationException for a number or other non-string
                            // token.
                            offboardTxid = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // A missing field is reported before a null one. Both presence checks run before
            // either null check.
            if (!movementId.IsSet)
                throw new JsonException("Property is required for class OffboardResult: movement_id.");

            if (!offboardTxid.IsSet)
                throw new JsonException("Property is required for class OffboardResult: offboard_txid.");

            if (movementId.IsSet && movementId.Value == null)
                throw new JsonException("Property is not nullable for class OffboardResult: movement_id.");

            if (offboardTxid.IsSet && offboardTxid.Value == null)
                throw new JsonException("Property is not nullable for class OffboardResult: offboard_txid.");

            // Safe to unwrap: the null checks above guarantee both values.
            return new OffboardResult(movementId.Value!.Value!, offboardTxid.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="OffboardResult" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="offboardResult"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, OffboardResult offboardResult, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, offboardResult, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="OffboardResult" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="offboardResult"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, OffboardResult offboardResult, JsonSerializerOptions jsonSerializerOptions)
        {
            // MovementId is written as a number and OffboardTxid as a string, under the names Read
            // expects.
            writer.WriteNumber("movement_id", offboardResult.MovementId);
            writer.WriteString("offboard_txid", offboardResult.OffboardTxid);
        }
    }
}
