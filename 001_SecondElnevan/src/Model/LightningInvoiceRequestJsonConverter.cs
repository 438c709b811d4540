/*
 * Converts LightningInvoiceRequest to and from JSON. Read scans one object's top-level keys into
 * Option locals and requires amount_sat to be present and non-null. It hands the three optional
 * fields to the constructor still wrapped, so their presence survives. WriteProperties writes
 * amount_sat unconditionally, then writes each optional key only if its Option is set, as null
 * when it holds null.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
///     A Json converter for type <see cref="LightningInvoiceRequest" />
/// </summary>
public class LightningInvoiceRequestJsonConverter : JsonConverter<LightningInvoiceRequest>
{
    /// <summary>
    ///     Deserializes json to <see cref="LightningInvoiceRequest" />
    /// </summary>
    public override LightningInvoiceRequest Read(
        ref Utf8JsonReader utf8JsonReader,
        Type typeToConvert,
        JsonSerializerOptions jsonSerializerOptions)
    {
        int currentDepth = utf8JsonReader.CurrentDepth;

        // An array start passes this check, but array elements never produce property names one
        // level down, so reading an array ends in the missing amount_sat exception.
        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<long?> amountSat = default;
        Option<string?> description = default;
        Option<long?> expirySecs = default;
        Option<string?> token = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            // The depth test keeps keys of nested values, which sit two or more levels below the
            // start, out of the switch.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                // Unknown keys hit default and are skipped; if a key repeats, the last value wins.
                switch (propertyName)
                {
                    case "amount_sat":
                        // A JSON null is recorded as set-but-null rather than left unset. This
                        // lets the check below report it as not nullable instead of missing.
                        amountSat = new(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    case "description":
                        description = new(utf8JsonReader.GetString());
                        break;
                    case "expiry_secs":
                        expirySecs = new(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    case "token":
                        // GetString yields null for a JSON null token, giving a set Option holding
                        // null that Write later emits as null.
                        token = new(utf8JsonReader.GetString());
                        break;
                    default:
                        break;
                }
            }
        }

        // Absence is tested first, so a missing amount_sat and a null one raise different
        // messages.
        if (!amountSat.IsSet)
            throw new JsonException("Property is required for class LightningInvoiceRequest: amount_sat.");

        if (amountSat.IsSet)
            if (amountSat.Value == null)
                throw new JsonException("Property is not nullable for class LightningInvoiceRequest: amount_sat.");

        // Both checks have passed, so amountSat holds a real long and the double unwrap cannot
        // fail.
        return new(amountSat.Value!.Value, description, expirySecs, token);
    }

    /// <summary>
    ///     Serializes a <see cref="LightningInvoiceRequest" />
    /// </summary>
    public override void Write(
        Utf8JsonWriter writer,
        LightningInvoiceRequest? lightningInvoiceRequest,
        JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        // WriteProperties emits only name/value pairs and relies on this method for the
        // surrounding braces.
        WriteProperties(writer, lightningInvoiceRequest!, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    ///     Serializes a <see cref="LightningInvoiceRequest" />'s properties.
    /// </summary>
    public void WriteProperties(
        Utf8JsonWriter writer,
        LightningInvoiceRequest lightningInvoiceRequest,
        JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteNumber("amount_sat", lightningInvoiceRequest.AmountSat);

        if (lightningInvoiceRequest.DescriptionOption.IsSet)
            if (lightningInvoiceRequest.DescriptionOption.Value! == null)
                writer.WriteNull("description");
            else
                writer.WriteString("description", lightningInvoiceRequest.Description);

        if (lightningInvoiceRequest.ExpirySecsOption.IsSet)
            if (lightningInvoiceRequest.ExpirySecsOption.Value == null)
                writer.WriteNull("expiry_secs");
            else
                writer.WriteNumber("expiry_secs", lightningInvoiceRequest.ExpirySecsOption.Value!.Value);

        // Token follows the same rule as description: omitted when unset, JSON null when set to
        // null.
        if (lightningInvoiceRequest.TokenOption.IsSet)
            if (lightningInvoiceRequest.TokenOption.Value! == null)
                writer.WriteNull("token");
            else
                writer.WriteString("token", lightningInvoiceRequest.Token);
    }
}
