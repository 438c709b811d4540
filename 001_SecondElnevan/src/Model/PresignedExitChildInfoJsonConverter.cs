/*
 * Converts PresignedExitChildInfo to and from JSON. Read collects fee_info, tx and txid from the
 * object's own keys; fee_info is deserialized as a nested FeeInfo through the same serializer
 * options. All three must be present and not null before the constructor runs. Write emits
 * fee_info through the serializer and the two strings directly, using WriteProperties so a caller
 * can also add them to an object it has already opened.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A class for PresignedExitChildInfoJsonConverter
    /// </summary>
    public class PresignedExitChildInfoJsonConverter : JsonConverter<PresignedExitChildInfo>
    {
        /// <summary>
        /// Deserializes json to <see cref="PresignedExitChildInfo"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override PresignedExitChildInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token, compared against later tokens to find this object's keys
            // and its end.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Only an object or array start is accepted here.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each Option stays unset until its key is seen, which separates an absent key from a
            // null value.
            Option<FeeInfo> feeInfo = default;
            Option<string> tx = default;
            Option<string> txid = default;

            while (utf8JsonReader.Read())
            {
                // Closing tokens of nested values, such as the fee_info object, are deeper and do
                // not stop the loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Keys inside the nested fee_info object are one level deeper than this object's
                // keys, so this depth test skips them.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == (utf8JsonReader.CurrentDepth - 1))
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the key to its value before the switch reads it.
                    utf8JsonReader.Read();


                    switch (propertyName)
                    {
                        case "fee_info":
                            // The serializer reads the whole fee_info value and leaves the reader
                            // on its last token. A JSON null yields null, which is rejected below.
                            feeInfo = new Option<FeeInfo>(JsonSerializer.Deserialize<FeeInfo>(ref utf8JsonReader, jsonSerializerOptions)!);
                            break;
                        case "tx":
                            // GetString throws for a non-string token such as a number, and
                            // returns null for a JSON null.
                            tx = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "txid":
                            txid = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        // Unknown keys are ignored, and a duplicate key keeps its last value.
                        default:
                            break;
                    }
                }
            }

            // Each key is required. A missing one throws with the JSON key name.
            if (!feeInfo.IsSet)
                throw new JsonException("Property is required for class PresignedExitChildInfo: fee_info.");

            if (!tx.IsSet)
                throw new JsonException("Property is required for class PresignedExitChildInfo: tx.");

            if (!txid.IsSet)
                throw new JsonException("Property is required for class PresignedExitChildInfo: txid.");

            // A key present with a null value, such as "tx": null, passes the required checks and
            // throws here.
            if (feeInfo.IsSet && feeInfo.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExitChildInfo: fee_info.");

            if (tx.IsSet && tx.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExitChildInfo: tx.");

            if (txid.IsSet && txid.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExitChildInfo: txid.");


            // All three values were checked for null above, so the constructor receives non-null
            // arguments.
            return new PresignedExitChildInfo(feeInfo.Value!, tx.Value!, txid.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="PresignedExitChildInfo"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExitChildInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, PresignedExitChildInfo presignedExitChildInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, presignedExitChildInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="PresignedExitChildInfo"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExitChildInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, PresignedExitChildInfo presignedExitChildInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            // fee_info goes through the serializer with the caller's options, so the FeeInfo
            // conversion matches the one Read used.
            writer.WritePropertyName("fee_info");
            JsonSerializer.Serialize(writer, presignedExitChildInfo.FeeInfo, jsonSerializerOptions);
            // tx and txid are written as JSON strings, or as null if the property holds null.
            writer.WriteString("tx", presignedExitChildInfo.Tx);
            writer.WriteString("txid", presignedExitChildInfo.Txid);
        }
    }
}
