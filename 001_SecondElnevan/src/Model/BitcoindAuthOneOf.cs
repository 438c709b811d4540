using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// BitcoindAuthOneOf
    /// </summary>
    public class BitcoindAuthOneOf : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BitcoindAuthOneOf" /> class.
        /// </summary>
        /// <param name="cookie">cookie (required).</param>
        [JsonConstructor]
        public BitcoindAuthOneOf(BitcoindAuthOneOfCookie cookie)
        {
            Cookie = cookie;
        }

        /// <summary>
        /// Gets or Sets Cookie
        /// </summary>
        [JsonPropertyName("cookie")]
        public BitcoindAuthOneOfCookie Cookie { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class BitcoindAuthOneOf {\n");
            sb.Append("  Cookie: ").Append(Cookie).Append("\n");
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
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="BitcoindAuthOneOf" />
    /// </summary>
    public class BitcoindAuthOneOfJsonConverter : JsonConverter<BitcoindAuthOneOf>
    {
        /// <summary>
        /// Deserializes json to <see cref="BitcoindAuthOneOf" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override BitcoindAuthOneOf Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<BitcoindAuthOneOfCookie?> cookie = default;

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
                        case "cookie":
                            cookie = new Option<BitcoindAuthOneOfCookie?>(JsonSerializer.Deserialize<BitcoindAuthOneOfCookie>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!cookie.IsSet)
                throw new JsonException("Property is required for class BitcoindAuthOneOf: cookie.");

            if (cookie.IsSet && cookie.Value == null)
                throw new JsonException("Property is not nullable for class BitcoindAuthOneOf: cookie.");

            return new BitcoindAuthOneOf(cookie.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="BitcoindAuthOneOf" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bitcoindAuthOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, BitcoindAuthOneOf bitcoindAuthOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, bitcoindAuthOneOf, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="BitcoindAuthOneOf" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bitcoindAuthOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, BitcoindAuthOneOf bitcoindAuthOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("cookie");
            JsonSerializer.Serialize(writer, bitcoindAuthOneOf.Cookie, jsonSerializerOptions);
        }
    }
}
