/*
 * Converts ExitErrorOneOf1 to and from a JSON object whose properties error, height and type are
 * all required and non-null. Read stores each direct property in an Option, so that a missing key
 * and an explicit null can be told apart. It ignores unknown keys, then checks presence and
 * nullability before calling the constructor. Write wraps WriteProperties in braces. The ExitError
 * converter calls WriteProperties alone to merge these fields into its own object.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitErrorOneOf1" />
    /// </summary>
    public class ExitErrorOneOf1JsonConverter : JsonConverter<ExitErrorOneOf1>
    {
        /// <summary>
        /// Returns a ExitErrorOneOf1 from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override ExitErrorOneOf1 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token, used to recognise this object's closing token and its
            // direct properties.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException();
            }

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> error = default;
            Option<int?> height = default;
            Option<ExitErrorOneOf1.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only direct properties, at depth 1 for a root object, are matched. Keys inside
                // nested values are passed over.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "error":
                            // GetString yields null for a JSON null, and the ! only silences the
                            // compiler. A null error is therefore kept as set-but-null and
                            // rejected further down. A non-string token makes GetString throw.
                            error = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "height":
                            // A JSON null becomes a set-but-null value for the nullability check.
                            // A non-number token, or a number outside Int32 range, makes GetInt32
                            // throw. Negative heights pass here; the minimum of 0 lives only in
                            // the model's Validate.
                            height = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A null type leaves the Option unset. So "type": null fails below as
                            // a missing property, not as a null one.
                            if (typeRawValue != null)
                            {
                                ExitErrorOneOf1.TypeEnum? typeEnumValue = ExitErrorOneOf1.TypeEnumFromStringOrDefault(typeRawValue);
                                // Any string other than block-retrieval-failure is rejected
                                // outright, for example ancestor-retrieval-failure. This keeps the
                                // converter from accepting another variant's payload.
                                if (typeEnumValue == null)
                                    throw new JsonException();

                                type = new Option<ExitErrorOneOf1.TypeEnum?>(typeEnumValue);
                            }
                            break;
                        // Unknown keys are skipped. If their value is an object or array, the loop
                        // reads through it, and the depth test stops any of its keys from
                        // matching.
                        default:
                            break;
                    }
                }
            }

            // Duplicate keys are not rejected. Each occurrence reassigns its Option, so the last
            // one wins.
            if (!error.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf1: error.");

            if (!height.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf1: height.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf1: type.");

            if (error.IsSet && error.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf1: error.");

            if (height.IsSet && height.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf1: height.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf1: type.");

            // The checks above guarantee all three values are present and non-null, so the
            // nullable int and enum can be unwrapped here.
            return new ExitErrorOneOf1(error.Value!, height.Value!.Value!, type.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="ExitErrorOneOf1"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitErrorOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitErrorOneOf1 exitErrorOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitErrorOneOf1, jsonSerializerOptions);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitErrorOneOf1"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitErrorOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitErrorOneOf1 exitErrorOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("error", exitErrorOneOf1.Error);
            // Height is written unchanged as a JSON number, whether or not it is negative.
            writer.WriteNumber("height", exitErrorOneOf1.Height);

            // Throws NotImplementedException for any enum value other than BlockRetrievalFailure,
            // such as a default-constructed 0.
            var typeRawValue = ExitErrorOneOf1.TypeEnumToJsonValue(exitErrorOneOf1.Type);
                    writer.WriteString("type", typeRawValue);
        }
    }
}
