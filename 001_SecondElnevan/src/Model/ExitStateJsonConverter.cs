/*
 * Reads and writes ExitState, a wrapper for nine alternative shapes, as one flat JSON object. Read
 * scans ahead on a copy of the reader. When it meets a property directly inside the object, it
 * tries every alternative from further copies taken at the object's start. It then drives the real
 * reader to the closing token and wraps the first alternative that came back non-null. Write opens
 * one object, lets each present alternative's own converter write its properties into it, and
 * closes it.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    public class ExitStateJsonConverter : JsonConverter<ExitState>
    {
        public override ExitState Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // This is the depth of the opening token. An end token at this same depth closes the
            // value, and a property name one level deeper belongs directly to it. For an object
            // starting at depth 0, "tip_height" sits at depth 1. A key inside a nested
            // "confirmed_block" sits at depth 2 and is ignored.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Anything other than the start of an object or array, such as a string or null token,
            // is rejected before any reading.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // There is one slot per alternative, and each stays null unless its attempt sets it.
            // The order of the checks at the end decides which one wins.
            ExitStateOneOf exitStateOneOf = default;
            ExitStateOneOf1 exitStateOneOf1 = default;
            ExitStateOneOf2 exitStateOneOf2 = default;
            ExitStateOneOf3 exitStateOneOf3 = default;
            ExitStateOneOf4 exitStateOneOf4 = default;
            ExitStateOneOf5 exitStateOneOf5 = default;
            ExitStateOneOf6 exitStateOneOf6 = default;
            ExitStateOneOf7 exitStateOneOf7 = default;
            ExitStateOneOf8 exitStateOneOf8 = default;

            // Utf8JsonReader is a struct, so this assignment copies its state. Scanning with the
            // copy leaves the caller's reader on the opening token.
            Utf8JsonReader utf8JsonReaderOneOf = utf8JsonReader;

            while (utf8JsonReaderOneOf.Read())
            {
                // The scan stops only at the end token that matches the opening one at the same
                // depth, so nested objects and arrays do not end it early.
                if ((startingTokenType == JsonTokenType.StartObject && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReaderOneOf.CurrentDepth) ||
                    (startingTokenType == JsonTokenType.StartArray && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReaderOneOf.CurrentDepth))
                    break;

                // The attempts run once for each property found directly in the object, not once
                // in total. Every attempt starts from a fresh copy of the unmoved original reader,
                // so repeated passes read the same input. An empty object {} has no such property,
                // so nothing is attempted and the method ends in the JsonException at the bottom.
                if (utf8JsonReaderOneOf.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReaderOneOf.CurrentDepth - 1)
                {
                    Utf8JsonReader utf8JsonReaderExitStateOneOf = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitStateOneOf, jsonSerializerOptions, out exitStateOneOf);

                    Utf8JsonReader utf8JsonReaderExitStateOneOf1 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitStateOneOf1, jsonSerializerOptions, out exitStateOneOf1);

                    Utf8JsonReader utf8JsonReaderExitStateOneOf2 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitStateOneOf2, jsonSerializerOptions, out exitStateOneOf2);

                    Utf8JsonReader utf8JsonReaderExitStateOneOf3 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitStateOneOf3, jsonSerializerOptions, out exitStateOneOf3);

                    Utf8JsonReader utf8JsonReaderExitStateOneOf4 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitStateOneOf4, jsonSerializerOptions, out exitStateOneOf4);

                    Utf8JsonReader utf8JsonReaderExitStateOneOf5 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitStateOneOf5, jsonSerializerOptions, out exitStateOneOf5);

                    Utf8JsonReader utf8JsonReaderExitStateOneOf6 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitStateOneOf6, jsonSerializerOptions, out exitStateOneOf6);

                    Utf8JsonReader utf8JsonReaderExitStateOneOf7 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitStateOneOf7, jsonSerializerOptions, out exitStateOneOf7);

                    Utf8JsonReader utf8JsonReaderExitStateOneOf8 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitStateOneOf8, jsonSerializerOptions, out exitStateOneOf8);
                }
            }

            // This loop advances the real reader to the matching end token. A converter must leave
            // the reader on the last token of its value, or the serializer fails after Read
            // returns.
            while (utf8JsonReader.Read())
            {
                if ((startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth) ||
                    (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth))
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    // This steps from the property name onto its value. Tokens inside nested
                    // values pass through at deeper depths without matching the break test.
                    utf8JsonReader.GetString();
                    utf8JsonReader.Read();
                }
            }

            // If more than one alternative came back non-null, the earliest in this sequence is
            // returned and the rest are dropped.
            if (exitStateOneOf != null)
                return new ExitState(exitStateOneOf);

            if (exitStateOneOf1 != null)
                return new ExitState(exitStateOneOf1);

            if (exitStateOneOf2 != null)
                return new ExitState(exitStateOneOf2);

            if (exitStateOneOf3 != null)
                return new ExitState(exitStateOneOf3);

            if (exitStateOneOf4 != null)
                return new ExitState(exitStateOneOf4);

            if (exitStateOneOf5 != null)
                return new ExitState(exitStateOneOf5);

            if (exitStateOneOf6 != null)
                return new ExitState(exitStateOneOf6);

            if (exitStateOneOf7 != null)
                return new ExitState(exitStateOneOf7);

            if (exitStateOneOf8 != null)
                return new ExitState(exitStateOneOf8);

            // This is reached when no alternative was produced, including the empty-object case.
            throw new JsonException();
        }

        /// <summary>
        /// All present alternatives write into the single object opened here, with no wrapping
        /// property, so their fields appear side by side.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, ExitState exitState, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            if (exitState.ExitStateOneOf != null)
            {
                // This picks the first registered converter whose CanConvert accepts the
                // alternative's runtime type and casts it to reach WriteProperties. First throws
                // InvalidOperationException when none matches, and the cast throws
                // InvalidCastException if a converter of another type matches first.
                ExitStateOneOfJsonConverter exitStateOneOfJsonConverter = (ExitStateOneOfJsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitState.ExitStateOneOf.GetType()));
                exitStateOneOfJsonConverter.WriteProperties(writer, exitState.ExitStateOneOf, jsonSerializerOptions);
            }

            if (exitState.ExitStateOneOf1 != null)
            {
                ExitStateOneOf1JsonConverter exitStateOneOf1JsonConverter = (ExitStateOneOf1JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitState.ExitStateOneOf1.GetType()));
                exitStateOneOf1JsonConverter.WriteProperties(writer, exitState.ExitStateOneOf1, jsonSerializerOptions);
            }

            if (exitState.ExitStateOneOf2 != null)
            {
                ExitStateOneOf2JsonConverter exitStateOneOf2JsonConverter = (ExitStateOneOf2JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitState.ExitStateOneOf2.GetType()));
                exitStateOneOf2JsonConverter.WriteProperties(writer, exitState.ExitStateOneOf2, jsonSerializerOptions);
            }

            if (exitState.ExitStateOneOf3 != null)
            {
                ExitStateOneOf3JsonConverter exitStateOneOf3JsonConverter = (ExitStateOneOf3JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitState.ExitStateOneOf3.GetType()));
                exitStateOneOf3JsonConverter.WriteProperties(writer, exitState.ExitStateOneOf3, jsonSerializerOptions);
            }

            if (exitState.ExitStateOneOf4 != null)
            {
                ExitStateOneOf4JsonConverter exitStateOneOf4JsonConverter = (ExitStateOneOf4JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitState.ExitStateOneOf4.GetType()));
                exitStateOneOf4JsonConverter.WriteProperties(writer, exitState.ExitStateOneOf4, jsonSerializerOptions);
            }

            if (exitState.ExitStateOneOf5 != null)
            {
                ExitStateOneOf5JsonConverter exitStateOneOf5JsonConverter = (ExitStateOneOf5JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitState.ExitStateOneOf5.GetType()));
                exitStateOneOf5JsonConverter.WriteProperties(writer, exitState.ExitStateOneOf5, jsonSerializerOptions);
            }

            if (exitState.ExitStateOneOf6 != null)
            {
                ExitStateOneOf6JsonConverter exitStateOneOf6JsonConverter = (ExitStateOneOf6JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitState.ExitStateOneOf6.GetType()));
                exitStateOneOf6JsonConverter.WriteProperties(writer, exitState.ExitStateOneOf6, jsonSerializerOptions);
            }

            if (exitState.ExitStateOneOf7 != null)
            {
                ExitStateOneOf7JsonConverter exitStateOneOf7JsonConverter = (ExitStateOneOf7JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitState.ExitStateOneOf7.GetType()));
                exitStateOneOf7JsonConverter.WriteProperties(writer, exitState.ExitStateOneOf7, jsonSerializerOptions);
            }

            if (exitState.ExitStateOneOf8 != null)
            {
                ExitStateOneOf8JsonConverter exitStateOneOf8JsonConverter = (ExitStateOneOf8JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitState.ExitStateOneOf8.GetType()));
                exitStateOneOf8JsonConverter.WriteProperties(writer, exitState.ExitStateOneOf8, jsonSerializerOptions);
            }

            // ExitState adds no properties of its own and this call writes nothing, so the object
            // holds only the alternatives' properties.
            WriteProperties(writer, exitState, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        public void WriteProperties(Utf8JsonWriter writer, ExitState exitState, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
