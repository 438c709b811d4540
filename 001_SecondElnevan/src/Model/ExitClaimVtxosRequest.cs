#nullable enable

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
    /// ExitClaimVtxosRequest
    /// </summary>
    public class ExitClaimVtxosRequest : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitClaimVtxosRequest" /> class.
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="vtxos"></param>
        /// <param name="feeRate">Fee rate to use in calculation (sat/kvB). (optional)</param>
        [JsonConstructor]
        public ExitClaimVtxosRequest(string destination, List<string> vtxos, Option<long?> feeRate = default)
        {
            // Values are stored as given, with no null check here.
            Destination = destination;
            Vtxos = vtxos;
            // The default Option is unset, which makes the converter leave fee_rate out. Setting
            // FeeRate to null is different: it sends an explicit null.
            FeeRateOption = feeRate;
        }

        /// <summary>
        /// Gets or Sets Destination
        /// </summary>
        [JsonPropertyName("destination")]
        public string Destination { get; set; }

        /// <summary>
        /// Gets or Sets Vtxos
        /// </summary>
        [JsonPropertyName("vtxos")]
        public List<string> Vtxos { get; set; }

        /// <summary>
        /// Used to track the state if a nullable property is sent to the server or not.
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<long?> FeeRateOption { get; private set; }

        /// <summary>
        /// Fee rate to use in calculation (sat/kvB).
        /// </summary>
        /// <value>Fee rate to use in calculation (sat/kvB).</value>
        [JsonPropertyName("fee_rate")]
        public long? FeeRate { get { return this.FeeRateOption.Value; } set { this.FeeRateOption = new Option<long?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitClaimVtxosRequest {\n");
            sb.Append("  Destination: ").Append(Destination).Append("\n");
            sb.Append("  Vtxos: ").Append(Vtxos).Append("\n");
            // An unset or null fee rate prints as empty.
            sb.Append("  FeeRate: ").Append(FeeRate).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Only a set fee rate is checked. Comparing a null FeeRate with 0 is false, so an
            // explicit null passes. A value of 0 passes and -1 fails.
            if (this.FeeRateOption.IsSet && this.FeeRate < 0)
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FeeRate, must be a value greater than or equal to 0.", new [] { "FeeRate" });
        }
    }
}
