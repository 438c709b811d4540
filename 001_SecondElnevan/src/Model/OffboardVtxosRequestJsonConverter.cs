/*
 * Maps OffboardVtxosRequest to and from JSON and keeps "address" three-way: absent, null or a
 * string. Read requires a non-null "vtxos" array, while "address" may be missing or null. It
 * passes the address Option through unchanged, so the object remembers whether the member appeared
 * at all. WriteProperties uses that state to omit the member, write null, or write the string, and
 * the output reads back to the same state.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="OffboardVtxosRequest" />
    /// </summary>
    public class OffboardVtxosRequestJsonConverter : JsonConverter<OffboardVtxosRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="OffboardVtxosRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override OffboardVtxosRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Members are recognised only one level below this depth, and the loop stops at the
            // closing token that returns to it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<List<string>?> vtxos = default;
            Option<string?> address = default;

            // Tokens of nested or unknown values are read through without effect. A repeated
            // member keeps its last value.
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
                        case "vtxos":
                            // Deserialize consumes the full array and leaves the reader on its end
                            // bracket. A JSON null produces a null list that the check below
                            // rejects.
                            vtxos = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "address":
                            // A JSON null here is kept as a set Option holding null, unlike
                            // absence, which leaves the Option at its default.
                            address = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Only vtxos is required. No presence or null check is applied to address.
            if (!vtxos.IsSet)
                throw new JsonException("Property is required for class OffboardVtxosRequest: vtxos.");

            if (vtxos.IsSet && vtxos.Value == null)
                throw new JsonException("Property is not nullable for class OffboardVtxosRequest: vtxos.");

            // The address Option is handed over as read, so a member that never appeared stays
            // unset in the object rather than becoming null.
            return new OffboardVtxosRequest(vtxos.Value!, address);
        }

        /// <summary>
        /// Serializes a <see cref="OffboardVtxosRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="offboardVtxosRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, OffboardVtxosRequest offboardVtxosRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, offboardVtxosRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="OffboardVtxosRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="offboardVtxosRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, OffboardVtxosRequest offboardVtxosRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("vtxos");
            JsonSerializer.Serialize(writer, offboardVtxosRequest.Vtxos, jsonSerializerOptions);
            // The three cases are: unset writes no address member, set to null writes "address":
            // null, and set to a string writes that string. For example, a request read from
            // {"vtxos": []} is written back without an address member.
            if (offboardVtxosRequest.AddressOption.IsSet)
                if (offboardVtxosRequest.AddressOption.Value != null)
                    writer.WriteString("address", offboardVtxosRequest.Address);
                else
                    writer.WriteNull("address");
        }
    }
}
