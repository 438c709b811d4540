/*
 * Converts PresignedExit to and from JSON. Read collects status, the unsigned list of
 * TransactionInfo and vtxo_id from the object's own keys. Status and the list go back through
 * JsonSerializer with the same options, and vtxo_id is read directly as a string. All three must
 * be present and not null. Write opens an object and fills it through WriteProperties, which a
 * caller can also use on an object it has already opened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using Second.Elnevan.Model;
using TransactionInfo = Second.Elnevan.Model.TransactionInfo;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A class for PresignedExitJsonConverter
    /// </summary>
    public class PresignedExitJsonConverter : JsonConverter<PresignedExit>
    {
        /// <summary>
        /// Deserializes json to <see cref="PresignedExit"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override PresignedExit Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. Later tokens are compared against it to find this
            // object's keys and end.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Anything but an object or array start is rejected at once.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Options start unset, so the checks after the loop can tell a missing key from a null
            // value.
            Option<PresignedExitStatus> status = default;
            Option<List<TransactionInfo>> unsigned = default;
            Option<string> vtxoId = default;

            while (utf8JsonReader.Read())
            {
                // The unsigned array and its elements close at deeper levels, so only this
                // object's own end stops the loop.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only keys one level below the start are read. Keys inside the TransactionInfo
                // elements are deeper and skipped.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == (utf8JsonReader.CurrentDepth - 1))
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Advances from the key to its value for the switch below.
                    utf8JsonReader.Read();


                    switch (propertyName)
                    {
                        case "status":
                            // status is deserialized through the options, so its JSON form depends
                            // on how PresignedExitStatus is converted there.
                            status = new Option<PresignedExitStatus>(JsonSerializer.Deserialize<PresignedExitStatus>(ref utf8JsonReader, jsonSerializerOptions)!);
                            break;
                        case "unsigned":
                            // The whole array is read in one call, leaving the reader on its
                            // closing bracket. An empty array [] gives an empty list, which passes
                            // the null check; a JSON null gives null, which does not.
                            unsigned = new Option<List<TransactionInfo>>(JsonSerializer.Deserialize<List<TransactionInfo>>(ref utf8JsonReader, jsonSerializerOptions)!);
                            break;
                        case "vtxo_id":
                            // GetString returns null for a JSON null and throws for a non-string
                            // token.
                            vtxoId = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // All three keys are required; a missing one throws naming its JSON key.
            if (!status.IsSet)
                throw new JsonException("Property is required for class PresignedExit: status.");

            if (!unsigned.IsSet)
                throw new JsonException("Property is required for class PresignedExit: unsigned.");

            if (!vtxoId.IsSet)
                throw new JsonException("Property is required for class PresignedExit: vtxo_id.");

            // Present-but-null values throw here. For example, "vtxo_id": null passes the required
            // check and fails below.
            if (status.IsSet && status.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExit: status.");

            if (unsigned.IsSet && unsigned.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExit: unsigned.");

            if (vtxoId.IsSet && vtxoId.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExit: vtxo_id.");


            // Arguments are passed in constructor order: status, unsigned, then vtxo_id.
            return new PresignedExit(status.Value!, unsigned.Value!, vtxoId.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="PresignedExit"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExit"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, PresignedExit presignedExit, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, presignedExit, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="PresignedExit"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExit"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, PresignedExit presignedExit, JsonSerializerOptions jsonSerializerOptions)
        {
            // status and unsigned go back through the serializer with the caller's options,
            // matching how Read parsed them.
            writer.WritePropertyName("status");
            JsonSerializer.Serialize(writer, presignedExit.Status, jsonSerializerOptions);
            writer.WritePropertyName("unsigned");
            JsonSerializer.Serialize(writer, presignedExit.Unsigned, jsonSerializerOptions);
            // vtxo_id is written as a string, or as null if the property holds null.
            writer.WriteString("vtxo_id", presignedExit.VtxoId);
        }
    }
}
