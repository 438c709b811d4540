using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.Json;

using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// EmergencyExitFeeEstimateResponse
    /// </summary>
    public class EmergencyExitFeeEstimateResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmergencyExitFeeEstimateResponse" /> class.
        /// </summary>
        /// <param name="claimFeeSat"></param>
        /// <param name="exitBroadcastFeeSat"></param>
        /// <param name="feeRateSatPerVb"></param>
        /// <param name="fundable"></param>
        /// <param name="totalFeeSat"></param>
        /// <param name="txsToBroadcast"></param>
        [JsonConstructor]
        public EmergencyExitFeeEstimateResponse(long claimFeeSat, long exitBroadcastFeeSat, double feeRateSatPerVb, bool fundable, long totalFeeSat, int txsToBroadcast)
        {
            // The constructor copies values without checks, so negative amounts are only reported
            // when Validate runs.
            ClaimFeeSat = claimFeeSat;
            ExitBroadcastFeeSat = exitBroadcastFeeSat;
            FeeRateSatPerVb = feeRateSatPerVb;
            Fundable = fundable;
            TotalFeeSat = totalFeeSat;
            TxsToBroadcast = txsToBroadcast;
        }

        /// <summary>
        /// Gets or Sets ClaimFeeSat
        /// </summary>
        [JsonPropertyName("claim_fee_sat")]
        public long ClaimFeeSat { get; set; }

        /// <summary>
        /// Gets or Sets ExitBroadcastFeeSat
        /// </summary>
        [JsonPropertyName("exit_broadcast_fee_sat")]
        public long ExitBroadcastFeeSat { get; set; }

        /// <summary>
        /// Gets or Sets FeeRateSatPerVb
        /// </summary>
        [JsonPropertyName("fee_rate_sat_per_vb")]
        public double FeeRateSatPerVb { get; set; }

        /// <summary>
        /// Gets or Sets Fundable
        /// </summary>
        [Obsolete]
        [JsonPropertyName("fundable")]
        public bool Fundable { get; set; }

        /// <summary>
        /// Gets or Sets TotalFeeSat
        /// </summary>
        [JsonPropertyName("total_fee_sat")]
        public long TotalFeeSat { get; set; }

        /// <summary>
        /// Gets or Sets TxsToBroadcast
        /// </summary>
        [JsonPropertyName("txs_to_broadcast")]
        public int TxsToBroadcast { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EmergencyExitFeeEstimateResponse {\n");
            sb.Append("  ClaimFeeSat: ").Append(ClaimFeeSat).Append("\n");
            sb.Append("  ExitBroadcastFeeSat: ").Append(ExitBroadcastFeeSat).Append("\n");
            // Append(double) formats with the current culture, so a fee rate of 2.5 prints as
            // "2,5" where the comma is the decimal separator.
            sb.Append("  FeeRateSatPerVb: ").Append(FeeRateSatPerVb).Append("\n");
            sb.Append("  Fundable: ").Append(Fundable).Append("\n");
            sb.Append("  TotalFeeSat: ").Append(TotalFeeSat).Append("\n");
            sb.Append("  TxsToBroadcast: ").Append(TxsToBroadcast).Append("\n");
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
            // This is an explicit interface member, so it runs only through IValidatableObject,
            // for example via Validator.TryValidateObject. The converter never calls it, so a
            // negative fee read from JSON stays in the object until then. Each failing field
            // yields its own result instead of stopping at the first.
            if (ClaimFeeSat < 0)
            {
                yield return new ValidationResult("Invalid value for ClaimFeeSat, must be a value greater than or equal to 0.", new [] { "ClaimFeeSat" });
            }

            if (ExitBroadcastFeeSat < 0)
            {
                yield return new ValidationResult("Invalid value for ExitBroadcastFeeSat, must be a value greater than or equal to 0.", new [] { "ExitBroadcastFeeSat" });
            }

            if (TotalFeeSat < 0)
            {
                yield return new ValidationResult("Invalid value for TotalFeeSat, must be a value greater than or equal to 0.", new [] { "TotalFeeSat" });
            }

            // Only the four integer fields carry the non-negative rule. FeeRateSatPerVb and
            // Fundable are not checked, and TotalFeeSat is not compared with the other two fees.
            if (TxsToBroadcast < 0)
            {
                yield return new ValidationResult("Invalid value for TxsToBroadcast, must be a value greater than or equal to 0.", new [] { "TxsToBroadcast" });
            }
        }
    }
}
