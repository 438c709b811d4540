/*
 * Converts between JSON and a user/password pair of two required, non-nullable strings. The model
 * only holds values and does no validation. The converter reads one JSON object token by token,
 * records which of "pass" and "user" it has seen, then rejects missing or null values before
 * calling the constructor. Writing emits the same two property names, so a written object reads
 * back into an equal pair.
 */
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
    /// BitcoindAuthOneOf1UserPass
    /// </summary>
    public class BitcoindAuthOneOf1UserPass : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BitcoindAuthOneOf1UserPass" /> class.
        /// </summary>
        /// <param name="pass">pass (required).</param>
        /// <param name="user">user (required).</param>
        [JsonConstructor]
        public BitcoindAuthOneOf1UserPass(string pass, string user)
        {
            // Stores the arguments as given; null checks happen only in the converter's Read, not
            // here.
            Pass = pass;
            User = user;
        }

        /// <summary>
        /// Gets or Sets Pass
        /// </summary>
        [JsonPropertyName("pass")]
        public string Pass { get; set; }

        /// <summary>
        /// Gets or Sets User
        /// </summary>
        [JsonPropertyName("user")]
        public string User { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class BitcoindAuthOneOf1UserPass {\n");
            sb.Append("  Pass: ").Append(Pass).Append("\n");
            sb.Append("  User: ").Append(User).Append("\n");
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
            // No rules are checked, so validation always succeeds, including for empty strings.
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="BitcoindAuthOneOf1UserPass" />
    /// </summary>
    public class BitcoindAuthOneOf1UserPassJsonConverter : JsonConverter<BitcoindAuthOneOf1UserPass>
    {
        /// <summary>
        /// Deserializes json to <see cref="BitcoindAuthOneOf1UserPass" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override BitcoindAuthOneOf1UserPass Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The starting depth marks this object's own level; its end token and its direct
            // property names are found by comparing against this value.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The reader must sit on the opening token; a bare string or number throws before
            // anything is consumed.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // A default value stands for "not seen"; the required checks below depend on that
            // difference from a property that is present but null.
            Option<string?> pass = default;
            Option<string?> user = default;

            // An array start is accepted, but an array's direct children carry no property names,
            // so that path ends in the "required" exception for pass.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names one level below the start are taken, so a "pass" or "user" nested
                // inside an unknown property's value is skipped.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the name to its value token so GetString reads the value.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "pass":
                            // A JSON null gives a null string here and is rejected later, while a
                            // number or other non-string value makes GetString throw. If "pass"
                            // appears twice, the last value wins.
                            pass = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "user":
                            user = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        // Unknown names are ignored; the loop steps through their value tokens
                        // until it reaches the closing token.
                        default:
                            break;
                    }
                }
            }

            // Both presence checks run before either null check, so {"pass": null} reports that
            // user is missing, not that pass is null.
            if (!pass.IsSet)
                throw new JsonException("Property is required for class BitcoindAuthOneOf1UserPass: pass.");

            if (!user.IsSet)
                throw new JsonException("Property is required for class BitcoindAuthOneOf1UserPass: user.");

            if (pass.IsSet && pass.Value == null)
                throw new JsonException("Property is not nullable for class BitcoindAuthOneOf1UserPass: pass.");

            if (user.IsSet && user.Value == null)
                throw new JsonException("Property is not nullable for class BitcoindAuthOneOf1UserPass: user.");

            // The values are non-null here because of the four checks above.
            return new BitcoindAuthOneOf1UserPass(pass.Value!, user.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="BitcoindAuthOneOf1UserPass" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bitcoindAuthOneOf1UserPass"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, BitcoindAuthOneOf1UserPass bitcoindAuthOneOf1UserPass, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // The start and end tokens are written here and the properties in between, so
            // WriteProperties can also add these fields to an object that is already open.
            WriteProperties(writer, bitcoindAuthOneOf1UserPass, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="BitcoindAuthOneOf1UserPass" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bitcoindAuthOneOf1UserPass"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, BitcoindAuthOneOf1UserPass bitcoindAuthOneOf1UserPass, JsonSerializerOptions jsonSerializerOptions)
        {
            // The names match those Read expects, so the output can be read back.
            writer.WriteString("pass", bitcoindAuthOneOf1UserPass.Pass);
            writer.WriteString("user", bitcoindAuthOneOf1UserPass.User);
        }
    }
}
