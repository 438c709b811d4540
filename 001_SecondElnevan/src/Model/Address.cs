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
    /// Address
    /// </summary>
    public class Address : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Address" /> class.
        /// </summary>
        /// <param name="varAddress">varAddress (required)</param>
        [JsonConstructor]
        public Address(string varAddress)
        {
            // There is no null check here, so an Address built directly can hold null. Only
            // AddressJsonConverter.Read refuses a null address.
            VarAddress = varAddress;
        }



        /// <summary>
        /// Gets or Sets VarAddress
        /// </summary>
        [JsonPropertyName("address")]
        public string VarAddress { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class Address {\n");
            sb.Append("  VarAddress: ").Append(VarAddress).Append("\n");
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
            // Nothing is checked, so validation passes for any VarAddress value, null included.
            yield break;
        }

    }

    /// <summary>
    /// A Json converter for type <see cref="Address" />
    /// </summary>
    public class AddressJsonConverter : JsonConverter<Address>
    {
        /// <summary>
        /// Deserializes json to <see cref="Address" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override Address Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // This is the depth of the opening token. The end checks below compare against it, so
            // the close of a nested object or array does not end the read early.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Any other starting token, including a JSON null, is refused with a JsonException
            // that has no message.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> varAddress = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names exactly one level below the start are read, so an "address" key
                // inside a nested value is ignored.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the name onto its value. GetString then returns null for a JSON
                    // null and throws InvalidOperationException for a number, bool, object or
                    // array.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "address":
                            // A repeated key overwrites the earlier one, so the last "address"
                            // wins.
                            varAddress = new Option<string>(utf8JsonReader.GetString());
                            break;
                        default:
                            break;
                    }
                }
            }

            // A missing key and an explicit null are reported separately: absence gets the
            // "required" message, a JSON null the "not nullable" one.
            if (!varAddress.IsSet)
                throw new JsonException("Property is required for class Address: address.");

            if (varAddress.IsSet && varAddress.Value == null)
                throw new JsonException("Property is not nullable for class Address: address.");

            return new Address(varAddress.Value);
        }

        /// <summary>
        /// Serializes a <see cref="Address" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="address"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, Address address, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, address, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="Address" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="address"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, Address address, JsonSerializerOptions jsonSerializerOptions)
        {
            // A null VarAddress is written as a JSON null, which Read then refuses.
            writer.WriteString("address", address.VarAddress);
        }
    }
}
