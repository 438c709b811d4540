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
    /// SendOnchainFeeEstimateQuery
    /// </summary>
    public class SendOnchainFeeEstimateQuery : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendOnchainFeeEstimateQuery" /> class.
        /// </summary>
        /// <param name="address">address</param>
        /// <param name="amountSat">amountSat</param>
        [JsonConstructor]
        public SendOnchainFeeEstimateQuery(string address, long amountSat)
        {
            Address = address;
            AmountSat = amountSat;
        }

        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [JsonPropertyName("address")]
        public string Address { get; set; }

        /// <summary>
        /// Gets or Sets AmountSat
        /// </summary>
        [JsonPropertyName("amount_sat")]
        public long AmountSat { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class SendOnchainFeeEstimateQuery {\n");
            sb.Append("  Address: ").Append(Address).Append("\n");
            sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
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
