using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ExitStartState
    /// </summary>
    public class ExitStartState : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitStartState" /> class.
        /// </summary>
        /// <param name="tipHeight">tipHeight (required).</param>
        [JsonConstructor]
        public ExitStartState(int tipHeight)
        {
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
            sb.Append("class ExitStartState {\n");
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
            if (this.TipHeight < 0)
            {
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new [] { "TipHeight" });
            }

            yield break;
        }
    }
}
