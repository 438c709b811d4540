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
    /// BoardFees
    /// </summary>
    public class BoardFees : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoardFees" /> class.
        /// </summary>
        /// <param name="baseFeeSat">baseFeeSat (required).</param>
        /// <param name="ppm">ppm (required).</param>
        [JsonConstructor]
        public BoardFees(long baseFeeSat, long ppm)
        {
            BaseFeeSat = baseFeeSat;
            Ppm = ppm;
        }

        /// <summary>
        /// Gets or Sets BaseFeeSat
        /// </summary>
        [JsonPropertyName("base_fee_sat")]
        public long BaseFeeSat { get; set; }

        /// <summary>
        /// Gets or Sets Ppm
        /// </summary>
        [JsonPropertyName("ppm")]
        public long Ppm { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class BoardFees {\n");
            sb.Append("  BaseFeeSat: ").Append(BaseFeeSat).Append("\n");
            sb.Append("  Ppm: ").Append(Ppm).Append("\n");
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
            if (this.BaseFeeSat < 0)
            {
                yield return new ValidationResult("Invalid value for BaseFeeSat, must be a value greater than or equal to 0.", new [] { "BaseFeeSat" });
            }

            if (this.Ppm < 0)
            {
                yield return new ValidationResult("Invalid value for Ppm, must be a value greater than or equal to 0.", new [] { "Ppm" });
            }

            yield break;
        }
    }
}
