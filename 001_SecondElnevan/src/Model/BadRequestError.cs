using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.Json;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// BadRequestError
    /// </summary>
    public class BadRequestError : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BadRequestError" /> class.
        /// </summary>
        [JsonConstructor]
        public BadRequestError(string message)
        {
            // Read calls this only after rejecting a missing or null message. Direct callers pass
            // the value through as given.
            Message = message;
        }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [JsonPropertyName("message")]
        public string Message { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // This produces a fixed multi-line layout with "\n" line breaks on every platform.
            StringBuilder sb = new StringBuilder();
            sb.Append("class BadRequestError {\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // There are no rules to check, so the sequence is empty and validation always passes.
            yield break;
        }
    }
    /// <summary>
    /// A Json converter for type <see cref="BadRequestError" />
    /// </summary>
    public class BadRequestErrorJsonConverter : JsonConverter<BadRequestError>
    {
        /// <summary>
        /// Deserializes json to <see cref="BadRequestError" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override BadRequestError Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Same depth scheme as ArkInfo: this records the depth of the opening token so only
            // its matching end token stops the loop.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();
            
            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> message = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only "message" directly inside this object is matched. Other names and nested
                // content are walked past and ignored.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "message":
                            // A JSON null gives null here, which the check below rejects. A
                            // non-string token makes GetString throw.
                            message = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Absence is checked first, so a missing message is reported as required rather than
            // null.
            if (!message.IsSet)
                throw new JsonException("Property is required for class BadRequestError: message.");
            
            if (message.IsSet && message.Value == null)
                throw new JsonException("Property is not nullable for class BadRequestError: message.");

            return new BadRequestError(message.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="BadRequestError" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="badRequestError"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, BadRequestError badRequestError, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, badRequestError, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes a <see cref="BadRequestError" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="badRequestError"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, BadRequestError badRequestError, JsonSerializerOptions jsonSerializerOptions)
        {
            // If Message is null, the writer emits a JSON null, which Read then rejects.
            writer.WriteString("message", badRequestError.Message);
        }
    }
}
