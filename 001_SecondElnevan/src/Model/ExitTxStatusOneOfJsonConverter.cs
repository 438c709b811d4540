/*
 * Converts ExitTxStatusOneOf to and from a JSON object whose one recognised property is "type",
 * with the string "verify-inputs". Read picks that value out of the top level of one object, maps
 * it through the model's lookup and throws JsonException if it is absent, null or unrecognised.
 * Write wraps WriteProperties in braces, and ExitTxStatusJsonConverter calls WriteProperties
 * directly to place this "type" field inside the object it has already opened.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A custom JsonConverter for the ExitTxStatusOneOf model.
/// </summary>
public class ExitTxStatusOneOfJsonConverter : JsonConverter<ExitTxStatusOneOf>
{
    /// <summary>
    /// Deserializes json to <see cref="ExitTxStatusOneOf" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override ExitTxStatusOneOf Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // Tokens at or below this depth that close the value end the loop, and only property names
        // exactly one level deeper are examined. Nested names, for example at depth 2 under a root
        // object at depth 0, are ignored.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<ExitTxStatusOneOf.TypeEnum?> type = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            // An array start runs to its matching end, but it can never hold a name at the
            // examined depth, so the result is the required-property exception.
            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                // Moves onto the property's value; the values of unknown properties are then
                // stepped through by the loop without being used.
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "type":
                        string? typeRawValue = utf8JsonReader.GetString();
                        // A null type value skips the assignment, so the object is reported as
                        // missing "type".
                        if (typeRawValue == null)
                            continue;
                        ExitTxStatusOneOf.TypeEnum? typeRawValueEnum = ExitTxStatusOneOf.TypeEnumFromStringOrDefault(typeRawValue);
                        // Only "verify-inputs" maps to an enum value; any other string gives null
                        // and fails here.
                        if (typeRawValueEnum == null)
                            throw new JsonException();
                        type = new Option<ExitTxStatusOneOf.TypeEnum?>(typeRawValueEnum);
                        break;
                    default:
                        break;
                }
            }
        }

        if (!type.IsSet)
            throw new JsonException("Property is required for class ExitTxStatusOneOf: type.");

        if (type.IsSet && type.Value == null)
            throw new JsonException("Property is not nullable for class ExitTxStatusOneOf: type.");

        return new ExitTxStatusOneOf(type.Value!.Value);
    }

    /// <summary>
    /// Serializes a <see cref="ExitTxStatusOneOf" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="value"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ExitTxStatusOneOf value, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();
        WriteProperties(writer, value, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes the properties of <see cref="ExitTxStatusOneOf" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="exitTxStatusOneOf"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ExitTxStatusOneOf exitTxStatusOneOf, JsonSerializerOptions jsonSerializerOptions)
    {
        // TypeEnumToJsonValue turns the single enum member back into "verify-inputs", so a model
        // read by Read is written out with the same string.
        var typeRawValue = ExitTxStatusOneOf.TypeEnumToJsonValue(exitTxStatusOneOf.Type);
        writer.WriteString("type", typeRawValue);
    }
}
