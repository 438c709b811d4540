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
    /// BitcoindAuthOneOf1
    /// </summary>
    public class BitcoindAuthOneOf1 : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BitcoindAuthOneOf1" /> class.
        /// </summary>
        /// <param name="userPass">userPass (required).</param>
        [JsonConstructor]
        public BitcoindAuthOneOf1(BitcoindAuthOneOf1UserPass userPass)
        {
            UserPass = userPass;
        }

        /// <summary>
        /// Gets or Sets UserPass
        /// </summary>
        [JsonPropertyName("user_pass")]
        public BitcoindAuthOneOf1UserPass UserPass { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class BitcoindAuthOneOf1 {\n");
            sb.Append("  UserPass: ").Append(UserPass).Append("\n");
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
    /// A Json converter for type <see cref="BitcoindAuthOneOf1" />
    /// </summary>
    public class BitcoindAuthOneOf1JsonConverter : JsonConverter<BitcoindAuthOneOf1>
    {
        /// <summary>
        /// Deserializes json to <see cref="BitcoindAuthOneOf1" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override BitcoindAuthOneOf1 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<BitcoindAuthOneOf1UserPass?> userPass = default;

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
                        case "user_pass":
                            userPass = new Option<BitcoindAuthOneOf1UserPass?>(JsonSerializer.Deserialize<BitcoindAuthOneOf1UserPass>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!userPass.IsSet)
                throw new JsonException("Property is required for class BitcoindAuthOneOf1: user_pass.");

            if (userPass.IsSet && userPass.Value == null)
                throw new JsonException("Property is not nullable for class BitcoindAuthOneOf1: user_pass.");

            return new BitcoindAuthOneOf1(userPass.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="BitcoindAuthOneOf1" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bitcoindAuthOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, BitcoindAuthOneOf1 bitcoindAuthOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, bitcoindAuthOneOf1, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="BitcoindAuthOneOf1" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bitcoindAuthOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, BitcoindAuthOneOf1 bitcoindAuthOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("user_pass");
            JsonSerializer.Serialize(writer, bitcoindAuthOneOf1.UserPass, jsonSerializerOptions);
        }
    }
}
