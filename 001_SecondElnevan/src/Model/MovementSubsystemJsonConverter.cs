/*
 * Reads and writes MovementSubsystem as a JSON object with two required string properties, "kind"
 * and "name". Read walks tokens to the end of the current object, records each of the two names
 * found at this object's own depth, and validates them before calling the constructor with kind
 * first and name second. Write emits both properties, kind then name, through WriteProperties.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="MovementSubsystem" />
    /// </summary>
    public class MovementSubsystemJsonConverter : JsonConverter<MovementSubsystem>
    {
        /// <summary>
        /// Deserializes json to <see cref="MovementSubsystem" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override MovementSubsystem Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Both stay at their default until their name is read; the IsSet checks below use that
            // to detect absence.
            Option<string?> kind = default;
            Option<string?> name = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Positions the reader on the value so GetString reads it; GetString throws
                    // InvalidOperationException if the value is a number, object or array.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        // Names match exactly and may appear in any order in the input; a later
                        // duplicate replaces the earlier value.
                        case "kind":
                            kind = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "name":
                            name = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // All presence checks run before the null checks, so {"kind": null} is reported as a
            // missing name, not as a null kind.
            if (!kind.IsSet)
                throw new JsonException("Property is required for class MovementSubsystem: kind.");

            if (!name.IsSet)
                throw new JsonException("Property is required for class MovementSubsystem: name.");

            // Reached only when both properties were present; a JSON null value is caught here, so
            // {"kind":"a","name":null} fails on name.
            if (kind.IsSet && kind.Value == null)
                throw new JsonException("Property is not nullable for class MovementSubsystem: kind.");

            if (name.IsSet && name.Value == null)
                throw new JsonException("Property is not nullable for class MovementSubsystem: name.");

            // The null-forgiving operators rest on the checks above, so both arguments are
            // non-null strings.
            return new MovementSubsystem(kind.Value!, name.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="MovementSubsystem" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="movementSubsystem"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, MovementSubsystem movementSubsystem, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, movementSubsystem, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="MovementSubsystem" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="movementSubsystem"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, MovementSubsystem movementSubsystem, JsonSerializerOptions jsonSerializerOptions)
        {
            // Names match those Read looks for, so Write output reads back into the same kind and
            // name.
            writer.WriteString("kind", movementSubsystem.Kind);
            writer.WriteString("name", movementSubsystem.Name);
        }
    }
}
