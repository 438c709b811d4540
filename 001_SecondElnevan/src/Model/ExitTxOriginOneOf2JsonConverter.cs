/*
 * Converts ExitTxOriginOneOf2 to and from a JSON object with two required properties:
 * "confirmed_in", a BlockRef, and "type", whose only accepted string is "block". Read scans the
 * top level of one object, hands the nested block reference to the serializer and maps the type
 * string through the model's lookup. It then checks that both values are present and non-null
 * before calling the constructor. Write emits the same two fields through WriteProperties, which
 * can also be called on its own inside an object that is already open.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A custom JsonConverter for the ExitTxOriginOneOf2 model.
/// </summary>
public class ExitTxOriginOneOf2JsonConverter : JsonConverter<ExitTxOriginOneOf2>
{
    /// <summary>
    /// Deserializes json to <see cref="ExitTxOriginOneOf2" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override ExitTxOriginOneOf2 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // The depth of the start token is compared with the depth of later tokens to find this
        // object's closing token and its own top-level property names.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<BlockRef?> confirmedIn = default;
        Option<ExitTxOriginOneOf2.TypeEnum?> type = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "confirmed_in":
                        // JsonSerializer.Deserialize consumes the whole nested value and leaves
                        // the reader on its last token, so the loop resumes after it. A JSON null
                        // here can give a null value, which the not-nullable check below rejects.
                        confirmedIn = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions)!);
                        break;
                    case "type":
                        string? typeRawValue = utf8JsonReader.GetString();
                        // A null "type" leaves that Option unset, which produces the
                        // required-property error for "type".
                        if (typeRawValue == null)
                            continue;
                        ExitTxOriginOneOf2.TypeEnum? typeRawValueEnum = ExitTxOriginOneOf2.TypeEnumFromStringOrDefault(typeRawValue);
                        if (typeRawValueEnum == null)
                            throw new JsonException();
                        type = new Option<ExitTxOriginOneOf2.TypeEnum?>(typeRawValueEnum);
                        break;
                    default:
                        break;
                }
            }
        }

        // Both presence checks run before the null checks. An object lacking "confirmed_in" is
        // therefore reported as missing even when its "type" is also bad.
        if (!confirmedIn.IsSet)
            throw new JsonException("Property is required for class ExitTxOriginOneOf2: confirmed_in.");

        if (!type.IsSet)
            throw new JsonException("Property is required for class ExitTxOriginOneOf2: type.");

        if (confirmedIn.IsSet && confirmedIn.Value == null)
            throw new JsonException("Property is not nullable for class ExitTxOriginOneOf2: confirmed_in.");

        if (type.IsSet && type.Value == null)
            throw new JsonException("Property is not nullable for class ExitTxOriginOneOf2: type.");

        // Both Options have passed the presence and null checks above, so the forced unwraps hold.
        return new ExitTxOriginOneOf2(confirmedIn.Value!, type.Value!.Value);
    }

    /// <summary>
    /// Serializes a <see cref="ExitTxOriginOneOf2" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="value"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ExitTxOriginOneOf2 value, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();
        WriteProperties(writer, value, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes the properties of <see cref="ExitTxOriginOneOf2" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="exitTxOriginOneOf2"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ExitTxOriginOneOf2 exitTxOriginOneOf2, JsonSerializerOptions jsonSerializerOptions)
    {
        // The property name is written first so the serializer can write the BlockRef value
        // straight after it, using the same options and so the same registered converters.
        writer.WritePropertyName("confirmed_in");
        JsonSerializer.Serialize(writer, exitTxOriginOneOf2.ConfirmedIn, jsonSerializerOptions);
        var typeRawValue = ExitTxOriginOneOf2.TypeEnumToJsonValue(exitTxOriginOneOf2.Type);
        writer.WriteString("type", typeRawValue);
    }
}
