/*
 * Converts OffboardAllRequest, whose only member, address, is optional and nullable, to and from
 * JSON using System.Text.Json. Read collects "address" from the top level of one object into an
 * Option and passes that Option straight to the constructor, so no member is required and null is
 * allowed. Write opens the object and lets WriteProperties use the Option's set state to decide
 * whether to emit the member and whether to write it as a string or as null.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="OffboardAllRequest" />
    /// </summary>
    public class OffboardAllRequestJsonConverter : JsonConverter<OffboardAllRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="OffboardAllRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override OffboardAllRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Passed to the constructor unchanged, so an object without "address" produces a
            // request whose AddressOption is still unset.
            Option<string?> address = default;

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
                        case "address":
                            // Nothing checks this value afterwards, so {"address": null} yields a
                            // set Option holding null.
                            address = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            return new OffboardAllRequest(address);
        }

        /// <summary>
        /// Serializes a <see cref="OffboardAllRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="offboardAllRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, OffboardAllRequest offboardAllRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, offboardAllRequest, jsonSerializerOptions);
            // The object is closed even when no member was written, so an unset address still
            // yields a complete {}.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="OffboardAllRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="offboardAllRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, OffboardAllRequest offboardAllRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // Three outcomes keep absence and null distinct in a round trip. An unset Option
            // writes nothing, giving {}. A set null writes "address": null. A set string such as
            // "abc" writes "address": "abc".
            if (offboardAllRequest.AddressOption.IsSet)
                if (offboardAllRequest.AddressOption.Value != null)
                    writer.WriteString("address", offboardAllRequest.Address);
                else
                    writer.WriteNull("address");
        }
    }
}
