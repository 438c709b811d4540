/*
 * Converts the JSON object holding one required string, invoice, to and from InvoiceInfo. Read
 * walks only the direct children of the starting object, captures invoice when present and ignores
 * every other property. It throws if invoice ends up missing or null. Write wraps that single
 * property in an object.
 */
using Second.Elnevan.Client;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Custom JsonConverter for the InvoiceInfo class
    /// </summary>
    public class InvoiceInfoJsonConverter : JsonConverter<InvoiceInfo>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public InvoiceInfoJsonConverter()
        {
        }

        /// <summary>
        /// Returns a InvoiceInfo from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override InvoiceInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Recorded so that properties and closing braces of nested objects, which are deeper,
            // are not mistaken for this object's own.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> invoice = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // An array start is also accepted; the loop then ends at the closing bracket at
                // the same depth.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the property name onto its value so GetString reads the value,
                    // not the name.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "invoice":
                            // A later duplicate invoice replaces an earlier one. GetString yields
                            // null for a JSON null and throws for non-string tokens such as
                            // numbers.
                            invoice = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }
            // Example: {} leaves invoice unset and fails here, while {"invoice":null} passes this
            // check and fails the next.
            if (!invoice.IsSet)
                throw new JsonException("Property is required for class InvoiceInfo: invoice.");

            if (invoice.IsSet && invoice.Value == null)
                throw new JsonException("Property is not nullable for class InvoiceInfo: invoice.");

            // Non-null by the checks above; the ! only removes the compiler warning.
            return new InvoiceInfo(invoice.Value!);
        }

        /// <summary>
        /// Serializes a InvoiceInfo
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="invoiceInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, InvoiceInfo invoiceInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            // Write supplies the braces; WriteProperties writes just the name/value pair into an
            // object already open on the writer.
            writer.WriteStartObject();

            WriteProperties(writer, invoiceInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of InvoiceInfo
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="invoiceInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, InvoiceInfo invoiceInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("invoice", invoiceInfo.Invoice);
        }
    }
}
