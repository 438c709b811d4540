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
    /// ExitProgressResponse
    /// </summary>
    public class ExitProgressResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitProgressResponse" /> class.
        /// </summary>
        /// <param name="done">done (required).</param>
        /// <param name="exits">exits (required).</param>
        /// <param name="claimableHeight">claimableHeight (optional).</param>
        [JsonConstructor]
        public ExitProgressResponse(bool done, List<ExitProgressStatus> exits, Option<int?> claimableHeight = default)
        {
            Done = done;
            Exits = exits;
            ClaimableHeightOption = claimableHeight;
        }

        /// <summary>
        /// Gets or Sets Done
        /// </summary>
        [JsonPropertyName("done")]
        public bool Done { get; set; }

        /// <summary>
        /// Gets or Sets Exits
        /// </summary>
        [JsonPropertyName("exits")]
        public List<ExitProgressStatus> Exits { get; set; }

        /// <summary>
        /// Used to track the state of ClaimableHeight
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<int?> ClaimableHeightOption { get; private set; }

        /// <summary>
        /// Gets or Sets ClaimableHeight
        /// </summary>
        [JsonPropertyName("claimable_height")]
        public int? ClaimableHeight { get { return this.ClaimableHeightOption.Value; } set { this.ClaimableHeightOption = new(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitProgressResponse {\n");
            sb.Append("  Done: ").Append(Done).Append("\n");
            sb.Append("  Exits: ").Append(Exits).Append("\n");
            sb.Append("  ClaimableHeight: ").Append(ClaimableHeight).Append("\n");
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
            if (this.ClaimableHeightOption.IsSet && this.ClaimableHeight < 0)
            {
                yield return new ValidationResult("Invalid value for ClaimableHeight, must be a value greater than or equal to 0.", new [] { "ClaimableHeight" });
            }

            yield break;
        }
    }
}
