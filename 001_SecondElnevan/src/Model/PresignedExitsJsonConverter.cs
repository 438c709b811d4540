/*
 * Converts PresignedExits, a pair of lists, to and from JSON. Read walks one object's top-level
 * members, deserializes exits and waves as lists through JsonSerializer with the same options, and
 * requires both to be present and non-null. Write wraps WriteProperties in braces, and
 * WriteProperties serializes both lists with the caller's options.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A JsonConverter for type <see cref="PresignedExits" />
    /// </summary>
    public class PresignedExitsJsonConverter : JsonConverter<PresignedExits>
    {
        /// <summary>
        /// Deserializes json to <see cref="PresignedExits" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override PresignedExits Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the loop stops at the closing token of this depth.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Anything but an object or array start is rejected with an empty JsonException.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Unset Options mark members not seen yet; a member seen with a null value is set but
            // holds null.
            Option<List<PresignedExit>?> exits = default;
            Option<List<PresignedWave>?> waves = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names inside the list elements are deeper and are not treated as members here.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Steps onto the value so Deserialize starts at the list's opening bracket, or
                    // at a null token.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "exits":
                            // An empty array gives an empty list, which passes the checks below; a
                            // JSON null gives null, which does not. A repeated exits member
                            // replaces the earlier list.
                            exits = new Option<List<PresignedExit>?>(JsonSerializer.Deserialize<List<PresignedExit>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "waves":
                            waves = new Option<List<PresignedWave>?>(JsonSerializer.Deserialize<List<PresignedWave>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing members are reported before null ones, so with both absent the error names
            // exits.
            if (!exits.IsSet)
                throw new JsonException("Property is required for class PresignedExits: exits.");

            if (!waves.IsSet)
                throw new JsonException("Property is required for class PresignedExits: waves.");

            if (exits.IsSet && exits.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExits: exits.");

            if (waves.IsSet && waves.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExits: waves.");

            // Both values are non-null after the checks above, so the null-forgiving operators
            // hold.
            return new PresignedExits(exits.Value!, waves.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="PresignedExits" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExits"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, PresignedExits presignedExits, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, presignedExits, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="PresignedExits" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExits"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, PresignedExits presignedExits, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("exits");
            // Elements are written by whatever converters the options hold for PresignedExit and
            // PresignedWave, and a null list is written as JSON null.
            JsonSerializer.Serialize(writer, presignedExits.Exits, jsonSerializerOptions);
            writer.WritePropertyName("waves");
            JsonSerializer.Serialize(writer, presignedExits.Waves, jsonSerializerOptions);
        }
    }
}
