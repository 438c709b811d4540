using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ExitStateOneOf3
    /// </summary>
    public class ExitStateOneOf3 : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {

            /// <summary>
            /// Enum Claimable for value: claimable
            /// </summary>
            Claimable = 1
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // Equals here is ordinal and case-sensitive, so "claimable" maps and "Claimable" does
            // not. A null value throws NullReferenceException, so callers check for null first.
            if (value.Equals("claimable"))
                return TypeEnum.Claimable;
            // Unlike TypeEnumFromStringOrDefault, an unknown name throws instead of returning
            // null.
            throw new NotImplementedException("Could not convert value to type TypeEnum: '" + value + "'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            // Returns null rather than throwing, so the converter can raise a JsonException for an
            // unknown name.
            if (value.Equals("claimable"))
                return TypeEnum.Claimable;
            return null;
        }

        /// <summary>
        /// Converts the TypeEnum to the json value
        /// </summary>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            // Claimable is 1, so default(TypeEnum), which is 0, falls through to the throw.
            if (value == TypeEnum.Claimable)
                return "claimable";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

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
        /// Initializes a new instance of the <see cref="ExitStateOneOf3" /> class.
        /// </summary>
        /// <param name="claimableSince">claimableSince (required).</param>
        /// <param name="tipHeight">tipHeight (required).</param>
        /// <param name="type">type (required).</param>
        /// <param name="lastScannedBlock">lastScannedBlock.</param>
        [JsonConstructor]
        public ExitStateOneOf3(BlockRef claimableSince, int tipHeight, TypeEnum type, Option<BlockRef?> lastScannedBlock = default)
        {
            ClaimableSince = claimableSince;
            TipHeight = tipHeight;
            Type = type;
            // By default lastScannedBlock is an unset option, and the converter then omits the
            // property. Passing an option holding null makes it written as JSON null.
            LastScannedBlockOption = lastScannedBlock;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitStateOneOf3 {\n");
            sb.Append("  ClaimableSince: ").Append(ClaimableSince).Append("\n");
            sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            // A null LastScannedBlock appends nothing after the label.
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
            // Only TipHeight is range-checked: 0 passes and -1 yields one result. Results are
            // produced lazily as the sequence is enumerated, and the JSON converter never calls
            // this.
            if (this.TipHeight < 0)
            {
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new [] { "TipHeight" });
            }
        }
    }
}
