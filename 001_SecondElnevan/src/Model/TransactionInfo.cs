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
    /// TransactionInfo
    /// </summary>
    public class TransactionInfo : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionInfo" /> class.
        /// </summary>
        /// <param name="tx">tx</param>
        /// <param name="txid">txid</param>
        [JsonConstructor]
        public TransactionInfo(string tx, string txid)
        {
            Tx = tx;
            Txid = txid;
        }

        /// <summary>
        /// Gets or Sets Tx
        /// </summary>
        [JsonPropertyName("tx")]
        public string Tx { get; set; }

        /// <summary>
        /// Gets or Sets Txid
        /// </summary>
        [JsonPropertyName("txid")]
        public string Txid { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class TransactionInfo {\n");
            sb.Append("  Tx: ").Append(Tx).Append("\n");
            sb.Append("  Txid: ").Append(Txid).Append("\n");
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
