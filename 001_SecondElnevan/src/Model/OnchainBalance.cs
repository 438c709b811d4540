using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// OnchainBalance
    /// </summary>
    public class OnchainBalance : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OnchainBalance" /> class.
        /// </summary>
        /// <param name="confirmedSat">confirmedSat</param>
        /// <param name="immatureSat">immatureSat</param>
        /// <param name="totalSat">totalSat</param>
        /// <param name="trustedPendingSat">trustedPendingSat</param>
        /// <param name="trustedSpendableSat">trustedSpendableSat</param>
        /// <param name="untrustedPendingSat">untrustedPendingSat</param>
        [JsonConstructor]
        public OnchainBalance(long confirmedSat, long immatureSat, long totalSat, long trustedPendingSat, long trustedSpendableSat, long untrustedPendingSat)
        {
            ConfirmedSat = confirmedSat;
            ImmatureSat = immatureSat;
            TotalSat = totalSat;
            TrustedPendingSat = trustedPendingSat;
            TrustedSpendableSat = trustedSpendableSat;
            UntrustedPendingSat = untrustedPendingSat;
        }

        /// <summary>
        /// Gets or Sets ConfirmedSat
        /// </summary>
        [JsonPropertyName("confirmed_sat")]
        public long ConfirmedSat { get; set; }

        /// <summary>
        /// Gets or Sets ImmatureSat
        /// </summary>
        [JsonPropertyName("immature_sat")]
        public long ImmatureSat { get; set; }

        /// <summary>
        /// Gets or Sets TotalSat
        /// </summary>
        [JsonPropertyName("total_sat")]
        public long TotalSat { get; set; }

        /// <summary>
        /// Gets or Sets TrustedPendingSat
        /// </summary>
        [JsonPropertyName("trusted_pending_sat")]
        public long TrustedPendingSat { get; set; }

        /// <summary>
        /// Gets or Sets TrustedSpendableSat
        /// </summary>
        [JsonPropertyName("trusted_spendable_sat")]
        public long TrustedSpendableSat { get; set; }

        /// <summary>
        /// Gets or Sets UntrustedPendingSat
        /// </summary>
        [JsonPropertyName("untrusted_pending_sat")]
        public long UntrustedPendingSat { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class OnchainBalance {\n");
            sb.Append("  ConfirmedSat: ").Append(ConfirmedSat).Append("\n");
            sb.Append("  ImmatureSat: ").Append(ImmatureSat).Append("\n");
            sb.Append("  TotalSat: ").Append(TotalSat).Append("\n");
            sb.Append("  TrustedPendingSat: ").Append(TrustedPendingSat).Append("\n");
            sb.Append("  TrustedSpendableSat: ").Append(TrustedSpendableSat).Append("\n");
            sb.Append("  UntrustedPendingSat: ").Append(UntrustedPendingSat).Append("\n");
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
