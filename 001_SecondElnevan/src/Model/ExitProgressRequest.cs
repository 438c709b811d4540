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
    /// ExitProgressRequest
    /// </summary>
    public class ExitProgressRequest : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitProgressRequest" /> class.
        /// </summary>
        /// <param name="feeRate">feeRate (optional).</param>
        /// <param name="wait">wait (optional).</param>
        [JsonConstructor]
        public ExitProgressRequest(Option<long?> feeRate = default, Option<bool?> wait = default)
        {
            FeeRateOption = feeRate;
            WaitOption = wait;
        }

        /// <summary>
        /// Used to track the state of FeeRate
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<long?> FeeRateOption { get; private set; }

        /// <summary>
        /// Gets or Sets FeeRate
        /// </summary>
        [JsonPropertyName("fee_rate")]
        public long? FeeRate { get { return this.FeeRateOption.Value; } set { this.FeeRateOption = new(value); } }

        /// <summary>
        /// Used to track the state of Wait
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<bool?> WaitOption { get; private set; }

        /// <summary>
        /// Gets or Sets Wait
        /// </summary>
        [JsonPropertyName("wait")]
        public bool? Wait { get { return this.WaitOption.Value; } set { this.WaitOption = new(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitProgressRequest {\n");
            sb.Append("  FeeRate: ").Append(FeeRate).Append("\n");
            sb.Append("  Wait: ").Append(Wait).Append("\n");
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
            yield break;
        }
    }
}
