using System;
using System.Collections.Generic;
using System.Linq;
using Second.Elnevan.Client;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// exit claimable state JSON object.
    /// </summary>
    public class ExitClaimableState : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitClaimableState" /> class.
        /// </summary>
        /// <param name="claimableSince"> (required).</param>
        /// <param name="tipHeight"> (required).</param>
        /// <param name="lastScannedBlock">(optional).</param>
        [JsonConstructor]
        public ExitClaimableState(BlockRef claimableSince, int tipHeight, Option<BlockRef> lastScannedBlock = default)
        {
            ClaimableSince = claimableSince;
            // No range check on assignment. A negative height is reported only by Validate.
            TipHeight = tipHeight;
            // The Option is kept as given, so an unset block stays distinct from an explicit null
            // and the converter can leave the key out.
            LastScannedBlockOption = lastScannedBlock;
        }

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
        /// Used to track the state of LastScannedBlock
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<BlockRef?> LastScannedBlockOption { get; private set; }

        /// <summary>
        /// Gets or Sets LastScannedBlock
        /// </summary>
        [JsonPropertyName("last_scanned_block")]
        public BlockRef? LastScannedBlock { get { return this.LastScannedBlockOption.Value; } set { this.LastScannedBlockOption = new Option<BlockRef?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitClaimableState {\n");
            sb.Append("  ClaimableSince: ").Append(ClaimableSince).Append("\n");
            sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
            // Append with null adds nothing, so an unset block and a null block both print as an
            // empty value.
            sb.Append("  LastScannedBlock: ").Append(LastScannedBlock).Append("\n");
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
                // Only negative heights are reported, and zero passes. ClaimableSince and
                // LastScannedBlock are not checked here.
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", [.. new[] { "TipHeight" }]);
            }
        }
    }
}
