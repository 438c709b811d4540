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
    /// exit claimed state JSON object.
    /// </summary>
    public class ExitClaimedState : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitClaimedState" /> class.
        /// </summary>
        /// <param name="block"> (required).</param>
        /// <param name="tipHeight"> (required).</param>
        /// <param name="txid"> (required).</param>
        [JsonConstructor]
        public ExitClaimedState(BlockRef block, int tipHeight, string txid)
        {
            // No checks here. Block and Txid are required only when reading JSON, not when
            // constructing directly.
            Block = block;
            TipHeight = tipHeight;
            Txid = txid;
        }

        /// <summary>
        /// Gets or Sets Block
        /// </summary>
        [JsonPropertyName("block")]
        public BlockRef Block { get; set; }

        /// <summary>
        /// Gets or Sets TipHeight
        /// </summary>
        [JsonPropertyName("tip_height")]
        public int TipHeight { get; set; }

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
            sb.Append("class ExitClaimedState {\n");
            sb.Append("  Block: ").Append(Block).Append("\n");
            sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
            // Appending a null Txid adds nothing, so it prints as an empty value.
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
            // TipHeight (int) minimum
            if (TipHeight < 0)
            {
                // Only a negative TipHeight is reported, and zero passes. Block and Txid,
                // including an empty txid, are not checked.
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", [.. new[] { "TipHeight" }]);
            }
        }
    }
}
