/*
 * Converts ExitCanceledState, which carries one integer tip height, to and from JSON. Read scans
 * the direct properties of one object for "tip_height", requires it to be present and non-null,
 * and passes its value to the constructor. Write wraps WriteProperties, which emits the number, in
 * object braces.
 */
using System;
using Second.Elnevan.Client;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitCanceledState" />
    /// </summary>
    public class ExitCanceledStateJsonConverter : JsonConverter<ExitCanceledState>
    {
        /// <inheritdoc/>
        public override ExitCanceledState Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<int?> tipHeight = default;

            // Each Read advances one token; the loop ends at the end token whose depth equals the
            // starting depth, so the closing tokens of nested objects or arrays do not stop it.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names exactly one level below the start count: for a start at depth 0,
                // top-level names sit at depth 1, while a name inside a nested value sits at depth
                // 2 or more. The values of unknown properties are passed over token by token by
                // the loop.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "tip_height":
                            // A JSON null is kept as a set but empty option. Any other token goes
                            // through GetInt32, which throws for non-numbers and for numbers
                            // outside the int range or with a fraction, such as 3000000000 or 1.5.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitCanceledState: tip_height.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitCanceledState: tip_height.");

            // Both checks above have passed, so the nullable holds a value here.
            return new ExitCanceledState(tipHeight.Value!.Value);
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, ExitCanceledState exitCanceledState, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitCanceledState, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <inheritdoc/>
        public void WriteProperties(Utf8JsonWriter writer, ExitCanceledState exitCanceledState, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("tip_height", exitCanceledState.TipHeight);
        }
    }
}
