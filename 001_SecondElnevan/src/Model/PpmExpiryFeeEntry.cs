using System;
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
    /// PpmExpiryFeeEntry
    /// </summary>
    public class PpmExpiryFeeEntry : IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PpmExpiryFeeEntry" /> class.
        /// </summary>
        /// <param name="expiryBlocksThreshold">expiryBlocksThreshold (required).</param>
        /// <param name="ppm">ppm (required).</param>
        [JsonConstructor]
        public PpmExpiryFeeEntry(int expiryBlocksThreshold, long ppm)
        {
            // Values are stored as given. Negative values are accepted here and are only reported
            // by Validate.
            ExpiryBlocksThreshold = expiryBlocksThreshold;
            Ppm = ppm;
        }

        /// <summary>
        /// Gets or Sets ExpiryBlocksThreshold
        /// </summary>
        [JsonPropertyName("expiry_blocks_threshold")]
        public int ExpiryBlocksThreshold { get; set; }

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
            sb.Append("class PpmExpiryFeeEntry {\n");
            sb.Append("  ExpiryBlocksThreshold: ").Append(ExpiryBlocksThreshold).Append("\n");
            sb.Append("  Ppm: ").Append(Ppm).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Both fields must be zero or more. Each failing field yields its own result, so an entry
        /// with both fields negative gives two results. The JSON converter never calls this, so the
        /// rule holds only where validation is run.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // ExpiryBlocksThreshold (int) minimum
            if (this.ExpiryBlocksThreshold < 0)
            {
                yield return new ValidationResult("Invalid value for ExpiryBlocksThreshold, must be a value greater than or equal to 0.", new [] { "ExpiryBlocksThreshold" });
            }

            // Ppm (long) minimum
            if (this.Ppm < 0)
            {
                yield return new ValidationResult("Invalid value for Ppm, must be a value greater than or equal to 0.", new [] { "Ppm" });
            }
        }
    }
}
