/*
 * Holds one of two alternative shapes of chain source settings, ChainSourceConfigOneOf or
 * ChainSourceConfigOneOf1, and converts it to and from JSON. Each internal constructor fills one
 * of the two properties. The converter's Read tries each shape against the incoming object and
 * builds the wrapper from whichever produced a value, preferring ChainSourceConfigOneOf. Write
 * opens one object and lets each present alternative's converter, fetched from the serializer
 * options, write its fields straight into it, so the wrapper adds no JSON members of its own.
 * ToString and Validate report nothing about the contents.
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
    /// ChainSourceConfig
    /// </summary>
    public class ChainSourceConfig : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChainSourceConfig" /> class.
        /// </summary>
        /// <param name="chainSourceConfigOneOf"></param>
        internal ChainSourceConfig(ChainSourceConfigOneOf chainSourceConfigOneOf)
        {
            // Only this alternative is set; ChainSourceConfigOneOf1 stays null.
            ChainSourceConfigOneOf = chainSourceConfigOneOf;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChainSourceConfig" /> class.
        /// </summary>
        /// <param name="chainSourceConfigOneOf1"></param>
        internal ChainSourceConfig(ChainSourceConfigOneOf1 chainSourceConfigOneOf1)
        {
            // Only this alternative is set; ChainSourceConfigOneOf stays null.
            ChainSourceConfigOneOf1 = chainSourceConfigOneOf1;
        }

        /// <summary>
        /// Gets or Sets ChainSourceConfigOneOf
        /// </summary>
        public ChainSourceConfigOneOf? ChainSourceConfigOneOf { get; set; }

        /// <summary>
        /// Gets or Sets ChainSourceConfigOneOf1
        /// </summary>
        public ChainSourceConfigOneOf1? ChainSourceConfigOneOf1 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Prints just the class name and braces; neither alternative's values appear.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ChainSourceConfig {\n");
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
            // No rules are checked, either for the wrapper or for the alternative it holds.
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="ChainSourceConfig" />
    /// </summary>
    public class ChainSourceConfigJsonConverter : JsonConverter<ChainSourceConfig>
    {
        /// <summary>
        /// Deserializes json to <see cref="ChainSourceConfig" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ChainSourceConfig Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token, used by both scanning loops to find the matching end
            // token and the direct properties.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // A start other than an object or array opening token fails immediately.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Utf8JsonReader is a struct, so this copy scans ahead without moving the caller's
            // reader, which stays on the opening token for the copies below and for the second
            // loop.
            Utf8JsonReader utf8JsonReaderOneOf = utf8JsonReader;
            ChainSourceConfigOneOf? chainSourceConfigOneOf = null;
            ChainSourceConfigOneOf1? chainSourceConfigOneOf1 = null;

            // This first pass only looks for direct properties of the object; each one found
            // triggers attempts to parse the alternatives.
            while (utf8JsonReaderOneOf.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                // For each direct property, both alternatives are tried again from the opening
                // token; {"bitcoind":{...}} has one such property, so each alternative gets one
                // attempt.
                if (utf8JsonReaderOneOf.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReaderOneOf.CurrentDepth - 1)
                {
                    // A fresh copy of the still-unmoved reader starts each attempt on the opening
                    // token, so the attempt sees the whole object and the caller's position is
                    // untouched.
                    Utf8JsonReader utf8JsonReaderChainSourceConfigOneOf = utf8JsonReader;
                    // The out argument is overwritten on every call, so with several properties
                    // the result of the last attempt is the one kept.
                    ClientUtils.TryDeserialize(ref utf8JsonReaderChainSourceConfigOneOf, jsonSerializerOptions, out chainSourceConfigOneOf);

                    Utf8JsonReader utf8JsonReaderChainSourceConfigOneOf1 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderChainSourceConfigOneOf1, jsonSerializerOptions, out chainSourceConfigOneOf1);
                }
            }

            // The second pass advances the caller's reader to the object's matching end token,
            // which a converter must reach before returning; the values are not used.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? unknownOneOfDiscriminatorPropertyName = utf8JsonReader.GetString();
                    // Steps onto the value; the loop then walks through any nested tokens until it
                    // reaches the end token at the starting depth.
                    utf8JsonReader.Read();
                }
            }

            // If both alternatives parsed, ChainSourceConfigOneOf wins and the other result is
            // dropped.
            if (chainSourceConfigOneOf != null)
                return new ChainSourceConfig(chainSourceConfigOneOf);

            if (chainSourceConfigOneOf1 != null)
                return new ChainSourceConfig(chainSourceConfigOneOf1);

            // Reached when neither alternative produced a value, including for an empty object {},
            // which has no property to trigger an attempt.
            throw new JsonException();
        }

        /// <summary>
        /// Serializes a <see cref="ChainSourceConfig" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="chainSourceConfig"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ChainSourceConfig chainSourceConfig, JsonSerializerOptions jsonSerializerOptions)
        {
            // One object is opened here, and the fields of each present alternative go into it
            // rather than into nested objects.
            writer.WriteStartObject();

            if (chainSourceConfig.ChainSourceConfigOneOf != null)
            {
                // Picks the first converter in the options that can handle the alternative's
                // runtime type and casts it; First throws if none matches, and the cast fails if
                // the first match is a different converter type.
                ChainSourceConfigOneOfJsonConverter chainSourceConfigOneOfJsonConverter = (ChainSourceConfigOneOfJsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(chainSourceConfig.ChainSourceConfigOneOf.GetType()));
                // WriteProperties adds only the fields, for example "bitcoind":{...}, without
                // braces of its own, so they land inside the object opened above.
                chainSourceConfigOneOfJsonConverter.WriteProperties(writer, chainSourceConfig.ChainSourceConfigOneOf, jsonSerializerOptions);
            }

            // Checked independently of the first alternative, so if both properties are set, both
            // sets of fields are written into the same object.
            if (chainSourceConfig.ChainSourceConfigOneOf1 != null)
            {
                ChainSourceConfigOneOf1JsonConverter chainSourceConfigOneOf1JsonConverter = (ChainSourceConfigOneOf1JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(chainSourceConfig.ChainSourceConfigOneOf1.GetType()));
                chainSourceConfigOneOf1JsonConverter.WriteProperties(writer, chainSourceConfig.ChainSourceConfigOneOf1, jsonSerializerOptions);
            }

            // Writes nothing, since the wrapper has no fields of its own.
            WriteProperties(writer, chainSourceConfig, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ChainSourceConfig" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="chainSourceConfig"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ChainSourceConfig chainSourceConfig, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
