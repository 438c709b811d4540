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
    /// BoardRequest
    /// </summary>
    public class BoardRequest : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoardRequest" /> class.
        /// </summary>
        /// <param name="amountSat">amountSat (required).</param>
        [JsonConstructor]
        public BoardRequest(long amountSat)
        {
            AmountSat = amountSat;
        }

        /// <summary>
        /// Gets or Sets AmountSat
        /// </summary>
        [JsonPropertyName("amount_sat")]
        public long AmountSat { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class BoardRequest {\n");
            sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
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
            if (this.AmountSat < 0)
            {
                yield return new ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", new [] { "AmountSat" });
            }

            yield break;
        }
    }
}
