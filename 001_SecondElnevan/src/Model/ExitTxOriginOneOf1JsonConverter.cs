/*
 * Converts ExitTxOriginOneOf1 to and from a JSON object whose one recognised property is "type",
 * holding the string "mempool". Read walks the tokens of a single object, keeps only the top-level
 * "type" value, maps it to the enum and builds the model, throwing JsonException when the value is
 * missing or unknown. Write wraps WriteProperties in object braces, so WriteProperties alone can
 * add the field to an object that another writer has already opened.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A custom JsonConverter for the ExitTxOriginOneOf1 model.
/// </summary>
public class ExitTxOriginOneOf1JsonConverter : JsonConverter<ExitTxOriginOneOf1>
{
    /// <summary>
    /// Deserializes json to <see cref="ExitTxOriginOneOf1" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override ExitTxOriginOneOf1 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // The depth of the opening token marks where this value ends. An end token at the same
        // depth stops the loop, and only property names one level deeper belong to this object.
        // For example, with a root object at depth 0, its "type" name is at depth 1, while names
        // inside a nested value (depth 2) fail the test and are skipped.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<ExitTxOriginOneOf1.TypeEnum?> type = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            // Array input is read through to its matching end, but no property name can sit one
            // level below an array, so type stays unset and the required-property exception
            // follows.
            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                // Steps from the name onto its value. For an unknown property, any nested tokens
                // of that value are walked by the loop and ignored by the depth test.
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "type":
                        string? typeRawValue = utf8JsonReader.GetString();
                        // A JSON null leaves the Option unset, so this case ends in the
                        // required-property error, not the not-nullable one.
                        if (typeRawValue == null)
                            continue;
                        ExitTxOriginOneOf1.TypeEnum? typeRawValueEnum = ExitTxOriginOneOf1.TypeEnumFromStringOrDefault(typeRawValue);
                        // Any string other than "mempool" makes the lookup return null and is
                        // rejected.
                        if (typeRawValueEnum == null)
                            throw new JsonException();
                        type = new Option<ExitTxOriginOneOf1.TypeEnum?>(typeRawValueEnum);
                        break;
                    default:
                        break;
                }
            }
        }

        // A default Option counts as unset here, so an object with no usable "type" value fails.
        if (!type.IsSet)
            throw new JsonException("Property is required for class ExitTxOriginOneOf1: type.");

        if (type.IsSet && type.Value == null)
            throw new JsonException("Property is not nullable for class ExitTxOriginOneOf1: type.");

        return new ExitTxOriginOneOf1(type.Value!.Value);
    }

    /// <summary>
    /// Serializes a <see cref="ExitTxOriginOneOf1" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="value"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ExitTxOriginOneOf1 value, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();
        WriteProperties(writer, value, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes the properties of <see cref="ExitTxOriginOneOf1" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="exitTxOriginOneOf1"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ExitTxOriginOneOf1 exitTxOriginOneOf1, JsonSerializerOptions jsonSerializerOptions)
    {
        var typeRawValue = ExitTxOriginOneOf1.TypeEnumToJsonValue(exitTxOriginOneOf1.Type);
        writer.WriteString("type", typeRawValue);
    }
}
