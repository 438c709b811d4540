using System;
using System.Collections.Generic;
using System.Linq;
using Second.Elnevan.Client;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// exit cancel response
    /// </summary>
    public class ExitCancelResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitCancelResponse" /> class.
        /// </summary>
        /// <param name="message"></param>
        [JsonConstructor]
        public ExitCancelResponse(string message)
        {
            // The converter refuses a missing or null message before reaching here. This
            // constructor accepts any value.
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
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitCancelResponse {\n");
            // Appending a null Message adds nothing, so it prints as an empty value.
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
            // Message has no constraints, so this always yields no results, even for an empty
            // string.
            yield break;
        }
    }
}
