using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model;

/// <summary>
/// Converts <see cref="PaymentMethodKind"/> to and from the JSON value
/// </summary>
public static class PaymentMethodKindValueConverter
{
    /// <summary>
    /// Parses a given value to a <see cref="PaymentMethodKind"/>
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    /// <exception cref="NotImplementedException"></exception>
    public static PaymentMethodKind FromString(string value)
    {
        // The comparison is ordinal and case-sensitive; a null value throws
        // NullReferenceException.
        if (value.Equals("ark"))
            return PaymentMethodKind.Ark;

        if (value.Equals("lightning"))
            return PaymentMethodKind.Lightning;

        if (value.Equals("onchain"))
            return PaymentMethodKind.Onchain;

        // Unknown text throws NotImplementedException, not JsonException. The converters below
        // call FromStringOrDefault so they can throw JsonException instead.
        throw new NotImplementedException($"Could not convert value to type PaymentMethodKind: '{value}'");
    }

    /// <summary>
    /// Parses a given value to a <see cref="PaymentMethodKind"/>
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static PaymentMethodKind? FromStringOrDefault(string value)
    {
        // This uses the same mapping as FromString and ToJsonValue. Adding a kind means updating
        // all three.
        if (value.Equals("ark"))
            return PaymentMethodKind.Ark;

        if (value.Equals("lightning"))
            return PaymentMethodKind.Lightning;

        if (value.Equals("onchain"))
            return PaymentMethodKind.Onchain;

        // Returns null for unknown text, so the caller chooses the error.
        return null;
    }

    /// <summary>
    /// Converts the <see cref="PaymentMethodKind"/> to the json value
    /// </summary>
    /// <param name="paymentMethodKind"></param>
    /// <returns></returns>
    public static string ToJsonValue(PaymentMethodKind paymentMethodKind)
    {
        if (paymentMethodKind == PaymentMethodKind.Ark)
            return "ark";

        if (paymentMethodKind == PaymentMethodKind.Lightning)
            return "lightning";

        if (paymentMethodKind == PaymentMethodKind.Onchain)
            return "onchain";

        // Any value outside the three named kinds fails here, including the enum's default if it
        // is not one of them.
        throw new NotImplementedException($"Value could not be handled: '{paymentMethodKind}'");
    }
}

/// <summary>
/// A Json converter for type <see cref="PaymentMethodKind"/>
/// </summary>
public class PaymentMethodKindJsonConverter : JsonConverter<PaymentMethodKind>
{
    /// <summary>
    /// Returns a <see cref="PaymentMethodKind"/> from the Json object
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="options"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override PaymentMethodKind Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // GetString returns null for a JSON null and throws for non-string tokens. A null
        // therefore ends in a JsonException, because this kind is not nullable.
        string? rawValue = reader.GetString();
        PaymentMethodKind? value;

        if (rawValue == null)
            value = (PaymentMethodKind?)null;
        else
            value = PaymentMethodKindValueConverter.FromStringOrDefault(rawValue);

        // A JSON null and unknown text both end here as the same JsonException.
        if (value == null)
            throw new JsonException();

        return value.Value;
    }

    /// <summary>
    /// Writes the <see cref="PaymentMethodKind"/> as a Json object
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="paymentMethodKind"></param>
    /// <param name="options"></param>
    public override void Write(Utf8JsonWriter writer, PaymentMethodKind paymentMethodKind, JsonSerializerOptions options)
    {
        writer.WriteStringValue(PaymentMethodKindValueConverter.ToJsonValue(paymentMethodKind).ToString());
    }
}

/// <summary>
/// A Json null converter for type <see cref="PaymentMethodKind"/>
/// </summary>
public class PaymentMethodKindNullableJsonConverter : JsonConverter<PaymentMethodKind?>
{
    /// <summary>
    /// Returns a <see cref="PaymentMethodKind"/> from the Json object
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="options"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override PaymentMethodKind? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Unlike the non-nullable converter, a JSON null maps to null instead of failing.
        if (reader.TokenType == JsonTokenType.Null)
            return null;

        string? rawValue = reader.GetString();
        PaymentMethodKind? value;

        if (rawValue == null)
            value = (PaymentMethodKind?)null;
        else
            value = PaymentMethodKindValueConverter.FromStringOrDefault(rawValue);

        if (value == null)
            throw new JsonException();

        return value.Value;
    }

    /// <summary>
    /// Writes the <see cref="PaymentMethodKind"/> as a Json object
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="paymentMethodKind"></param>
    /// <param name="options"></param>
    public override void Write(Utf8JsonWriter writer, PaymentMethodKind? paymentMethodKind, JsonSerializerOptions options)
    {
        // Null is written as a JSON null, which Read above turns back into null.
        if (paymentMethodKind == null)
            writer.WriteNullValue();
        else
            writer.WriteStringValue(PaymentMethodKindValueConverter.ToJsonValue(paymentMethodKind.Value).ToString());
    }
}
