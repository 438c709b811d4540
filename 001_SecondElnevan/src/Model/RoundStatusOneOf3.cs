using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// RoundStatusOneOf3
    /// </summary>
    public class RoundStatusOneOf3 : IValidatableObject
    {
        /// <summary>
        /// Defines Status
        /// </summary>
        public enum StatusEnum
        {
            /// <summary>
            /// Enum RoundStatusOneOf3 for value: round-status-one-of3
            /// </summary>
            RoundStatusOneOf3 = 1
        }

        /// <summary>
        /// Returns a <see cref="StatusEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="StatusEnum"/></returns>
        public static StatusEnum StatusEnumFromString(string value)
        {
            if (value.Equals("round-status-one-of3"))
                return StatusEnum.RoundStatusOneOf3;

            throw new NotImplementedException($"Could not convert value to type StatusEnum: '{value}'");
        }

        /// <summary>
        /// Returns a <see cref="StatusEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="StatusEnum"/></returns>
        public static StatusEnum? StatusEnumFromStringOrDefault(string value)
        {
            if (value.Equals("round-status-one-of3"))
                return StatusEnum.RoundStatusOneOf3;

            return null;
        }

        /// <summary>
        /// Returns the json value for a <see cref="StatusEnum"/>.
        /// </summary>
        /// <param name="value">The <see cref="StatusEnum"/> value to convert.</param>
        /// <returns>A Json string.</returns>
        public static string StatusEnumToJsonValue(StatusEnum value)
        {
            if (value == StatusEnum.RoundStatusOneOf3)
                return "round-status-one-of3";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RoundStatusOneOf3" /> class.
        /// </summary>
        /// <param name="status">status</param>
        [JsonConstructor]
        public RoundStatusOneOf3(StatusEnum status)
        {
            Status = status;
        }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [JsonPropertyName("status")]
        public StatusEnum Status { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RoundStatusOneOf3 {\n");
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
