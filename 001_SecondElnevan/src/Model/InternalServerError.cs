using Second.Elnevan.Client;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// InternalServerError
    /// </summary>
    public class InternalServerError : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternalServerError" /> class.
        /// </summary>
        [JsonConstructor]
        public InternalServerError(string message)
        {
            // No null check here. Reading through the converter rejects a missing or null message
            // before this constructor runs.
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
            // A null Message appends nothing, leaving the label with an empty value.
            StringBuilder sb = new StringBuilder();
            sb.Append("class InternalServerError {\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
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
            // The type has no rules to check, so validation always succeeds.
            yield break;
        }
    }
}
