using System;
using System.Collections.Generic;
using System.Linq;
using Second.Elnevan.Client;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// exit/claim-all data
    /// </summary>
    public class ExitClaimAllRequest : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitClaimAllRequest" /> class.
        /// </summary>
        /// <param name="destination">Bitcoin address (required).</param>
        /// <param name="feeRate">feerate in sat/kwu (optional).</param>
        [JsonConstructor]
        public ExitClaimAllRequest(string destination, Option<long?> feeRate = default)
        {
            // Destination is not checked for form or emptiness anywhere in this type.
            Destination = destination;
            // An unset rate is left out of the JSON, while an explicit null is written as null.
            FeeRateOption = feeRate;
        }

        /// <summary>
        /// Gets or Sets Destination
        /// </summary>
        [JsonPropertyName("destination")]
        public string Destination { get; set; }

        /// <summary>
        /// Used to track the state of FeeRate
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<long?> FeeRateOption { get; private set; }

        /// <summary>
        /// feerate in sat/kwu
        /// </summary>
        /// <value>feerate in sat/kwu</value>
        [JsonPropertyName("fee_rate")]
        public long? FeeRate { get { return this.FeeRateOption.Value; } set { this.FeeRateOption = new Option<long?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitClaimAllRequest {\n");
            sb.Append("  Destination: ").Append(Destination).Append("\n");
            // A null or unset rate prints as an empty value.
            sb.Append("  FeeRate: ").Append(FeeRate).Append("\n");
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
            // FeeRate (long?) minimum
            if (FeeRateOption.IsSet && FeeRate < 0)
            {
                // Reported only for a negative rate that was set. A set null passes because a
                // lifted comparison with null is false, and zero is allowed.
                yield return new ValidationResult("Invalid value for FeeRate, must be a value greater than or equal to 0.", [.. new[] { "FeeRate" }]);
            }
        }
    }
}
