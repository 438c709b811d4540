using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.Json;

using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// EncodedVtxoResponse
    /// </summary>
    public class EncodedVtxoResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EncodedVtxoResponse" /> class.
        /// </summary>
        /// <param name="encoded"></param>
        [JsonConstructor]
        public EncodedVtxoResponse(string encoded)
        {
            // The value is stored as given with no null or format check, and Validate adds none
            // either.
            Encoded = encoded;
        }

        /// <summary>
        /// Gets or Sets Encoded
        /// </summary>
        [JsonPropertyName("encoded")]
        public string Encoded { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EncodedVtxoResponse {\n");
            // The full encoded string is printed, so a long value makes long output.
            sb.Append("  Encoded: ").Append(Encoded).Append("\n");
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
            // Encoded has no rules, so this always yields an empty sequence and validation
            // succeeds for any value.
            yield break;
        }
    }
}
