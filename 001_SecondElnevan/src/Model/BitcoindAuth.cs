/*
 * Holds one of two alternative shapes, BitcoindAuthOneOf or BitcoindAuthOneOf1, and converts it to
 * and from a flat JSON object. Read tries both shapes on copies of the reader, then drains the
 * real reader to the object's end and keeps the first shape that came back non-null. Write opens
 * one object, finds the registered converter for each non-null shape and lets it write that
 * shape's properties straight into that object, then adds this type's own properties. Each
 * constructor fills one shape and leaves the other null, though the public setters allow both or
 * neither to be set later.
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
    /// BitcoindAuth
    /// </summary>
    public class BitcoindAuth : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BitcoindAuth" /> class.
        /// </summary>
        /// <param name="bitcoindAuthOneOf"></param>
        internal BitcoindAuth(BitcoindAuthOneOf bitcoindAuthOneOf)
        {
            BitcoindAuthOneOf = bitcoindAuthOneOf;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BitcoindAuth" /> class.
        /// </summary>
        /// <param name="bitcoindAuthOneOf1"></param>
        internal BitcoindAuth(BitcoindAuthOneOf1 bitcoindAuthOneOf1)
        {
            BitcoindAuthOneOf1 = bitcoindAuthOneOf1;
        }

        /// <summary>
        /// Gets or Sets BitcoindAuthOneOf
        /// </summary>
        public BitcoindAuthOneOf? BitcoindAuthOneOf { get; set; }

        /// <summary>
        /// Gets or Sets BitcoindAuthOneOf1
        /// </summary>
        public BitcoindAuthOneOf1? BitcoindAuthOneOf1 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Only the class name is written, so neither shape's contents appear in this text.
            StringBuilder sb = new StringBuilder();
            sb.Append("class BitcoindAuth {\n");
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
            // No rules are checked here, so validation always passes for this type.
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="BitcoindAuth" />
    /// </summary>
    public class BitcoindAuthJsonConverter : JsonConverter<BitcoindAuth>
    {
        /// <summary>
        /// Deserializes json to <see cref="BitcoindAuth" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override BitcoindAuth Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Utf8JsonReader is a struct, so this copy moves on its own. The original stays on the
            // opening token for the attempts below and for the draining loop.
            Utf8JsonReader utf8JsonReaderOneOf = utf8JsonReader;
            BitcoindAuthOneOf? bitcoindAuthOneOf = null;
            BitcoindAuthOneOf1? bitcoindAuthOneOf1 = null;

            while (utf8JsonReaderOneOf.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                if (utf8JsonReaderOneOf.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReaderOneOf.CurrentDepth - 1)
                {
                    // Each attempt starts from a fresh copy of the untouched original reader, so
                    // both shapes are tried against the whole value from its opening token. This
                    // runs once per top-level property, and each run assigns the out variables
                    // again, so the results of the last run are the ones kept.
                    Utf8JsonReader utf8JsonReaderBitcoindAuthOneOf = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderBitcoindAuthOneOf, jsonSerializerOptions, out bitcoindAuthOneOf);

                    Utf8JsonReader utf8JsonReaderBitcoindAuthOneOf1 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderBitcoindAuthOneOf1, jsonSerializerOptions, out bitcoindAuthOneOf1);
                }
            }

            // The first loop moved only copies. This pass advances the real reader to the matching
            // end token, as a converter must before it returns, without reading any values.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? unknownOneOfDiscriminatorPropertyName = utf8JsonReader.GetString();
                    // Steps onto the property's value. The value itself is not read, and its
                    // nested tokens fail the depth test on later passes.
                    utf8JsonReader.Read();
                }
            }

            // The first shape takes precedence: if both attempts produced a value, only
            // BitcoindAuthOneOf is kept.
            if (bitcoindAuthOneOf != null)
                return new BitcoindAuth(bitcoindAuthOneOf);

            if (bitcoindAuthOneOf1 != null)
                return new BitcoindAuth(bitcoindAuthOneOf1);

            // Reached when neither attempt produced a value, as with {}, where no top-level
            // property ever triggers an attempt.
            throw new JsonException();
        }

        /// <summary>
        /// Serializes a <see cref="BitcoindAuth" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bitcoindAuth"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, BitcoindAuth bitcoindAuth, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            if (bitcoindAuth.BitcoindAuthOneOf != null)
            {
                // Finds the first registered converter that can handle the shape's runtime type
                // and casts it. First throws if none matches, and the cast throws if the match is
                // another converter type.
                BitcoindAuthOneOfJsonConverter bitcoindAuthOneOfJsonConverter = (BitcoindAuthOneOfJsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(bitcoindAuth.BitcoindAuthOneOf.GetType()));
                bitcoindAuthOneOfJsonConverter.WriteProperties(writer, bitcoindAuth.BitcoindAuthOneOf, jsonSerializerOptions);
            }

            // This is checked independently of the first shape, so an instance with both set
            // writes both sets of properties into the same object.
            if (bitcoindAuth.BitcoindAuthOneOf1 != null)
            {
                BitcoindAuthOneOf1JsonConverter bitcoindAuthOneOf1JsonConverter = (BitcoindAuthOneOf1JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(bitcoindAuth.BitcoindAuthOneOf1.GetType()));
                bitcoindAuthOneOf1JsonConverter.WriteProperties(writer, bitcoindAuth.BitcoindAuthOneOf1, jsonSerializerOptions);
            }

            // This type has no properties of its own, so the call adds nothing before the object
            // is closed.
            WriteProperties(writer, bitcoindAuth, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="BitcoindAuth" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bitcoindAuth"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, BitcoindAuth bitcoindAuth, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
