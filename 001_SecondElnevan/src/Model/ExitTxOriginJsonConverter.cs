/*
 * Reads and writes ExitTxOrigin, a holder for one of three variant types. Read first scans a copy
 * of the reader, and once a direct member is seen it tries to deserialize the whole object as each
 * variant from its start. It then advances the real reader to the object's end and returns the
 * first variant that produced a value. Write opens one object and lets the converter registered
 * for each non-null variant write that variant's members into it.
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
    /// A Json converter for type <see cref="ExitTxOrigin" />
    /// </summary>
    public class ExitTxOriginJsonConverter : JsonConverter<ExitTxOrigin>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitTxOrigin" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitTxOrigin Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Utf8JsonReader is a struct, so this copy scans ahead while the caller's reader stays
            // on the opening token; the copies taken below therefore all start at the object's
            // beginning.
            Utf8JsonReader utf8JsonReaderOneOf = utf8JsonReader;
            ExitTxOriginOneOf? exitTxOriginOneOf = null;
            ExitTxOriginOneOf1? exitTxOriginOneOf1 = null;
            ExitTxOriginOneOf2? exitTxOriginOneOf2 = null;

            while (utf8JsonReaderOneOf.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                if (utf8JsonReaderOneOf.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReaderOneOf.CurrentDepth - 1)
                {
                    // Each attempt gets its own copy, so one variant's failed or partial read
                    // cannot move the others or the main reader. Every later direct member repeats
                    // the three attempts on the same input, and the out values from the last round
                    // are the ones checked below.
                    Utf8JsonReader utf8JsonReaderExitTxOriginOneOf = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitTxOriginOneOf, jsonSerializerOptions, out exitTxOriginOneOf);

                    Utf8JsonReader utf8JsonReaderExitTxOriginOneOf1 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitTxOriginOneOf1, jsonSerializerOptions, out exitTxOriginOneOf1);

                    Utf8JsonReader utf8JsonReaderExitTxOriginOneOf2 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitTxOriginOneOf2, jsonSerializerOptions, out exitTxOriginOneOf2);
                }
            }

            // The real reader is walked to the matching end token, because System.Text.Json
            // expects a converter to leave the reader on the last token of the value it read.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? unknownOneOfDiscriminatorPropertyName = utf8JsonReader.GetString();
                    // Steps onto the member's value; the loop passes over the tokens of nested
                    // values because their depth never matches.
                    utf8JsonReader.Read();
                }
            }

            // The order of these checks sets precedence: if the input fits more than one variant,
            // the first check wins. For {} no member triggers an attempt, all three stay null, and
            // the throw below is reached.
            if (exitTxOriginOneOf != null)
                return new ExitTxOrigin(exitTxOriginOneOf);

            if (exitTxOriginOneOf1 != null)
                return new ExitTxOrigin(exitTxOriginOneOf1);

            if (exitTxOriginOneOf2 != null)
                return new ExitTxOrigin(exitTxOriginOneOf2);

            throw new JsonException();
        }

        /// <summary>
        /// Serializes a <see cref="ExitTxOrigin" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTxOrigin"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitTxOrigin exitTxOrigin, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            if (exitTxOrigin.ExitTxOriginOneOf != null)
            {
                // Needs a converter of exactly this type among the options. First throws if no
                // converter can convert the value, and the cast throws if the first match is some
                // other converter.
                ExitTxOriginOneOfJsonConverter exitTxOriginOneOfJsonConverter = (ExitTxOriginOneOfJsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitTxOrigin.ExitTxOriginOneOf.GetType()));
                exitTxOriginOneOfJsonConverter.WriteProperties(writer, exitTxOrigin.ExitTxOriginOneOf, jsonSerializerOptions);
            }

            if (exitTxOrigin.ExitTxOriginOneOf1 != null)
            {
                ExitTxOriginOneOf1JsonConverter exitTxOriginOneOf1JsonConverter = (ExitTxOriginOneOf1JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitTxOrigin.ExitTxOriginOneOf1.GetType()));
                exitTxOriginOneOf1JsonConverter.WriteProperties(writer, exitTxOrigin.ExitTxOriginOneOf1, jsonSerializerOptions);
            }

            if (exitTxOrigin.ExitTxOriginOneOf2 != null)
            {
                ExitTxOriginOneOf2JsonConverter exitTxOriginOneOf2JsonConverter = (ExitTxOriginOneOf2JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitTxOrigin.ExitTxOriginOneOf2.GetType()));
                exitTxOriginOneOf2JsonConverter.WriteProperties(writer, exitTxOrigin.ExitTxOriginOneOf2, jsonSerializerOptions);
            }

            // This converter's own WriteProperties has an empty body, so the members in the output
            // are only those the variants wrote above.
            WriteProperties(writer, exitTxOrigin, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitTxOrigin" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTxOrigin"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitTxOrigin exitTxOrigin, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
