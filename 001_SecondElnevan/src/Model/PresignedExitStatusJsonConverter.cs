/*
 * Reads and writes PresignedExitStatus, a value that takes one of three shapes, all written as one
 * flat JSON object. Read first scans a copy of the reader and, at each top-level member, tries all
 * three variant types from the start of the object. It then drains the real reader to the closing
 * token and builds the status from the first variant that came back non-null, in the order OneOf,
 * OneOf1, OneOf2. Write opens one object, lets each non-null variant's own converter write its
 * members into it, then adds this type's members, of which there are none.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A JsonConverter for type <see cref="PresignedExitStatus" />
    /// </summary>
    public class PresignedExitStatusJsonConverter : JsonConverter<PresignedExitStatus>
    {
        /// <summary>
        /// Deserializes json to <see cref="PresignedExitStatus" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override PresignedExitStatus Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token, shared by both loops to find the matching closing token
            // and to pick out top-level member names.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // All three start null; only the attempts in the first loop can set them.
            PresignedExitStatusOneOf? presignedExitStatusOneOf = null;
            PresignedExitStatusOneOf1? presignedExitStatusOneOf1 = null;
            PresignedExitStatusOneOf2? presignedExitStatusOneOf2 = null;

            // Utf8JsonReader is a struct, so this assignment copies its position; reading on the
            // copy leaves the caller's reader on the opening token for the attempts below and for
            // the second loop.
            Utf8JsonReader utf8JsonReaderOneOf = utf8JsonReader;
            while (utf8JsonReaderOneOf.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                // Any top-level member name triggers the attempts, not a particular one; each time
                // all three are redone from the opening token and overwrite the previous results,
                // so an object with three members runs nine attempts.
                if (utf8JsonReaderOneOf.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReaderOneOf.CurrentDepth - 1)
                {
                    // Copied from the outer reader rather than the scanning copy, so every attempt
                    // starts at the opening token and parses the whole object.
                    Utf8JsonReader utf8JsonReaderPresignedExitStatusOneOf = utf8JsonReader;
                    // Whatever TryDeserialize writes to the out variable is what the checks after
                    // the second loop test.
                    ClientUtils.TryDeserialize<PresignedExitStatusOneOf>(ref utf8JsonReaderPresignedExitStatusOneOf, jsonSerializerOptions, out presignedExitStatusOneOf);

                    Utf8JsonReader utf8JsonReaderPresignedExitStatusOneOf1 = utf8JsonReader;
                    ClientUtils.TryDeserialize<PresignedExitStatusOneOf1>(ref utf8JsonReaderPresignedExitStatusOneOf1, jsonSerializerOptions, out presignedExitStatusOneOf1);

                    Utf8JsonReader utf8JsonReaderPresignedExitStatusOneOf2 = utf8JsonReader;
                    ClientUtils.TryDeserialize<PresignedExitStatusOneOf2>(ref utf8JsonReaderPresignedExitStatusOneOf2, jsonSerializerOptions, out presignedExitStatusOneOf2);
                }
            }

            // Advances the caller's reader through the object so it ends on the matching closing
            // token, as a JsonConverter's Read has to; the switch below has only a default branch,
            // so no member is read here.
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
                        default:
                            break;
                    }
                }
            }

            // The order sets precedence: if more than one variant came back non-null, OneOf wins
            // over OneOf1 and OneOf1 over OneOf2.
            if (presignedExitStatusOneOf != null)
                return new PresignedExitStatus(presignedExitStatusOneOf);

            if (presignedExitStatusOneOf1 != null)
                return new PresignedExitStatus(presignedExitStatusOneOf1);

            if (presignedExitStatusOneOf2 != null)
                return new PresignedExitStatus(presignedExitStatusOneOf2);

            // Reached when no attempt ran or none produced a value; for {} there are no member
            // names, so nothing is tried and this throws.
            throw new JsonException();
        }

        /// <summary>
        /// Serializes a <see cref="PresignedExitStatus" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExitStatus"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, PresignedExitStatus presignedExitStatus, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // Each variant's members are written flat into the one object opened above, not under
            // a key of their own.
            if (presignedExitStatus.PresignedExitStatusOneOf != null)
            {
                // Looks up the variant's converter in the options by CanConvert and casts it; with
                // no matching converter First throws, and if the first match is of another
                // converter type the cast throws.
                PresignedExitStatusOneOfJsonConverter presignedExitStatusOneOfJsonConverter = (PresignedExitStatusOneOfJsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(presignedExitStatus.PresignedExitStatusOneOf.GetType()));
                presignedExitStatusOneOfJsonConverter.WriteProperties(writer, presignedExitStatus.PresignedExitStatusOneOf, jsonSerializerOptions);
            }

            if (presignedExitStatus.PresignedExitStatusOneOf1 != null)
            {
                PresignedExitStatusOneOf1JsonConverter presignedExitStatusOneOf1JsonConverter = (PresignedExitStatusOneOf1JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(presignedExitStatus.PresignedExitStatusOneOf1.GetType()));
                presignedExitStatusOneOf1JsonConverter.WriteProperties(writer, presignedExitStatus.PresignedExitStatusOneOf1, jsonSerializerOptions);
            }

            if (presignedExitStatus.PresignedExitStatusOneOf2 != null)
            {
                PresignedExitStatusOneOf2JsonConverter presignedExitStatusOneOf2JsonConverter = (PresignedExitStatusOneOf2JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(presignedExitStatus.PresignedExitStatusOneOf2.GetType()));
                presignedExitStatusOneOf2JsonConverter.WriteProperties(writer, presignedExitStatus.PresignedExitStatusOneOf2, jsonSerializerOptions);
            }

            // Adds this type's own members, which the empty method below turns into a no-op.
            WriteProperties(writer, presignedExitStatus, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="PresignedExitStatus" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExitStatus"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, PresignedExitStatus presignedExitStatus, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
