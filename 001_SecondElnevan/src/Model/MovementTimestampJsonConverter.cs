/*
 * Converts MovementTimestamp to and from a JSON object whose keys are created_at, updated_at and
 * completed_at. Read steps through tokens until the end token that closes the starting object or
 * array. It keeps each recognised top-level value in an Option, then requires created_at and
 * updated_at to be present and non-null before building the instance. Write opens an object and
 * hands the content to WriteProperties, which formats each date with its format property instead
 * of the serializer options. completed_at may be missing or null in both directions.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="MovementTimestamp" />
    /// </summary>
    public class MovementTimestampJsonConverter : JsonConverter<MovementTimestamp>
    {
        /// <summary>
        /// The format to use to serialize CreatedAt
        /// </summary>
        public string CreatedAtFormat { get; private set; } = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK";

        /// <summary>
        /// The format to use to serialize UpdatedAt
        /// </summary>
        public string UpdatedAtFormat { get; private set; } = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK";

        /// <summary>
        /// The format to use to serialize CompletedAt
        /// </summary>
        public string CompletedAtFormat { get; private set; } = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK";

        /// <summary>
        /// Deserializes json to <see cref="MovementTimestamp" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override MovementTimestamp Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token: the token that closes it has the same depth, and its own
            // property names sit exactly one level deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The reader must already be on the value's first token; a scalar such as a string or
            // number is rejected with a bare JsonException.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            // Kept so the loop knows whether to stop at EndObject or EndArray.
            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each field starts as the default Option, which the checks after the loop treat as
            // absent; assigning a new Option records that the key appeared, even when its value
            // was JSON null.
            Option<DateTime?> createdAt = default;
            Option<DateTime?> updatedAt = default;
            Option<DateTime?> completedAt = default;

            while (utf8JsonReader.Read())
            {
                // The depth test stops a closing brace of some nested object inside a value from
                // ending the loop early.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names one level below the start count. For example, with the start at depth
                // 0, top-level names are at depth 1 and a created_at inside a nested object is at
                // depth 2, so it is ignored.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the property name onto its value, which the matching case then
                    // consumes.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        // Keys match exactly and are case-sensitive; if a key repeats, the later
                        // value overwrites the earlier one.
                        case "created_at":
                            // Going through JsonSerializer applies any DateTime handling
                            // configured in the options; a JSON null comes back as null and is
                            // rejected after the loop.
                            createdAt = new Option<DateTime?>(JsonSerializer.Deserialize<DateTime?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "updated_at":
                            updatedAt = new Option<DateTime?>(JsonSerializer.Deserialize<DateTime?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "completed_at":
                            completedAt = new Option<DateTime?>(JsonSerializer.Deserialize<DateTime?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        // Values of unknown keys are not skipped explicitly: the loop reads
                        // through their tokens, and the depth check keeps their nested names from
                        // matching.
                        default:
                            break;
                    }
                }
            }

            // created_at and updated_at are required; completed_at may be absent.
            if (!createdAt.IsSet)
                throw new JsonException("Property is required for class MovementTimestamp: created_at.");

            if (!updatedAt.IsSet)
                throw new JsonException("Property is required for class MovementTimestamp: updated_at.");

            // A key that is present with a null value is a separate failure from a missing key.
            if (createdAt.IsSet && createdAt.Value == null)
                throw new JsonException("Property is not nullable for class MovementTimestamp: created_at.");

            if (updatedAt.IsSet && updatedAt.Value == null)
                throw new JsonException("Property is not nullable for class MovementTimestamp: updated_at.");

            // The first Value unwraps the Option and the second unwraps the DateTime?. completedAt
            // is passed on as an Option, so the instance still knows whether the key was absent or
            // null.
            return new MovementTimestamp(createdAt.Value!.Value!, updatedAt.Value!.Value!, completedAt);
        }

        /// <summary>
        /// Serializes a <see cref="MovementTimestamp" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="movementTimestamp"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, MovementTimestamp movementTimestamp, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // WriteProperties writes only name/value pairs, so it relies on the object opened just
            // above.
            WriteProperties(writer, movementTimestamp, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="MovementTimestamp" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="movementTimestamp"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, MovementTimestamp movementTimestamp, JsonSerializerOptions jsonSerializerOptions)
        {
            // The format gives seven fractional digits, and K adds Z for UTC, an offset for local
            // time and nothing for an unspecified kind; the serializer options are not used here.
            writer.WriteString("created_at", movementTimestamp.CreatedAt.ToString(CreatedAtFormat));
            writer.WriteString("updated_at", movementTimestamp.UpdatedAt.ToString(UpdatedAtFormat));
            // Three outcomes: if unset, completed_at is left out; if set to null, JSON null is
            // written; if set to a value, the formatted date is written.
            if (movementTimestamp.CompletedAtOption.IsSet)
                if (movementTimestamp.CompletedAtOption.Value != null)
                    writer.WriteString("completed_at", movementTimestamp.CompletedAtOption.Value!.Value.ToString(CompletedAtFormat));
                else
                    writer.WriteNull("completed_at");
        }
    }
}
