#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ExitClaimResponse
    /// </summary>
    public class ExitClaimResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitClaimResponse" /> class.
        /// </summary>
        /// <param name="message"></param>
        [JsonConstructor]
        public ExitClaimResponse(string? message)
        {
            // Message is nullable here, but ExitClaimResponseJsonConverter rejects a reply whose
            // message is missing or null.
            Message = message;
        }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [JsonPropertyName("message")]
        public string? Message { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitClaimResponse {\n");
            // A null Message appends nothing, so it prints the same as an empty one.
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
            // No constraints are declared, so validation always succeeds.
            yield break;
        }
    }
}
