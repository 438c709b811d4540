using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// UnprocessableEntityError
    /// </summary>
    public class UnprocessableEntityError : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnprocessableEntityError" /> class.
        /// </summary>
        [JsonConstructor]
        public UnprocessableEntityError(string message)
        {
            // The value is stored without checks. The JSON converter rejects a missing or null
            // message before this is called.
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
            // This text is for display only. The message is appended as is, with no quoting or
            // escaping.
            var sb = new StringBuilder();
            sb.Append("class UnprocessableEntityError {\n");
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
            // Message has no rules, so validation always passes, even for an empty string.
            yield break;
        }
    }
}
