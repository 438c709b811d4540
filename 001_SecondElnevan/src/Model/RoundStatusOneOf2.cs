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
    /// The "unconfirmed" funding shape. It has the same fields as RoundStatusOneOf1, and the status
    /// string is the only difference between them.
    /// </summary>
    public class RoundStatusOneOf2 : IValidatableObject
    {
        /// <summary>
        /// Defines Status
        /// </summary>
        public enum StatusEnum
        {
            /// <summary>
            /// Enum Unconfirmed for value: unconfirmed
            /// </summary>
            Unconfirmed = 1
        }

        /// <summary>
        /// Returns a <see cref="StatusEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="StatusEnum"/></returns>
        public static StatusEnum StatusEnumFromString(string value)
        {
            // Ordinal, case-sensitive: only the exact lowercase "unconfirmed" matches.
            if (value.Equals("unconfirmed"))
                return StatusEnum.Unconfirmed;

            throw new NotImplementedException("Could not convert value to type StatusEnum: '" + value + "'");
        }

        /// <summary>
        /// Returns a <see cref="StatusEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="StatusEnum"/></returns>
        public static StatusEnum? StatusEnumFromStringOrDefault(string value)
        {
            // Returns null instead of throwing, so a caller can turn an unknown status into its
            // own exception.
            if (value.Equals("unconfirmed"))
                return StatusEnum.Unconfirmed;

            return null;
        }

        /// <summary>
        /// Returns the json value for a<see cref="StatusEnum"/>.
        /// </summary>
        /// <param name="value">The <see cref="StatusEnum"/> value to convert.</param>
        /// <returns>A Json string.</returns>
        public static string StatusEnumToJsonValue(StatusEnum value)
        {
            // Unconfirmed is 1, so default(StatusEnum), which is 0, is not a named member and
            // reaches the throw. Status must be set before writing.
            if (value == StatusEnum.Unconfirmed)
                return "unconfirmed";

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
        /// Initializes a new instance of the <see cref="RoundStatusOneOf2" /> class.
        /// </summary>
        /// <param name="fundingTxid">fundingTxid</param>
        /// <param name="status">status</param>
        [JsonConstructor]
        public RoundStatusOneOf2(string fundingTxid, StatusEnum status)
        {
            // No checks: a null fundingTxid is stored as given.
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
            sb.Append("class RoundStatusOneOf2 {\n");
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
}
