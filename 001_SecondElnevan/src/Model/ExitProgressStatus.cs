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
    /// ExitProgressStatus
    /// </summary>
    public class ExitProgressStatus : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitProgressStatus" /> class.
        /// </summary>
        /// <param name="state">state (required).</param>
        /// <param name="vtxoId">vtxoId (required).</param>
        /// <param name="error">error (optional).</param>
        [JsonConstructor]
        public ExitProgressStatus(ExitState state, string vtxoId, Option<ExitError?> error = default)
        {
            State = state;
            VtxoId = vtxoId;
            ErrorOption = error;
        }

        /// <summary>
        /// Gets or Sets State
        /// </summary>
        [JsonPropertyName("state")]
        public ExitState State { get; set; }

        /// <summary>
        /// Gets or Sets VtxoId
        /// </summary>
        [JsonPropertyName("vtxo_id")]
        public string VtxoId { get; set; }

        /// <summary>
        /// Used to track the state of Error
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<ExitError?> ErrorOption { get; private set; }

        /// <summary>
        /// Gets or Sets Error
        /// </summary>
        [JsonPropertyName("error")]
        public ExitError? Error { get { return this.ErrorOption.Value; } set { this.ErrorOption = new(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitProgressStatus {\n");
            sb.Append("  State: ").Append(State).Append("\n");
            sb.Append("  VtxoId: ").Append(VtxoId).Append("\n");
            sb.Append("  Error: ").Append(Error).Append("\n");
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
