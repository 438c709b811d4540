/*
 * Converts ExitTxOriginOneOf to and from a JSON object in which "type" is required and
 * "confirmed_in" is optional. Read gathers both values from the top level of one object, rejects a
 * missing, null or unrecognised type, and passes confirmed_in to the constructor still wrapped in
 * its Option, so the model can tell an absent property from one given as null. WriteProperties
 * reverses this: "type" is always written, and "confirmed_in" is written or left out according to
 * that Option.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A custom JsonConverter for the ExitTxOriginOneOf model.
/// </summary>
public class ExitTxOriginOneOfJsonConverter : JsonConverter<ExitTxOriginOneOf>
{
    /// <summary>
    /// Deserializes json to <see cref="ExitTxOriginOneOf" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override ExitTxOriginOneOf Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // The depth at the opening token is used below both to find the matching end token and to
        // accept only property names that sit directly inside this object.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<ExitTxOriginOneOf.TypeEnum?> type = default;
        // Unlike type, this value has no required or not-nullable check, so an object without
        // "confirmed_in" still deserializes.
        Option<BlockRef?> confirmedIn = default;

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
                    case "type":
                        string? typeRawValue = utf8JsonReader.GetString();
                        // A null "type" value leaves the Option unset, and the required check
                        // after the loop then rejects the object.
                        if (typeRawValue == null)
                            continue;
                        ExitTxOriginOneOf.TypeEnum? typeRawValueEnum = ExitTxOriginOneOf.TypeEnumFromStringOrDefault(typeRawValue);
                        // An unrecognised type string makes the lookup return null and is rejected
                        // at once.
                        if (typeRawValueEnum == null)
                            throw new JsonException();
                        type = new Option<ExitTxOriginOneOf.TypeEnum?>(typeRawValueEnum);
                        break;
                    case "confirmed_in":
                        // The serializer reads the whole nested BlockRef and stops on its last
                        // token. A JSON null here can store a set Option with a null value.
                        confirmedIn = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions)!);
                        break;
                    default:
                        break;
                }
            }
        }

        if (!type.IsSet)
            throw new JsonException("Property is required for class ExitTxOriginOneOf: type.");

        if (type.IsSet && type.Value == null)
            throw new JsonException("Property is not nullable for class ExitTxOriginOneOf: type.");

        // The Option is handed over as it is, keeping the difference between a property that was
        // not sent and one that was sent empty.
        return new ExitTxOriginOneOf(type.Value!.Value, confirmedIn);
    }

    /// <summary>
    /// Serializes a <see cref="ExitTxOriginOneOf" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="value"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ExitTxOriginOneOf value, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();
        WriteProperties(writer, value, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes the properties of <see cref="ExitTxOriginOneOf" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="exitTxOriginOneOf"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ExitTxOriginOneOf exitTxOriginOneOf, JsonSerializerOptions jsonSerializerOptions)
    {
        var typeRawValue = ExitTxOriginOneOf.TypeEnumToJsonValue(exitTxOriginOneOf.Type);
        writer.WriteString("type", typeRawValue);

        // There are three cases. If the Option is unset, the property is omitted. If it is set
        // with a value, the BlockRef is serialized through the options. If it is set but null, an
        // explicit JSON null is written.
        if (exitTxOriginOneOf.ConfirmedInOption.IsSet)
            if (exitTxOriginOneOf.ConfirmedInOption.Value != null)
            {
                writer.WritePropertyName("confirmed_in");
                JsonSerializer.Serialize(writer, exitTxOriginOneOf.ConfirmedIn, jsonSerializerOptions);
            }
            else
                writer.WriteNull("confirmed_in");
    }
}
