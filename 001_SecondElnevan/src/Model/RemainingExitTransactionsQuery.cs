using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// RemainingExitTransactionsQuery
    /// </summary>
    public class RemainingExitTransactionsQuery : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemainingExitTransactionsQuery" /> class.
        /// </summary>
        /// <param name="vtxoIds">vtxoIds (optional)</param>
        [JsonConstructor]
        public RemainingExitTransactionsQuery(Option<string?> vtxoIds = default)
        {
            VtxoIdsOption = vtxoIds;
        }

        /// <summary>
        /// Used to track the state of VtxoIds
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<string?> VtxoIdsOption { get; private set; }

        /// <summary>
        /// Gets or Sets VtxoIds
        /// </summary>
        [JsonPropertyName("vtxo_ids")]
        public string? VtxoIds { get { return this.VtxoIdsOption.Value; } set { this.VtxoIdsOption = new Option<string?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RemainingExitTransactionsQuery {\n");
            sb.Append("  VtxoIds: ").Append(VtxoIds).Append("\n");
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
