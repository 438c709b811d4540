using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// PresignedExitChildInfo
    /// </summary>
    public class PresignedExitChildInfo : IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PresignedExitChildInfo" /> class.
        /// </summary>
        /// <param name="feeInfo">feeInfo (required).</param>
        /// <param name="tx">tx (required).</param>
        /// <param name="txid">txid (required).</param>
        [JsonConstructor]
        public PresignedExitChildInfo(FeeInfo feeInfo, string tx, string txid)
        {
            // Values are stored as given with no null check. Only the JSON converter enforces that
            // all three are present and non-null.
            FeeInfo = feeInfo;
            Tx = tx;
            Txid = txid;
        }

        /// <summary>
        /// Gets or Sets FeeInfo
        /// </summary>
        [JsonPropertyName("fee_info")]
        public FeeInfo FeeInfo { get; set; }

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
            sb.Append("class PresignedExitChildInfo {\n");
            // FeeInfo is appended through its own ToString.
            sb.Append("  FeeInfo: ").Append(FeeInfo).Append("\n");
            sb.Append("  Tx: ").Append(Tx).Append("\n");
            sb.Append("  Txid: ").Append(Txid).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Validate reports nothing, so tx and txid are not checked for content, form or
            // length.
            yield break;
        }
    }
}
