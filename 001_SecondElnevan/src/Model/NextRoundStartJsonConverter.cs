/*
 * Converts NextRoundStart to and from a JSON object with a single required, non-null key,
 * start_time. Read walks tokens to the end of the starting object or array and keeps the value of
 * a top-level start_time. It then fails if that value was missing or null. Write wraps
 * WriteProperties in an object and formats the date with StartTimeFormat rather than the
 * serializer options.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="NextRoundStart" />
    /// </summary>
    public class NextRoundStartJsonConverter : JsonConverter<NextRoundStart>
    {
        /// <summary>
        /// The format to use to serialize StartTime
        /// </summary>
        public string StartTimeFormat { get; private set; } = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK";

        /// <summary>
        /// Deserializes json to <see cref="NextRoundStart" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override NextRoundStart Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The closing token has this same depth, and direct property names are one level
            // deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The reader must already be on an opening token; any other token type fails right
            // away.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            // If the input is an array, names inside its elements are two levels down and never
            // match, so the required check below throws.
            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Stays in its default, absent state unless a top-level start_time is read.
            Option<DateTime?> startTime = default;

            while (utf8JsonReader.Read())
            {
                // Compares depth so that closing braces inside nested values do not end the scan.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names in nested objects are skipped, so only the outer start_time counts.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Steps from the name to its value before the switch reads it.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "start_time":
                            // Reads through the serializer options; JSON null becomes null here
                            // and is rejected after the loop. A repeated key keeps the last value.
                            startTime = new Option<DateTime?>(JsonSerializer.Deserialize<DateTime?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        // Unknown keys fall through, and the loop reads past their value tokens.
                        default:
                            break;
                    }
                }
            }

            if (!startTime.IsSet)
                throw new JsonException("Property is required for class NextRoundStart: start_time.");

            // A start_time that is present but null fails separately from a missing one.
            if (startTime.IsSet && startTime.Value == null)
                throw new JsonException("Property is not nullable for class NextRoundStart: start_time.");

            // Value! unwraps the Option, and .Value unwraps the DateTime? that the check above has
            // shown to be non-null.
            return new NextRoundStart(startTime.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="NextRoundStart" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="nextRoundStart"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, NextRoundStart nextRoundStart, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // Writes bare pairs into the object opened above.
            WriteProperties(writer, nextRoundStart, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="NextRoundStart" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="nextRoundStart"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, NextRoundStart nextRoundStart, JsonSerializerOptions jsonSerializerOptions)
        {
            // Uses the fixed format, not the options, so any DateTime converter in the options
            // affects reading but not writing.
            writer.WriteString("start_time", nextRoundStart.StartTime.ToString(StartTimeFormat));
        }
    }
}
