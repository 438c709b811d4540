/*
 * Models the chain source alternative that carries a single required bitcoind entry, and converts
 * it to and from JSON. The converter's Read hands the bitcoind value to the serializer, which
 * picks the converter registered for ChainSourceConfigOneOfBitcoind, and it fails if the field is
 * missing or null. WriteProperties writes just the "bitcoind" member, which lets
 * ChainSourceConfigJsonConverter place it inside the object it opens, while Write here wraps the
 * same member in its own braces.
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
    /// ChainSourceConfigOneOf
    /// </summary>
    public class ChainSourceConfigOneOf : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChainSourceConfigOneOf" /> class.
        /// </summary>
        /// <param name="bitcoind">bitcoind (required).</param>
        [JsonConstructor]
        public ChainSourceConfigOneOf(ChainSourceConfigOneOfBitcoind bitcoind)
        {
            // The constructor stores the argument as given without a null check; the converter's
            // Read rejects null before calling it.
            Bitcoind = bitcoind;
        }

        /// <summary>
        /// Gets or Sets Bitcoind
        /// </summary>
        [JsonPropertyName("bitcoind")]
        public ChainSourceConfigOneOfBitcoind Bitcoind { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ChainSourceConfigOneOf {\n");
            // StringBuilder.Append calls Bitcoind's own ToString, so the nested text is inlined
            // here; a null Bitcoind adds nothing after the label.
            sb.Append("  Bitcoind: ").Append(Bitcoind).Append("\n");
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
            // No rules are checked, so nothing here validates the nested bitcoind value.
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="ChainSourceConfigOneOf" />
    /// </summary>
    public class ChainSourceConfigOneOfJsonConverter : JsonConverter<ChainSourceConfigOneOf>
    {
        /// <summary>
        /// Deserializes json to <see cref="ChainSourceConfigOneOf" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ChainSourceConfigOneOf Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the loop stops at the end token on this depth and reads
            // names one level below it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Any start token other than an object or array opening is rejected.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Unset until "bitcoind" is read, so a missing field and a null one fail with
            // different messages.
            Option<ChainSourceConfigOneOfBitcoind?> bitcoind = default;

            while (utf8JsonReader.Read())
            {
                // Stopping on the matching end token leaves the reader where the caller expects
                // it.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names directly inside this object count; names inside the bitcoind value
                // are deeper and skipped here.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves onto the value, so the deserializer below starts on its first token.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "bitcoind":
                            // JsonSerializer.Deserialize consumes the whole nested value and
                            // leaves the reader on its last token, so the loop resumes after it; a
                            // JSON null yields null, which the check below catches.
                            bitcoind = new Option<ChainSourceConfigOneOfBitcoind?>(JsonSerializer.Deserialize<ChainSourceConfigOneOfBitcoind>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            // Other members are ignored.
                            break;
                    }
                }
            }

            // {} fails here; {"bitcoind":null} passes and fails on the next check.
            if (!bitcoind.IsSet)
                throw new JsonException("Property is required for class ChainSourceConfigOneOf: bitcoind.");

            if (bitcoind.IsSet && bitcoind.Value == null)
                throw new JsonException("Property is not nullable for class ChainSourceConfigOneOf: bitcoind.");

            // Non-null at this point; the value is handed to the constructor as is.
            return new ChainSourceConfigOneOf(bitcoind.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="ChainSourceConfigOneOf" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="chainSourceConfigOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ChainSourceConfigOneOf chainSourceConfigOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            // Used when this type is serialized on its own; ChainSourceConfigJsonConverter calls
            // WriteProperties directly instead.
            writer.WriteStartObject();

            WriteProperties(writer, chainSourceConfigOneOf, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ChainSourceConfigOneOf" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="chainSourceConfigOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ChainSourceConfigOneOf chainSourceConfigOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            // Writes the member name first, then serializes the value through the options, so the
            // converter registered for ChainSourceConfigOneOfBitcoind produces it, giving
            // "bitcoind":{...}.
            writer.WritePropertyName("bitcoind");
            JsonSerializer.Serialize(writer, chainSourceConfigOneOf.Bitcoind, jsonSerializerOptions);
        }
    }
}
