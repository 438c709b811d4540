using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// LightningSendFees
    /// </summary>
    public class LightningSendFees : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightningSendFees" /> class.
        /// </summary>
        /// <param name="baseFeeSat">The base fee in satoshis (required)</param>
        /// <param name="minFeeSat">The minimum fee in satoshis (required)</param>
        /// <param name="ppmExpiryTable">Additional fee depending on the number of blocks until HTLC expiry (required)</param>
        [JsonConstructor]
        public LightningSendFees(long baseFeeSat, long minFeeSat, List<PpmExpiryFeeEntry> ppmExpiryTable)
        {
            // The table is stored by reference without a null check or copy.
            BaseFeeSat = baseFeeSat;
            MinFeeSat = minFeeSat;
            PpmExpiryTable = ppmExpiryTable;
        }

        /// <summary>
        /// The base fee in satoshis
        /// </summary>
        /// <value>The base fee in satoshis</value>
        [JsonPropertyName("base_fee_sat")]
        public long BaseFeeSat { get; set; }

        /// <summary>
        /// The minimum fee in satoshis
        /// </summary>
        /// <value>The minimum fee in satoshis</value>
        [JsonPropertyName("min_fee_sat")]
        public long MinFeeSat { get; set; }

        /// <summary>
        /// Additional fee depending on the number of blocks until HTLC expiry
        /// </summary>
        /// <value>Additional fee depending on the number of blocks until HTLC expiry</value>
        [JsonPropertyName("ppm_expiry_table")]
        public List<PpmExpiryFeeEntry> PpmExpiryTable { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class LightningSendFees {\n");
            sb.Append("  BaseFeeSat: ").Append(BaseFeeSat).Append("\n");
            sb.Append("  MinFeeSat: ").Append(MinFeeSat).Append("\n");
            // List<T> has no ToString override, so this appends the type name rather than the
            // entries.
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
            // Only negative values are rejected, so zero fees pass. MinFeeSat is not compared with
            // BaseFeeSat, and table entries are not validated here. This runs only when a
            // validator invokes it.
            if (this.BaseFeeSat < 0)
            {
                yield return new ValidationResult("Invalid value for BaseFeeSat, must be a value greater than or equal to 0.", new [] { "BaseFeeSat" });
            }

            if (this.MinFeeSat < 0)
            {
                yield return new ValidationResult("Invalid value for MinFeeSat, must be a value greater than or equal to 0.", new [] { "MinFeeSat" });
            }

            yield break;
        }
    }
}
