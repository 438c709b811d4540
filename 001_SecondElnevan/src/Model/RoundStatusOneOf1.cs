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
    /// The "confirmed" funding shape. It has the same fields as RoundStatusOneOf2, so only the
    /// status string tells the two apart when parsing.
    /// </summary>
    public class RoundStatusOneOf1 : IValidatableObject
    {
        /// <summary>
        /// Defines Status
        /// </summary>
        public enum StatusEnum
        {
            /// <summary>
            /// Enum Confirmed for value: confirmed
            /// </summary>
            Confirmed = 1
        }

        /// <summary>
        /// Returns a <see cref="StatusEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="StatusEnum"/></returns>
        public static StatusEnum StatusEnumFromString(string value)
        {
            // Ordinal, case-sensitive: only the exact lowercase "confirmed" matches.
            if (value.Equals("confirmed"))
                return StatusEnum.Confirmed;

            // Throws NotImplementedException, not JsonException. The converter below uses the
            // OrDefault form so it can raise JsonException.
            throw new NotImplementedException("Could not convert value to type StatusEnum: '" + value + "'");
        }

        /// <summary>
        /// Returns a <see cref="StatusEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="StatusEnum"/></returns>
        public static StatusEnum? StatusEnumFromStringOrDefault(string value)
        {
            if (value.Equals("confirmed"))
                return StatusEnum.Confirmed;

            return null;
        }

        /// <summary>
        /// Returns the json value for a<see cref="StatusEnum"/>.
        /// </summary>
        /// <param name="value">The <see cref="StatusEnum"/> value to convert.</param>
        /// <returns>A Json string.</returns>
        public static string StatusEnumToJsonValue(StatusEnum value)
        {
            // Confirmed is 1, so default(StatusEnum), which is 0, falls through to the throw.
            // Status must be set before writing.
            if (value == StatusEnum.Confirmed)
                return "confirmed";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [JsonPropertyName("status")]
        public StatusEnum Status { get; set; }
        /// <summary>
        /// Gets or Sets FundingTxid
        /// </summary>
        [JsonPropertyName("funding_txid")]
        public string FundingTxid { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RoundStatusOneOf1" /> class.
        /// </summary>
        /// <param name="fundingTxid">fundingTxid</param>
        /// <param name="status">status</param>
        [JsonConstructor]
        public RoundStatusOneOf1(string fundingTxid, StatusEnum status)
        {
            // No checks here. A null fundingTxid is stored, though the converter rejects one when
            // reading.
            FundingTxid = fundingTxid;
            Status = status;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RoundStatusOneOf1 {\n");
            sb.Append("  FundingTxid: ").Append(FundingTxid).Append("\n");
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
    /// A Json converter for type RoundStatusOneOf1
    /// </summary>
    public class RoundStatusOneOf1JsonConverter : JsonConverter<RoundStatusOneOf1>
    {
        /// <summary>
        /// Deserializes json to <see cref="RoundStatusOneOf1"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override RoundStatusOneOf1 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The starting depth confines property matching to this object's own level. Ending at
            // the same depth stops the loop at the matching close token.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string> fundingTxid = default;
            Option<RoundStatusOneOf1.StatusEnum?> status = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names inside nested values are one level deeper still, so this depth test skips
                // them.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "funding_txid":
                            // GetString gives null for JSON null, and that null is kept as set so
                            // the not-nullable check below reports it. A number or other
                            // non-string token throws InvalidOperationException.
                            fundingTxid = new Option<string>(utf8JsonReader.GetString()!);
                            break;
                        case "status":
                            string? statusRawValue = utf8JsonReader.GetString();
                            // A JSON null status leaves the option unset and is reported as
                            // missing. "unconfirmed" or any other string throws JsonException,
                            // which keeps an unconfirmed payload from parsing as this type.
                            if (statusRawValue != null)
                                status = new Option<RoundStatusOneOf1.StatusEnum?>(RoundStatusOneOf1.StatusEnumFromStringOrDefault(statusRawValue) ?? throw new JsonException());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Required checks come first, then null checks, so absence and explicit null give
            // different messages.
            if (!fundingTxid.IsSet)
                throw new JsonException("Property is required for class RoundStatusOneOf1: funding_txid.");

            if (!status.IsSet)
                throw new JsonException("Property is required for class RoundStatusOneOf1: status.");

            if (fundingTxid.IsSet && fundingTxid.Value == null)
                throw new JsonException("Property is not nullable for class RoundStatusOneOf1: funding_txid.");

            if (status.IsSet && status.Value == null)
                throw new JsonException("Property is not nullable for class RoundStatusOneOf1: status.");

            // The checks above ensure both unwraps succeed.
            return new RoundStatusOneOf1(fundingTxid.Value!, status.Value!.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="RoundStatusOneOf1"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundStatusOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, RoundStatusOneOf1 roundStatusOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, roundStatusOneOf1, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="RoundStatusOneOf1"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundStatusOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, RoundStatusOneOf1 roundStatusOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            // Output order is funding_txid then status. Read accepts either order.
            writer.WriteString("funding_txid", roundStatusOneOf1.FundingTxid);
            var statusRawValue = RoundStatusOneOf1.StatusEnumToJsonValue(roundStatusOneOf1.Status);
            writer.WriteString("status", statusRawValue);
        }
    }
}
