/*
 * Represents a round status that takes one of six shapes, kept as six separate properties of which
 * each internal constructor fills one. Reading tries every shape against the same JSON object,
 * then moves the caller's reader past the object and keeps the first shape, in declaration order,
 * that produced a non-null value. Writing opens a single object and asks the converter registered
 * for each non-null shape to write that shape's properties into it, then closes it. The JSON
 * options passed to Write must contain those per-shape converters for writing to succeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// Shapes not set by the chosen constructor stay null. The public setters allow more than one
    /// to be set later, and Write would then emit the properties of each into the same object.
    /// </summary>
    public class RoundStatus : IValidatableObject
    {
        internal RoundStatus(RoundStatusOneOf roundStatusOneOf)
        {
            RoundStatusOneOf = roundStatusOneOf;
        }

        internal RoundStatus(RoundStatusOneOf1 roundStatusOneOf1)
        {
            RoundStatusOneOf1 = roundStatusOneOf1;
        }

        internal RoundStatus(RoundStatusOneOf2 roundStatusOneOf2)
        {
            RoundStatusOneOf2 = roundStatusOneOf2;
        }

        internal RoundStatus(RoundStatusOneOf3 roundStatusOneOf3)
        {
            RoundStatusOneOf3 = roundStatusOneOf3;
        }

        internal RoundStatus(RoundStatusOneOf4 roundStatusOneOf4)
        {
            RoundStatusOneOf4 = roundStatusOneOf4;
        }

        internal RoundStatus(RoundStatusOneOf5 roundStatusOneOf5)
        {
            RoundStatusOneOf5 = roundStatusOneOf5;
        }


        /// <summary>
        /// Read fills exactly one of these six through a constructor, so a non-null property marks
        /// which shape this status holds.
        /// </summary>
        public RoundStatusOneOf RoundStatusOneOf { get; set; }
        public RoundStatusOneOf1 RoundStatusOneOf1 { get; set; }
        public RoundStatusOneOf2 RoundStatusOneOf2 { get; set; }
        public RoundStatusOneOf3 RoundStatusOneOf3 { get; set; }
        public RoundStatusOneOf4 RoundStatusOneOf4 { get; set; }
        public RoundStatusOneOf5 RoundStatusOneOf5 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Only the class header is written; none of the shape properties appear in this text.
            sb.Append("class RoundStatus {\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type RoundStatus
    /// </summary>
    public class RoundStatusJsonConverter : JsonConverter<RoundStatus>
    {
        /// <summary>
        /// Returns a RoundStatus from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override RoundStatus Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token, used both to find the matching end token and to
            // recognise property names at the object's top level.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            RoundStatusOneOf? roundStatusOneOf = default;
            RoundStatusOneOf1? roundStatusOneOf1 = default;
            RoundStatusOneOf2? roundStatusOneOf2 = default;
            RoundStatusOneOf3? roundStatusOneOf3 = default;
            RoundStatusOneOf4? roundStatusOneOf4 = default;
            RoundStatusOneOf5? roundStatusOneOf5 = default;

            // Utf8JsonReader is a struct, so this assignment gives an independent scanner.
            // Advancing it leaves the caller's reader on the start token, which is where every
            // shape attempt below begins.
            Utf8JsonReader utf8JsonReaderOneOf = utf8JsonReader;
            while (utf8JsonReaderOneOf.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                // For each top-level property name the scan meets, all six shapes are tried again
                // from a fresh copy of the unadvanced reader, so every attempt sees the whole
                // object. Each round overwrites the out values, so the last round is what counts.
                // An object with no properties triggers no attempt, leaves all six null and ends
                // in the exception below.
                if (utf8JsonReaderOneOf.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReaderOneOf.CurrentDepth - 1)
                {
                    Utf8JsonReader utf8JsonReaderRoundStatusOneOf = utf8JsonReader;
                    // No return value of TryDeserialize is read; only the out variable decides
                    // whether this shape counts.
                    ClientUtils.TryDeserialize<RoundStatusOneOf>(ref utf8JsonReaderRoundStatusOneOf, jsonSerializerOptions, out roundStatusOneOf);

                    Utf8JsonReader utf8JsonReaderRoundStatusOneOf1 = utf8JsonReader;
                    ClientUtils.TryDeserialize<RoundStatusOneOf1>(ref utf8JsonReaderRoundStatusOneOf1, jsonSerializerOptions, out roundStatusOneOf1);

                    Utf8JsonReader utf8JsonReaderRoundStatusOneOf2 = utf8JsonReader;
                    ClientUtils.TryDeserialize<RoundStatusOneOf2>(ref utf8JsonReaderRoundStatusOneOf2, jsonSerializerOptions, out roundStatusOneOf2);

                    Utf8JsonReader utf8JsonReaderRoundStatusOneOf3 = utf8JsonReader;
                    ClientUtils.TryDeserialize<RoundStatusOneOf3>(ref utf8JsonReaderRoundStatusOneOf3, jsonSerializerOptions, out roundStatusOneOf3);

                    Utf8JsonReader utf8JsonReaderRoundStatusOneOf4 = utf8JsonReader;
                    ClientUtils.TryDeserialize<RoundStatusOneOf4>(ref utf8JsonReaderRoundStatusOneOf4, jsonSerializerOptions, out roundStatusOneOf4);

                    Utf8JsonReader utf8JsonReaderRoundStatusOneOf5 = utf8JsonReader;
                    ClientUtils.TryDeserialize<RoundStatusOneOf5>(ref utf8JsonReaderRoundStatusOneOf5, jsonSerializerOptions, out roundStatusOneOf5);
                }
            }

            // This second pass moves the caller's real reader to the object's matching end token,
            // where a converter must leave it when Read returns. It reads each property name and
            // steps onto its value, but stores nothing.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    utf8JsonReader.GetString();
                    utf8JsonReader.Read();
                }
            }

            // The first non-null shape in this order wins even if several produced values.
            // Example: had both the RoundStatusOneOf1 and RoundStatusOneOf2 attempts succeeded,
            // the result would hold only RoundStatusOneOf1.
            if (roundStatusOneOf != null)
                return new RoundStatus(roundStatusOneOf);

            if (roundStatusOneOf1 != null)
                return new RoundStatus(roundStatusOneOf1);

            if (roundStatusOneOf2 != null)
                return new RoundStatus(roundStatusOneOf2);

            if (roundStatusOneOf3 != null)
                return new RoundStatus(roundStatusOneOf3);

            if (roundStatusOneOf4 != null)
                return new RoundStatus(roundStatusOneOf4);

            if (roundStatusOneOf5 != null)
                return new RoundStatus(roundStatusOneOf5);

            // Reached when no shape produced a value, including for an empty object.
            throw new JsonException();
        }

        /// <summary>
        /// Serializes a RoundStatus
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundStatus"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, RoundStatus roundStatus, JsonSerializerOptions jsonSerializerOptions)
        {
            // One object wraps all shapes; each shape's WriteProperties adds its fields directly,
            // without opening an object of its own.
            writer.WriteStartObject();

            if (roundStatus.RoundStatusOneOf != null)
            {
                // Takes the first converter in the options whose CanConvert accepts the runtime
                // type and casts it to the specific converter type. First throws
                // InvalidOperationException if none matches. The cast throws InvalidCastException
                // if the match is a different converter type, so both the contents and the order
                // of the options' converters matter.
                RoundStatusOneOfJsonConverter roundStatusOneOfJsonConverter = (RoundStatusOneOfJsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(roundStatus.RoundStatusOneOf.GetType()));
                roundStatusOneOfJsonConverter.WriteProperties(writer, roundStatus.RoundStatusOneOf, jsonSerializerOptions);
            }

            if (roundStatus.RoundStatusOneOf1 != null)
            {
                RoundStatusOneOf1JsonConverter roundStatusOneOf1JsonConverter = (RoundStatusOneOf1JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(roundStatus.RoundStatusOneOf1.GetType()));
                roundStatusOneOf1JsonConverter.WriteProperties(writer, roundStatus.RoundStatusOneOf1, jsonSerializerOptions);
            }

            if (roundStatus.RoundStatusOneOf2 != null)
            {
                RoundStatusOneOf2JsonConverter roundStatusOneOf2JsonConverter = (RoundStatusOneOf2JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(roundStatus.RoundStatusOneOf2.GetType()));
                roundStatusOneOf2JsonConverter.WriteProperties(writer, roundStatus.RoundStatusOneOf2, jsonSerializerOptions);
            }

            if (roundStatus.RoundStatusOneOf3 != null)
            {
                RoundStatusOneOf3JsonConverter roundStatusOneOf3JsonConverter = (RoundStatusOneOf3JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(roundStatus.RoundStatusOneOf3.GetType()));
                roundStatusOneOf3JsonConverter.WriteProperties(writer, roundStatus.RoundStatusOneOf3, jsonSerializerOptions);
            }

            if (roundStatus.RoundStatusOneOf4 != null)
            {
                RoundStatusOneOf4JsonConverter roundStatusOneOf4JsonConverter = (RoundStatusOneOf4JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(roundStatus.RoundStatusOneOf4.GetType()));
                roundStatusOneOf4JsonConverter.WriteProperties(writer, roundStatus.RoundStatusOneOf4, jsonSerializerOptions);
            }

            if (roundStatus.RoundStatusOneOf5 != null)
            {
                RoundStatusOneOf5JsonConverter roundStatusOneOf5JsonConverter = (RoundStatusOneOf5JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(roundStatus.RoundStatusOneOf5.GetType()));
                roundStatusOneOf5JsonConverter.WriteProperties(writer, roundStatus.RoundStatusOneOf5, jsonSerializerOptions);
            }

            // RoundStatus has no properties of its own, so this call adds nothing; the object's
            // content comes only from the shape writers above.
            WriteProperties(writer, roundStatus, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of RoundStatus
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundStatus"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, RoundStatus roundStatus, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
