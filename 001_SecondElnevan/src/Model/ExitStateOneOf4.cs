using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ExitStateOneOf4
    /// </summary>
    public class ExitStateOneOf4 : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {

            /// <summary>
            /// Enum ClaimInProgress for value: claim-in-progress
            /// </summary>
            ClaimInProgress = 1
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // Ordinal, case-sensitive match: "claim-in-progress" maps, while "claim_in_progress"
            // or "ClaimInProgress" do not. A null value throws NullReferenceException.
            if (value.Equals("claim-in-progress"))
                return TypeEnum.ClaimInProgress;
            // Unknown names throw here. TypeEnumFromStringOrDefault returns null instead.
            throw new NotImplementedException("Could not convert value to type TypeEnum: '" + value + "'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            // The null result lets the converter turn an unknown name into a JsonException.
            if (value.Equals("claim-in-progress"))
                return TypeEnum.ClaimInProgress;
            return null;
        }

        /// <summary>
        /// Converts the TypeEnum to the json value
        /// </summary>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            // ClaimInProgress is 1, so default(TypeEnum), which is 0, reaches the throw.
            if (value == TypeEnum.ClaimInProgress)
                return "claim-in-progress";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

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
        /// Initializes a new instance of the <see cref="ExitStateOneOf4" /> class.
        /// </summary>
        /// <param name="claimTxid">claimTxid (required).</param>
        /// <param name="claimableSince">claimableSince (required).</param>
        /// <param name="tipHeight">tipHeight (required).</param>
        /// <param name="type">type (required).</param>
        [JsonConstructor]
        public ExitStateOneOf4(string claimTxid, BlockRef claimableSince, int tipHeight, TypeEnum type)
        {
            // No checks are made here: a null claimTxid or claimableSince, or a negative
            // tipHeight, is stored as given.
            ClaimTxid = claimTxid;
            ClaimableSince = claimableSince;
            TipHeight = tipHeight;
            Type = type;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitStateOneOf4 {\n");
            // A null ClaimTxid appends nothing after the label.
            sb.Append("  ClaimTxid: ").Append(ClaimTxid).Append("\n");
            sb.Append("  ClaimableSince: ").Append(ClaimableSince).Append("\n");
            sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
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
            // Only TipHeight is range-checked, with 0 valid and -1 reported. ClaimTxid and
            // ClaimableSince are not checked here.
            if (this.TipHeight < 0)
            {
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new [] { "TipHeight" });
            }
        }
    }
}
