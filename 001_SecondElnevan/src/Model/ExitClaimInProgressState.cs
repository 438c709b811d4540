using System;
using System.Collections.Generic;
using System.Linq;
using Second.Elnevan.Client;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// exit claim in progress state JSON object.
    /// </summary>
    public class ExitClaimInProgressState : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitClaimInProgressState" /> class.
        /// </summary>
        /// <param name="claimTxid"> (required).</param>
        /// <param name="claimableSince"> (required).</param>
        /// <param name="tipHeight"> (required).</param>
        [JsonConstructor]
        public ExitClaimInProgressState(string claimTxid, BlockRef claimableSince, int tipHeight)
        {
            // No checks here. A null ClaimTxid or ClaimableSince is accepted when built directly.
            ClaimTxid = claimTxid;
            ClaimableSince = claimableSince;
            TipHeight = tipHeight;
        }

        /// <summary>
        /// Gets or Sets ClaimTxid
        /// </summary>
        [JsonPropertyName("claim_txid")]
        public string ClaimTxid { get; set; }

        /// <summary>
        /// Gets or Sets ClaimableSince
        /// </summary>
        [JsonPropertyName("claimable_since")]
        public BlockRef ClaimableSince { get; set; }

        /// <summary>
        /// Gets or Sets TipHeight
        /// </summary>
        [JsonPropertyName("tip_height")]
        public int TipHeight { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitClaimInProgressState {\n");
            sb.Append("  ClaimTxid: ").Append(ClaimTxid).Append("\n");
            // Appending a null ClaimableSince adds nothing, so it prints as an empty value.
            sb.Append("  ClaimableSince: ").Append(ClaimableSince).Append("\n");
            sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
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
            // TipHeight (int) minimum
            if (TipHeight < 0)
            {
                // Only a negative TipHeight is reported, and zero passes. ClaimTxid and
                // ClaimableSince are not checked.
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", [.. new[] { "TipHeight" }]);
            }
        }
    }
}
