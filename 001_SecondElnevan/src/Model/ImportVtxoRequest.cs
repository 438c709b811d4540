using Second.Elnevan.Client;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ImportVtxoRequest
    /// </summary>
    public class ImportVtxoRequest : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportVtxoRequest" /> class.
        /// </summary>
        [JsonConstructor]
        public ImportVtxoRequest(List<string> vtxos, Option<bool?> allowPartial = default, Option<int?> gapLimit = default, Option<bool?> skipStatusCheck = default)
        {
            // Vtxos is stored as given, even if null. Only the converter rejects a missing or null
            // vtxos.
            Vtxos = vtxos;
            // Each Option records whether the field was supplied at all, separately from its
            // value. A default Option counts as not set, and the converter writes a field only
            // when it is set.
            AllowPartialOption = allowPartial;
            GapLimitOption = gapLimit;
            SkipStatusCheckOption = skipStatusCheck;
        }

        /// <summary>
        /// Gets or Sets Vtxos
        /// </summary>
        [JsonPropertyName("vtxos")]
        public List<string> Vtxos { get; set; }

        /// <summary>
        /// Used to track the state of AllowPartial
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<bool?> AllowPartialOption { get; private set; }

        /// <summary>
        /// Gets or Sets AllowPartial
        /// </summary>
        [JsonPropertyName("allow_partial")]
        public bool? AllowPartial { get { return this.AllowPartialOption.Value; } set { this.AllowPartialOption = new(value); } }

        /// <summary>
        /// Used to track the state of GapLimit
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<int?> GapLimitOption { get; private set; }

        /// <summary>
        /// Gets or Sets GapLimit
        /// </summary>
        [JsonPropertyName("gap_limit")]
        public int? GapLimit { get { return this.GapLimitOption.Value; } set { this.GapLimitOption = new(value); } }

        /// <summary>
        /// Used to track the state of SkipStatusCheck
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<bool?> SkipStatusCheckOption { get; private set; }

        /// <summary>
        /// Gets or Sets SkipStatusCheck
        /// </summary>
        [JsonPropertyName("skip_status_check")]
        public bool? SkipStatusCheck { get { return this.SkipStatusCheckOption.Value; } set { this.SkipStatusCheckOption = new(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null optional values append nothing. Vtxos is appended as an object, so
            // List<string>.ToString gives the list's type name, not its items.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ImportVtxoRequest {\n");
            sb.Append("  Vtxos: ").Append(Vtxos).Append("\n");
            sb.Append("  AllowPartial: ").Append(AllowPartial).Append("\n");
            sb.Append("  GapLimit: ").Append(GapLimit).Append("\n");
            sb.Append("  SkipStatusCheck: ").Append(SkipStatusCheck).Append("\n");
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
            // GapLimit must lie in 0..100000 when set. For example, 100001 fails this check and -1
            // fails the next. A set null compares false on both checks, so it passes.
            if (this.GapLimitOption.IsSet && this.GapLimit > 100000)
            {
                yield return new ValidationResult("Invalid value for GapLimit, must be a value less than or equal to 100000.", new [] { "GapLimit" });
            }

            if (this.GapLimitOption.IsSet && this.GapLimit < 0)
            {
                yield return new ValidationResult("Invalid value for GapLimit, must be a value greater than or equal to 0.", new [] { "GapLimit" });
            }
        }
    }
}
