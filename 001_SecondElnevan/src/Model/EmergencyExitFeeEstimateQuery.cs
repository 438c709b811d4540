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
    /// EmergencyExitFeeEstimateQuery
    /// </summary>
    public class EmergencyExitFeeEstimateQuery : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmergencyExitFeeEstimateQuery" /> class.
        /// </summary>
        /// <param name="destination">destination (optional).</param>
        /// <param name="feeMargin">feeMargin (optional).</param>
        /// <param name="feeRateSatPerVb">feeRateSatPerVb (optional).</param>
        /// <param name="vtxoIds">vtxoIds (optional).</param>
        [JsonConstructor]
        public EmergencyExitFeeEstimateQuery(Option<string?> destination = default, Option<double?> feeMargin = default, Option<double?> feeRateSatPerVb = default, Option<string?> vtxoIds = default)
        {
            DestinationOption = destination;
            FeeMarginOption = feeMargin;
            FeeRateSatPerVbOption = feeRateSatPerVb;
            VtxoIdsOption = vtxoIds;
        }

        /// <summary>
        /// Used to track the state of Destination
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<string?> DestinationOption { get; private set; }

        /// <summary>
        /// Gets or Sets Destination
        /// </summary>
        [JsonPropertyName("destination")]
        public string? Destination { get { return this.DestinationOption.Value; } set { this.DestinationOption = new(value); } }

        /// <summary>
        /// Used to track the state of FeeMargin
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<double?> FeeMarginOption { get; private set; }

        /// <summary>
        /// Gets or Sets FeeMargin
        /// </summary>
        [JsonPropertyName("fee_margin")]
        public double? FeeMargin { get { return this.FeeMarginOption.Value; } set { this.FeeMarginOption = new(value); } }

        /// <summary>
        /// Used to track the state of FeeRateSatPerVb
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<double?> FeeRateSatPerVbOption { get; private set; }

        /// <summary>
        /// Gets or Sets FeeRateSatPerVb
        /// </summary>
        [JsonPropertyName("fee_rate_sat_per_vb")]
        public double? FeeRateSatPerVb { get { return this.FeeRateSatPerVbOption.Value; } set { this.FeeRateSatPerVbOption = new(value); } }

        /// <summary>
        /// Used to track the state of VtxoIds
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<string?> VtxoIdsOption { get; private set; }

        /// <summary>
        /// Gets or Sets VtxoIds
        /// </summary>
        [JsonPropertyName("vtxo_ids")]
        public string? VtxoIds { get { return this.VtxoIdsOption.Value; } set { this.VtxoIdsOption = new(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EmergencyExitFeeEstimateQuery {\n");
            sb.Append("  Destination: ").Append(Destination).Append("\n");
            sb.Append("  FeeMargin: ").Append(FeeMargin).Append("\n");
            sb.Append("  FeeRateSatPerVb: ").Append(FeeRateSatPerVb).Append("\n");
            sb.Append("  VtxoIds: ").Append(VtxoIds).Append("\n");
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
