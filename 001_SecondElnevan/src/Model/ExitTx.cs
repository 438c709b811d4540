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
    /// ExitTx
    /// </summary>
    public class ExitTx : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitTx" /> class.
        /// </summary>
        /// <param name="status">status (required).</param>
        /// <param name="txid">txid (required).</param>
        [JsonConstructor]
        public ExitTx(ExitTxStatus status, string txid)
        {
            Status = status;
            Txid = txid;
        }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [JsonPropertyName("status")]
        public ExitTxStatus Status { get; set; }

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
            sb.Append("class ExitTx {\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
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
