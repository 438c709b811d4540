using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// The exit process has just started
    /// </summary>
    public class ExitStateOneOf : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitStateOneOf" /> class.
        /// </summary>
        /// <param name="tipHeight">The height of the chain-tip that we know</param>
        /// <param name="type">type</param>
        [JsonConstructor]
        public ExitStateOneOf(int tipHeight, TypeEnum type)
        {
            // No range check happens here. A negative tip height is only reported by Validate.
            TipHeight = tipHeight;
            Type = type;
        }

        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum Start for "start"
            /// </summary>
            Start = 1
        }

        /// <summary>
        /// Returns a TypeEnum
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // Only the exact, case-sensitive string "start" is accepted. Anything else throws
            // NotImplementedException rather than JsonException.
            if (value.Equals("start"))
                return TypeEnum.Start;
    
            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a TypeEnum?
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("start"))
                return TypeEnum.Start;
    
            return null;
        }

        /// <summary>
        /// Converts the TypeEnum to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            // TypeEnum has no member for 0, so a Type of 0, for example from a cast, throws here
            // and, through WriteProperties, on serialization.
            if (value == TypeEnum.Start)
                return "start";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// The height of the chain-tip that we know
        /// </summary>
        /// <example>832940</example>
        [JsonPropertyName("tip_height")]
        public int TipHeight { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitStateOneOf {\n");
            sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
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
            // TipHeight (int) minimum
            if (TipHeight < 0)
            {
                // Zero passes and only negative heights are reported. A negative height still
                // deserializes, because the converter never calls Validate.
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new [] { "TipHeight" });
            }
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type ExitStateOneOf
    /// </summary>
    public class ExitStateOneOfJsonConverter : JsonConverter<ExitStateOneOf>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitStateOneOf"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override ExitStateOneOf Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Option keeps two cases apart. IsSet false means the property never appeared, while
            // IsSet with a null Value means it appeared as JSON null. The checks below report
            // these with different messages.
            Option<int?> tipHeight = default;
            Option<ExitStateOneOf.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if ((startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth) ||
                    (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth))
                    break;

                // The value of an unknown property is not skipped. Its nested tokens are walked by
                // the loop and ignored by this depth test.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    // If a property appears twice, the last occurrence wins, because each case
                    // reassigns its Option.
                    switch (propertyName)
                    {
                        case "tip_height":
                            // GetInt32 throws if the token is not a number or does not fit in an
                            // int, for example 3000000000.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A JSON null type leaves type unset, so it is reported as missing,
                            // not as null.
                            if (typeRawValue != null)
                            {
                                ExitStateOneOf.TypeEnum? typeParsedValue = ExitStateOneOf.TypeEnumFromStringOrDefault(typeRawValue);
                                // Any string other than "start" throws, so a value of another
                                // state never parses as this shape.
                                if (typeParsedValue == null)
                                    throw new JsonException();
                                type = new Option<ExitStateOneOf.TypeEnum?>(typeParsedValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing properties are reported before null ones, so when both problems occur, the
            // message names the missing one.
            if (tipHeight.IsSet == false)
                throw new JsonException("Property is required for class ExitStateOneOf: tip_height.");    

            if (type.IsSet == false)
                throw new JsonException("Property is required for class ExitStateOneOf: type.");    

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf: tip_height.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf: type.");

            #pragma warning disable CS8629 // Nullable value type may be null.
            // The checks above guarantee both values are present, which is why the nullable
            // warning can be suppressed.
            ExitStateOneOf exitStateOneOf = new ExitStateOneOf(tipHeight.Value.Value, type.Value.Value);
            #pragma warning restore CS8629 // Nullable value type may be null.

            return exitStateOneOf;
        }

        /// <summary>
        /// Serializes a <see cref="ExitStateOneOf"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStateOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitStateOneOf exitStateOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitStateOneOf, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitStateOneOf"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStateOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitStateOneOf exitStateOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("tip_height", exitStateOneOf.TipHeight);
            string? typeRawValue = ExitStateOneOf.TypeEnumToJsonValue(exitStateOneOf.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
