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
    /// RefreshFees
    /// </summary>
    public class RefreshFees : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshFees" /> class.
        /// </summary>
        /// <param name="baseFeeSat">baseFeeSat</param>
        /// <param name="ppmExpiryTable">ppmExpiryTable</param>
        [JsonConstructor]
        public RefreshFees(long baseFeeSat, List<PpmExpiryFeeEntry> ppmExpiryTable)
        {
            BaseFeeSat = baseFeeSat;
            PpmExpiryTable = ppmExpiryTable;
        }

        /// <summary>
        /// Gets or Sets BaseFeeSat
        /// </summary>
        [JsonPropertyName("base_fee_sat")]
        public long BaseFeeSat { get; set; }

        /// <summary>
        /// Gets or Sets PpmExpiryTable
        /// </summary>
        [JsonPropertyName("ppm_expiry_table")]
        public List<PpmExpiryFeeEntry> PpmExpiryTable { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RefreshFees {\n");
            sb.Append("  BaseFeeSat: ").Append(BaseFeeSat).Append("\n");
            sb.Append("  PpmExpiryTable: ").Append(PpmExpiryTable).Append("\n");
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
