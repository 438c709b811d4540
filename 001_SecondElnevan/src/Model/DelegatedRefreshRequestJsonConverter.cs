/*
 * Converts DelegatedRefreshRequest to and from a JSON object with one required member, "vtxos", a
 * list of strings. Read scans the object's top-level keys, hands the "vtxos" value to
 * JsonSerializer with the caller's options, and throws if the key is missing or null. Write opens
 * the object and calls WriteProperties, which serializes the list with the same options.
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
    /// A Json converter for type <see cref="DelegatedRefreshRequest" />
    /// </summary>
    public class DelegatedRefreshRequestJsonConverter : JsonConverter<DelegatedRefreshRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="DelegatedRefreshRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override DelegatedRefreshRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the end token at this depth finishes reading, and only
            // names one level deeper count as members of this object.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Scalars and null fail here with a JsonException that carries no message.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<List<string>?> vtxos = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // An array start is accepted, but its elements hold no property names at the
                // member depth, so reading ends in the required-property error below.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the name onto the value, which the switch then consumes or leaves
                    // to the depth tests.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "vtxos":
                            // Deserialize reads the whole array and leaves the reader on its
                            // closing bracket, one level deeper than currentDepth, so the loop
                            // neither stops there nor takes its contents as keys. For
                            // {"vtxos":["a","b"]} this stores a two-item list; [] stores an empty
                            // list, which passes the checks; a JSON null stores null.
                            vtxos = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Presence is tested first, so a missing key and an explicit null give different
            // messages.
            if (!vtxos.IsSet)
                throw new JsonException("Property is required for class DelegatedRefreshRequest: vtxos.");

            if (vtxos.IsSet && vtxos.Value == null)
                throw new JsonException("Property is not nullable for class DelegatedRefreshRequest: vtxos.");

            return new DelegatedRefreshRequest(vtxos.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="DelegatedRefreshRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="delegatedRefreshRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, DelegatedRefreshRequest delegatedRefreshRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, delegatedRefreshRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="DelegatedRefreshRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="delegatedRefreshRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, DelegatedRefreshRequest delegatedRefreshRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("vtxos");
            // The list goes through JsonSerializer with the caller's options, so a null Vtxos is
            // written as a JSON null.
            JsonSerializer.Serialize(writer, delegatedRefreshRequest.Vtxos, jsonSerializerOptions);
        }
    }
}
