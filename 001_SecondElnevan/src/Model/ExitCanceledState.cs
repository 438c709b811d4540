using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.Json;

using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ExitCanceledState
    /// </summary>
    public class ExitCanceledState : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitCanceledState" /> class.
        /// </summary>
        /// <param name="tipHeight"></param>
        [JsonConstructor]
        public ExitCanceledState(int tipHeight)
        {
            // The height is stored without a check, so a negative value is only reported by
            // Validate.
            TipHeight = tipHeight;
        }

        /// <summary>
        /// Gets or Sets TipHeight
        /// </summary>
        [JsonPropertyName("tip_height")]
        public int TipHeight { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitCanceledState {\n");
            sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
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
            // The only rule for this state is a non-negative TipHeight: zero passes, and minus one
            // yields a single error. Validate is an explicit interface member, so it runs only
            // through IValidatableObject.
            if (TipHeight < 0)
            {
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new [] { "TipHeight" });
            }
        }
    }
}
