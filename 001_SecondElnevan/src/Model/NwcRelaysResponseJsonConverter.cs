/*
 * Converts NwcRelaysResponse, whose single required member is a list of relay strings, to and from
 * JSON using System.Text.Json. Read walks one object, hands the "relays" value to JsonSerializer
 * to build a List<string>, and skips other members. It throws when the list is missing or null.
 * Write opens the object, lets WriteProperties write "relays" as an array through the serializer,
 * and closes it.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="NwcRelaysResponse" />
    /// </summary>
    public class NwcRelaysResponseJsonConverter : JsonConverter<NwcRelaysResponse>
    {
        /// <summary>
        /// Deserializes json to <see cref="NwcRelaysResponse" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override NwcRelaysResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Left unset unless a "relays" member is found, so the required check and the non-null
            // check after the loop can tell the two cases apart.
            Option<List<string>?> relays = default;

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
                        case "relays":
                            // Deserialize consumes the whole array and leaves the reader on its
                            // EndArray, so the loop resumes after it and the strings inside are
                            // not mistaken for members. For example, {"relays": ["a", "b"]} gives
                            // a list of two. The caller's options are passed on, so their settings
                            // apply to the list.
                            relays = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Reached when no "relays" member was seen, for example with {}.
            if (!relays.IsSet)
                throw new JsonException("Property is required for class NwcRelaysResponse: relays.");

            // A JSON null makes Deserialize return null, which is rejected here. An empty array []
            // passes and yields an empty list.
            if (relays.IsSet && relays.Value == null)
                throw new JsonException("Property is not nullable for class NwcRelaysResponse: relays.");

            return new NwcRelaysResponse(relays.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="NwcRelaysResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="nwcRelaysResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, NwcRelaysResponse nwcRelaysResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, nwcRelaysResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="NwcRelaysResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="nwcRelaysResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, NwcRelaysResponse nwcRelaysResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("relays");
            // The list goes through the serializer with the caller's options and comes out as a
            // JSON array of strings.
            JsonSerializer.Serialize(writer, nwcRelaysResponse.Relays, jsonSerializerOptions);
        }
    }
}
