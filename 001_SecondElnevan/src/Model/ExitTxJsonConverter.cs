/*
 * Reads and writes ExitTx as a JSON object with a "status" member and a "txid" string; "status" is
 * handled by whatever converter the options hold for ExitTxStatus. Read walks only the object's
 * direct members and keeps the two it knows in Option holders. It then turns a missing or null one
 * into a JsonException before building the instance. Write wraps WriteProperties in braces, and
 * WriteProperties is public so an enclosing converter can put these two members inside an object
 * it opens itself.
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
    /// A Json converter for type <see cref="ExitTx" />
    /// </summary>
    public class ExitTxJsonConverter : JsonConverter<ExitTx>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitTx" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitTx Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token marks this object's level: its own property names sit
            // one level deeper and its closing token sits at the same depth, so members of nested
            // values are stepped over.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<ExitTxStatus?> status = default;
            Option<string?> txid = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Read moves from the name onto its value. For "status" the serializer then
                    // consumes the whole value and leaves the reader on its last token, so the
                    // loop carries on with the next member. Unknown names fall to default, and the
                    // loop walks their values without using them.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "status":
                            status = new Option<ExitTxStatus?>(JsonSerializer.Deserialize<ExitTxStatus>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "txid":
                            // A JSON null gives a set Option holding null, which the not-nullable
                            // check below rejects; a non-string token makes GetString throw.
                            txid = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Absence is tested before nullability. So {"txid":"a"} fails with the required
            // message for status, while {"status":null,"txid":"a"} passes this test and fails on
            // the not-nullable check.
            if (!status.IsSet)
                throw new JsonException("Property is required for class ExitTx: status.");

            if (!txid.IsSet)
                throw new JsonException("Property is required for class ExitTx: txid.");

            if (status.IsSet && status.Value == null)
                throw new JsonException("Property is not nullable for class ExitTx: status.");

            if (txid.IsSet && txid.Value == null)
                throw new JsonException("Property is not nullable for class ExitTx: txid.");

            return new ExitTx(status.Value!, txid.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="ExitTx" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTx"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitTx exitTx, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitTx, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitTx" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTx"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitTx exitTx, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("status");
            JsonSerializer.Serialize(writer, exitTx.Status, jsonSerializerOptions);
            writer.WriteString("txid", exitTx.Txid);
        }
    }
}
