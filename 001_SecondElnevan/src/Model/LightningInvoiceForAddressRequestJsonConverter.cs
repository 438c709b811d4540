/*
 * Converts LightningInvoiceForAddressRequest to and from JSON by walking tokens with
 * System.Text.Json. Read gathers the four known keys into Option locals, so an absent key and an
 * explicit null stay distinct. It then rejects a missing or null address or amount_sat before
 * calling the constructor. Write wraps WriteProperties in an object and emits optional keys only
 * when their Option is set.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
///     A Json converter for type <see cref="LightningInvoiceForAddressRequest" />
/// </summary>
public class LightningInvoiceForAddressRequestJsonConverter : JsonConverter<LightningInvoiceForAddressRequest>
{
    /// <summary>
    ///     Deserializes json to <see cref="LightningInvoiceForAddressRequest" />
    /// </summary>
    public override LightningInvoiceForAddressRequest Read(
        ref Utf8JsonReader utf8JsonReader,
        Type typeToConvert,
        JsonSerializerOptions jsonSerializerOptions)
    {
        // The opening token's depth marks two things: the closing token that ends the loop, and
        // the level one deeper where this object's own keys sit.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<string> address = default;
        Option<long?> amountSat = default;
        Option<string?> description = default;
        Option<long?> expirySecs = default;

        while (utf8JsonReader.Read())
        {
            // Comparing depth stops a nested object's closing brace from ending the loop. With the
            // root at depth 0, a nested value's EndObject sits at depth 1 and is passed over.
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                break;

            // Only keys one level below the start count. In {"x":{"address":"a"}}, the inner
            // "address" is at depth 2 and is ignored.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                // Step from the key to its value, which the cases below read.
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "address":
                        // A JSON null makes GetString return null; the ! only quiets the compiler,
                        // and the null check after the loop rejects it.
                        address = new(utf8JsonReader.GetString()!);
                        break;
                    case "amount_sat":
                        // A null token becomes a set Option holding null, so the later check can
                        // tell it apart from a missing key; a non-number token makes GetInt64
                        // throw.
                        amountSat = new(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    case "description":
                        description = new(utf8JsonReader.GetString());
                        break;
                    case "expiry_secs":
                        expirySecs = new(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                        break;
                    default:
                        break;
                }
            }
        }

        if (!address.IsSet)
            throw new JsonException("Property is required for class LightningInvoiceForAddressRequest: address.");

        if (!amountSat.IsSet)
            throw new JsonException("Property is required for class LightningInvoiceForAddressRequest: amount_sat.");

        if (address.IsSet && address.Value == null)
            throw new JsonException("Property is not nullable for class LightningInvoiceForAddressRequest: address.");

        if (amountSat.IsSet)
            if (amountSat.Value == null)
                throw new JsonException("Property is not nullable for class LightningInvoiceForAddressRequest: amount_sat.");

        // The checks above make both unwraps sound. The optional fields are passed still wrapped,
        // so the model keeps whether they were sent.
        return new(address.Value!, amountSat.Value!.Value, description, expirySecs);
    }

    /// <summary>
    ///     Serializes a <see cref="LightningInvoiceForAddressRequest" />
    /// </summary>
    public override void Write(
        Utf8JsonWriter writer,
        LightningInvoiceForAddressRequest? lightningInvoiceForAddressRequest,
        JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, lightningInvoiceForAddressRequest!, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    ///     Serializes a <see cref="LightningInvoiceForAddressRequest" />'s properties.
    /// </summary>
    public void WriteProperties(
        Utf8JsonWriter writer,
        LightningInvoiceForAddressRequest lightningInvoiceForAddressRequest,
        JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteString("address", lightningInvoiceForAddressRequest.Address);
        writer.WriteNumber("amount_sat", lightningInvoiceForAddressRequest.AmountSat);

        // Each optional field has three outcomes: unset omits the key, set to null writes JSON
        // null, and otherwise the value is written.
        if (lightningInvoiceForAddressRequest.DescriptionOption.IsSet)
            if (lightningInvoiceForAddressRequest.DescriptionOption.Value! == null)
                writer.WriteNull("description");
            else
                writer.WriteString("description", lightningInvoiceForAddressRequest.Description);

        if (lightningInvoiceForAddressRequest.ExpirySecsOption.IsSet)
            if (lightningInvoiceForAddressRequest.ExpirySecsOption.Value == null)
                writer.WriteNull("expiry_secs");
            else
                writer.WriteNumber("expiry_secs", lightningInvoiceForAddressRequest.ExpirySecsOption.Value!.Value);
    }
}
