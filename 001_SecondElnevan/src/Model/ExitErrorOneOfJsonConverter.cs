/*
 * Converts ExitErrorOneOf to and from a JSON object with three required, non-null properties:
 * error, txid and type. Read gathers direct properties into Options, ignores unknown keys, and
 * rejects a type other than ancestor-retrieval-failure. It then verifies presence and nullability
 * before building the model. Write puts braces around WriteProperties, while the ExitError
 * converter calls WriteProperties directly to add these fields to its flattened object.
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
    /// A Json converter for type <see cref="ExitErrorOneOf" />
    /// </summary>
    public class ExitErrorOneOfJsonConverter : JsonConverter<ExitErrorOneOf>
    {
        /// <summary>
        /// Returns a ExitErrorOneOf from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override ExitErrorOneOf Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Recorded before any reading so the loop can tell this object's closing token apart
            // from those of nested values.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException();
            }

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> error = default;
            Option<string> txid = default;
            Option<ExitErrorOneOf.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Matches only properties one level below the opening token. Nested keys are read
                // past unmatched.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "error":
                            // A JSON null yields a null string here. The ! does not stop that, and
                            // the check below turns it into a JsonException.
                            error = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "txid":
                            // Same handling as error. Any string is accepted as a txid, because no
                            // format or length is checked.
                            txid = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // When type is JSON null, the Option stays unset, so the failure
                            // reported is the missing-property one.
                            if (typeRawValue != null)
                            {
                                ExitErrorOneOf.TypeEnum? typeEnumValue = ExitErrorOneOf.TypeEnumFromStringOrDefault(typeRawValue);
                                // Any string other than ancestor-retrieval-failure, such as
                                // block-retrieval-failure, ends reading with a JsonException. This
                                // is what separates this shape from the other variants.
                                if (typeEnumValue == null)
                                    throw new JsonException();

                                type = new Option<ExitErrorOneOf.TypeEnum?>(typeEnumValue);
                            }
                            break;
                        default:
                            // Extra keys are ignored. A repeated key simply overwrites its earlier
                            // value.
                            break;
                    }
                }
            }

            // Presence is checked first, then nullability. An object missing both error and txid
            // reports only error.
            if (!error.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf: error.");

            if (!txid.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf: txid.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class ExitErrorOneOf: type.");

            if (error.IsSet && error.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf: error.");

            if (txid.IsSet && txid.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf: txid.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitErrorOneOf: type.");

            // Values are non-null at this point, so they are unwrapped and passed to the
            // constructor in its parameter order.
            return new ExitErrorOneOf(error.Value!, txid.Value!, type.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="ExitErrorOneOf"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitErrorOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitErrorOneOf exitErrorOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitErrorOneOf, jsonSerializerOptions);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitErrorOneOf"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitErrorOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitErrorOneOf exitErrorOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("error", exitErrorOneOf.Error);
            writer.WriteString("txid", exitErrorOneOf.Txid);

            // Throws NotImplementedException for any enum value other than
            // AncestorRetrievalFailure, including the default 0. In that case nothing for type is
            // written, after error and txid have already gone out.
            var typeRawValue = ExitErrorOneOf.TypeEnumToJsonValue(exitErrorOneOf.Type);
                    writer.WriteString("type", typeRawValue);
        }
    }
}
