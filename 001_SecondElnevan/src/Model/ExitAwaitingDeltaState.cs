using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.Json;

using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ExitAwaitingDeltaState
    /// </summary>
    public class ExitAwaitingDeltaState : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitAwaitingDeltaState" /> class.
        /// </summary>
        /// <param name="claimableHeight"></param>
        /// <param name="confirmedBlock"></param>
        /// <param name="tipHeight"></param>
        [JsonConstructor]
        public ExitAwaitingDeltaState(int claimableHeight, BlockRef confirmedBlock, int tipHeight)
        {
            // Values are stored unchecked, so negative heights and a null ConfirmedBlock are
            // accepted until Validate runs. Validate checks only the heights.
            ClaimableHeight = claimableHeight;
            ConfirmedBlock = confirmedBlock;
            TipHeight = tipHeight;
        }

        /// <summary>
        /// Gets or Sets ClaimableHeight
        /// </summary>
        [JsonPropertyName("claimable_height")]
        public int ClaimableHeight { get; set; }

        /// <summary>
        /// Gets or Sets ConfirmedBlock
        /// </summary>
        [JsonPropertyName("confirmed_block")]
        public BlockRef ConfirmedBlock { get; set; }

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
            sb.Append("class ExitAwaitingDeltaState {\n");
            sb.Append("  ClaimableHeight: ").Append(ClaimableHeight).Append("\n");
            // ConfirmedBlock prints through its own ToString, and a null appends nothing.
            sb.Append("  ConfirmedBlock: ").Append(ConfirmedBlock).Append("\n");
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
            // Each height is checked alone against zero, with no order enforced between them.
            // ClaimableHeight 10 with TipHeight 20 passes, and so does the reverse. If both are
            // negative, both failures are reported.
            if (ClaimableHeight < 0)
            {
                yield return new ValidationResult("Invalid value for ClaimableHeight, must be a value greater than or equal to 0.", new [] { "ClaimableHeight" });
            }

            if (TipHeight < 0)
            {
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new [] { "TipHeight" });
            }
        }
    }
}
