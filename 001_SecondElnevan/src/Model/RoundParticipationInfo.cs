/*
 * Holds the inputs and outputs lists of a round participation and converts them to and from a JSON
 * object. The converter's Read walks the tokens of one object and picks out the top-level "inputs"
 * and "outputs" values. It deserializes each list with the caller's options and rejects the result
 * unless both are present and non-null. Write opens an object and hands off to WriteProperties,
 * which emits just the two properties so another converter can place them inside an object it
 * opened itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// Plain data holder whose constructor stores the two list references as given, with no null
    /// checks, so the JSON converter is where presence and nullability are enforced.
    /// </summary>
    public class RoundParticipationInfo : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoundParticipationInfo" /> class.
        /// </summary>
        /// <param name="inputs">inputs</param>
        /// <param name="outputs">outputs</param>
        [JsonConstructor]
        public RoundParticipationInfo(List<string> inputs, List<VtxoRequestInfo> outputs)
        {
            Inputs = inputs;
            Outputs = outputs;
        }

        /// <summary>
        /// Gets or Sets Inputs
        /// </summary>
        [JsonPropertyName("inputs")]
        public List<string> Inputs { get; set; }

        /// <summary>
        /// Gets or Sets Outputs
        /// </summary>
        [JsonPropertyName("outputs")]
        public List<VtxoRequestInfo> Outputs { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RoundParticipationInfo {\n");
            // Append(object) uses the list's own ToString, which yields the type name rather than
            // the elements, so this text does not show the individual inputs or outputs.
            sb.Append("  Inputs: ").Append(Inputs).Append("\n");
            sb.Append("  Outputs: ").Append(Outputs).Append("\n");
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
            // Reports no validation results for any instance.
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type RoundParticipationInfo
    /// </summary>
    public class RoundParticipationInfoJsonConverter : JsonConverter<RoundParticipationInfo>
    {
        /// <summary>
        /// Returns a RoundParticipationInfo from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override RoundParticipationInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the matching end token has this same depth, and the
            // object's own property names sit exactly one level deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Any other starting token, such as a string, number or null, is rejected before
            // anything is read.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<List<string>> inputs = default;
            Option<List<VtxoRequestInfo>> outputs = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names exactly one level below the start are handled. Example: for
                // {"inputs":["a"],"extra":{"x":1}} the start is at depth 0, so "inputs" at depth 1
                // is handled, while "x" at depth 2 fails this check and is passed over token by
                // token.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Steps onto the value so the serializer below starts at its first token and
                    // leaves the reader on its last token, letting the loop resume after it.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "inputs":
                            inputs = new Option<List<string>>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions)!);
                            break;
                        case "outputs":
                            outputs = new Option<List<VtxoRequestInfo>>(JsonSerializer.Deserialize<List<VtxoRequestInfo>>(ref utf8JsonReader, jsonSerializerOptions)!);
                            break;
                        // Unknown names are not skipped explicitly; the depth check above filters
                        // out their nested tokens instead.
                        default:
                            break;
                    }
                }
            }

            // Absence is checked first and a JSON null second. A null value deserializes to a null
            // list, which the non-null checks below then reject with a different message.
            if (!inputs.IsSet)
                throw new JsonException("Property is required for class RoundParticipationInfo: inputs.");

            if (!outputs.IsSet)
                throw new JsonException("Property is required for class RoundParticipationInfo: outputs.");

            if (inputs.IsSet && inputs.Value == null)
                throw new JsonException("Property is not nullable for class RoundParticipationInfo: inputs.");

            if (outputs.IsSet && outputs.Value == null)
                throw new JsonException("Property is not nullable for class RoundParticipationInfo: outputs.");

            return new RoundParticipationInfo(inputs.Value!, outputs.Value!);
        }

        /// <summary>
        /// Serializes a RoundParticipationInfo
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundParticipationInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, RoundParticipationInfo roundParticipationInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, roundParticipationInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of RoundParticipationInfo
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundParticipationInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, RoundParticipationInfo roundParticipationInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("inputs");
            // Lists are serialized with the caller's options, so their elements use whatever
            // converters those options register; a null list is written as JSON null.
            JsonSerializer.Serialize(writer, roundParticipationInfo.Inputs, jsonSerializerOptions);
            writer.WritePropertyName("outputs");
            JsonSerializer.Serialize(writer, roundParticipationInfo.Outputs, jsonSerializerOptions);
        }
    }
}
