using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ArkAddressResponse
    /// </summary>
    public class ArkAddressResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArkAddressResponse" /> class.
        /// </summary>
        /// <param name="address">address (required)</param>
        [JsonConstructor]
        public ArkAddressResponse(string address)
        {
            // Stored as given. Null is refused only when the value arrives through
            // ArkAddressResponseJsonConverter.
            Address = address;
        }



        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [JsonPropertyName("address")]
        public string Address { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class ArkAddressResponse {\n");
            sb.Append("  Address: ").Append(Address).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No results are ever returned, so validation succeeds whatever Address holds.
            yield break;
        }

    }

    /// <summary>
    /// A Json converter for type <see cref="ArkAddressResponse" />
    /// </summary>
    public class ArkAddressResponseJsonConverter : JsonConverter<ArkAddressResponse>
    {
        /// <summary>
        /// Deserializes json to <see cref="ArkAddressResponse" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ArkAddressResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // This is the reader depth at the opening brace or bracket. The loop ends only on the
            // matching close token at this same depth.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // An object or an array is accepted. Anything else, a JSON null among them, throws
            // without a message.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> address = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Keys deeper than one level under the start belong to nested values and are
                // passed over.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Advances from the name to its value. GetString below throws
                    // InvalidOperationException unless that value is a string or null.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "address":
                            address = new Option<string>(utf8JsonReader.GetString());
                            break;
                        // Unknown keys are ignored, so a payload with extra fields still reads.
                        default:
                            break;
                    }
                }
            }

            // Absence and an explicit null raise different messages.
            if (!address.IsSet)
                throw new JsonException("Property is required for class ArkAddressResponse: address.");

            if (address.IsSet && address.Value == null)
                throw new JsonException("Property is not nullable for class ArkAddressResponse: address.");

            return new ArkAddressResponse(address.Value);
        }

        /// <summary>
        /// Serializes a <see cref="ArkAddressResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="arkAddressResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ArkAddressResponse arkAddressResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // WriteProperties writes no braces, so the same property code can write into an object
            // opened elsewhere.
            WriteProperties(writer, arkAddressResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ArkAddressResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="arkAddressResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ArkAddressResponse arkAddressResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            // A null Address is written as a JSON null, which Read then refuses.
            writer.WriteString("address", arkAddressResponse.Address);
        }
    }
}
