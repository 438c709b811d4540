/*
 * Reads and writes a payment method as a JSON object with a type string and a value string. Read
 * collects both properties of the current object and turns the type text into the enum through
 * PaymentMethod.TypeEnumFromStringOrDefault. It then rejects missing or null fields before
 * building the model. Write maps the enum back through PaymentMethod.TypeEnumToJsonValue, so both
 * directions rely on the same set of names.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A Json converter for type <see cref="PaymentMethod" />
/// </summary>
public class PaymentMethodJsonConverter : JsonConverter<PaymentMethod>
{
    /// <summary>
    /// Deserializes json to <see cref="PaymentMethod" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override PaymentMethod Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // The opening token's depth marks where this object ends; its own property names are one
        // level deeper.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<PaymentMethod.TypeEnum?> type = default;
        Option<string> value = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            // Names inside nested values sit deeper than depth plus one and are ignored, as are
            // properties with unknown names.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "type":
                        // A non-string token makes GetString throw. A null token gives null, and
                        // the continue below moves on to the next token without setting type.
                        string? typeRawValue = utf8JsonReader.GetString();
                        // Because type stays unset here, a null type ends in the required-property
                        // exception, not the not-nullable one.
                        if (typeRawValue == null)
                            continue;

                        // Matching is exact and case-sensitive. "bitcoin" maps to Bitcoin, but
                        // "Bitcoin" or an unknown name returns null and fails here with an
                        // exception that carries no message.
                        PaymentMethod.TypeEnum? typeValue = PaymentMethod.TypeEnumFromStringOrDefault(typeRawValue);
                        if (typeValue == null)
                            throw new JsonException();

                        type = new Option<PaymentMethod.TypeEnum?>(typeValue);
                        break;
                    case "value":
                        // A null token stores a set null, which the nullability check below
                        // rejects; a later duplicate property overwrites the earlier one.
                        value = new Option<string>(utf8JsonReader.GetString()!);
                        break;
                    default:
                        break;
                }
            }
        }

        if (!type.IsSet)
            throw new JsonException("Property is required for class PaymentMethod: type.");

        if (!value.IsSet)
            throw new JsonException("Property is required for class PaymentMethod: value.");

        if (type.IsSet && type.Value == null)
            throw new JsonException("Property is not nullable for class PaymentMethod: type.");

        if (value.IsSet && value.Value == null)
            throw new JsonException("Property is not nullable for class PaymentMethod: value.");

        // The checks above guarantee that both values are present and non-null at this point.
        return new PaymentMethod(type.Value!.Value!, value.Value!);
    }

    /// <summary>
    /// Serializes a <see cref="PaymentMethod" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="paymentMethod"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, PaymentMethod paymentMethod, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, paymentMethod, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes the properties of <see cref="PaymentMethod" />
    /// </summary>
    public void WriteProperties(Utf8JsonWriter writer, PaymentMethod paymentMethod, JsonSerializerOptions jsonSerializerOptions)
    {
        // Throws NotImplementedException for an enum value outside the eight named members, such
        // as one cast from 0.
        string? typeRawValue = PaymentMethod.TypeEnumToJsonValue(paymentMethod.Type);
        writer.WriteString("type", typeRawValue);
        writer.WriteString("value", paymentMethod.Value);
    }
}
