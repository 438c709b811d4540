using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// The "sync-error" status shape, carrying an error message. Status has a single legal value,
    /// so it acts as a tag that tells this shape apart from the others.
    /// </summary>
    public class RoundStatusOneOf : IValidatableObject
    {
        /// <summary>
        /// Defines Status
        /// </summary>
        public enum StatusEnum
        {
            /// <summary>
            /// Enum SyncError for value: sync-error
            /// </summary>
            SyncError = 1
        }

        /// <summary>
        /// Returns a <see cref="StatusEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="StatusEnum"/></returns>
        public static StatusEnum StatusEnumFromString(string value)
        {
            // Ordinal, case-sensitive match: "Sync-Error" is rejected.
            if (value.Equals("sync-error"))
                return StatusEnum.SyncError;

            // Throws NotImplementedException rather than JsonException. The converter uses
            // StatusEnumFromStringOrDefault so it can raise JsonException instead.
            throw new NotImplementedException("Could not convert value to type StatusEnum: '" + value + "'");
        }

        /// <summary>
        /// Returns a <see cref="StatusEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="StatusEnum"/></returns>
        public static StatusEnum? StatusEnumFromStringOrDefault(string value)
        {
            if (value.Equals("sync-error"))
                return StatusEnum.SyncError;

            return null;
        }

        /// <summary>
        /// Returns the json value for a<see cref="StatusEnum"/>.
        /// </summary>
        /// <param name="value">The <see cref="StatusEnum"/> value to convert.</param>
        /// <returns>A Json string.</returns>
        public static string StatusEnumToJsonValue(StatusEnum value)
        {
            // SyncError is 1, so default(StatusEnum), which is 0, is not a named member and
            // reaches the throw below. A Status that was never assigned cannot be written.
            if (value == StatusEnum.SyncError)
                return "sync-error";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [JsonPropertyName("status")]
        public StatusEnum Status { get; set; }
        /// <summary>
        /// Gets or Sets Error
        /// </summary>
        [JsonPropertyName("error")]
        public string Error { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RoundStatusOneOf" /> class.
        /// </summary>
        /// <param name="error">error</param>
        /// <param name="status">status</param>
        [JsonConstructor]
        public RoundStatusOneOf(string error, StatusEnum status)
        {
            // The constructor does no checks, so a null error is stored here, although the
            // converter rejects one on read.
            Error = error;
            Status = status;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RoundStatusOneOf {\n");
            sb.Append("  Error: ").Append(Error).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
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
    /// A Json converter for type RoundStatusOneOf
    /// </summary>
    public class RoundStatusOneOfJsonConverter : JsonConverter<RoundStatusOneOf>
    {
        /// <summary>
        /// Returns a RoundStatusOneOf from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override RoundStatusOneOf Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The starting depth and token bound the loop to this value's own end token and to its
            // top-level property names.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> error = default;
            Option<RoundStatusOneOf.StatusEnum?> status = default;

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
                        case "error":
                            // GetString returns null for JSON null and throws
                            // InvalidOperationException for a non-string token. A null is stored
                            // as set, so the not-nullable check below reports it.
                            error = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "status":
                            // A JSON null status leaves the option unset and is reported as
                            // missing, not as null. Any string other than "sync-error" throws
                            // JsonException at once.
                            string? statusRawValue = utf8JsonReader.GetString();
                            if (statusRawValue != null)
                                status = new Option<RoundStatusOneOf.StatusEnum?>(RoundStatusOneOf.StatusEnumFromStringOrDefault(statusRawValue) ?? throw new JsonException());
                            break;
                        // Unknown names are ignored. A repeated name keeps the last value.
                        default:
                            break;
                    }
                }
            }

            if (!error.IsSet)
                throw new JsonException("Property is required for class RoundStatusOneOf: error.");

            if (!status.IsSet)
                throw new JsonException("Property is required for class RoundStatusOneOf: status.");

            if (error.IsSet && error.Value == null)
                throw new JsonException("Property is not nullable for class RoundStatusOneOf: error.");

            if (status.IsSet && status.Value == null)
                throw new JsonException("Property is not nullable for class RoundStatusOneOf: status.");

            // The checks above guarantee a non-null string and an enum value, so these unwraps
            // cannot throw.
            return new RoundStatusOneOf(error.Value!, status.Value!.Value!);
        }

        /// <summary>
        /// Serializes a RoundStatusOneOf
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundStatusOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, RoundStatusOneOf roundStatusOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, roundStatusOneOf, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of RoundStatusOneOf
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundStatusOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, RoundStatusOneOf roundStatusOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            // Utf8JsonWriter writes a null Error as JSON null, which Read rejects. Error must be
            // set for the output to read back.
            writer.WriteString("error", roundStatusOneOf.Error);
            var statusRawValue = RoundStatusOneOf.StatusEnumToJsonValue(roundStatusOneOf.Status);
            writer.WriteString("status", statusRawValue);
        }
    }
}
