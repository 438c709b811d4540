/*
 * Converts LightningSendInfo to and from JSON while keeping an absent "preimage" distinct from an
 * explicit null. Read requires a non-null "state", decoded through JsonSerializer with the
 * caller's options, and passes the preimage Option on unchanged, so the model's PreimageOption
 * records whether the member appeared. Write emits state through
 * LightningSendStateKindValueConverter and includes preimage only when that Option is set.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="LightningSendInfo" />
    /// </summary>
    public class LightningSendInfoJsonConverter : JsonConverter<LightningSendInfo>
    {
        /// <summary>
        /// Deserializes json to <see cref="LightningSendInfo" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override LightningSendInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token, marking this object's closing token and its direct
            // members.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // state must end up set and non-null. preimage may stay unset, in which case Write
            // later omits it.
            Option<LightningSendStateKind?> state = default;
            Option<string?> preimage = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Members of nested values lie deeper and are skipped.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "state":
                            // The converters in the options decide which strings map to which
                            // LightningSendStateKind. A JSON null gives null and is rejected
                            // below.
                            state = new Option<LightningSendStateKind?>(JsonSerializer.Deserialize<LightningSendStateKind?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "preimage":
                            // A JSON null gives null, so the Option is set but empty and Write
                            // later emits "preimage": null again. A number or other non-string
                            // value makes GetString throw InvalidOperationException.
                            preimage = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!state.IsSet)
                throw new JsonException("Property is required for class LightningSendInfo: state.");

            if (state.IsSet && state.Value == null)
                throw new JsonException("Property is not nullable for class LightningSendInfo: state.");

            // The preimage Option goes to the constructor as it was read, and stays unset when the
            // member was missing.
            return new LightningSendInfo(state.Value!.Value!, preimage);
        }

        /// <summary>
        /// Serializes a <see cref="LightningSendInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="lightningSendInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, LightningSendInfo lightningSendInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, lightningSendInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="LightningSendInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="lightningSendInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, LightningSendInfo lightningSendInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            // State is written through the value converter rather than through the serializer
            // options used in Read, so both must agree on the string form for a round trip.
            writer.WriteString("state", LightningSendStateKindValueConverter.ToJsonValue(lightningSendInfo.State));
            // There are three outcomes: an unset Option writes nothing, a set null writes
            // "preimage": null, and a set string writes the string. Assigning the Preimage
            // property, even to null, wraps the value in a new Option.
            if (lightningSendInfo.PreimageOption.IsSet)
                if (lightningSendInfo.PreimageOption.Value != null)
                    writer.WriteString("preimage", lightningSendInfo.Preimage);
                else
                    writer.WriteNull("preimage");
        }
    }
}
