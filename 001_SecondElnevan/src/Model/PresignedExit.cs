using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using TransactionInfo = Second.Elnevan.Model.TransactionInfo;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// PresignedExit
    /// </summary>
    public class PresignedExit : IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PresignedExit" /> class.
        /// </summary>
        /// <param name="status">status (required).</param>
        /// <param name="unsigned">unsigned (required).</param>
        /// <param name="vtxoId">vtxoId (required).</param>
        [JsonConstructor]
        public PresignedExit(PresignedExitStatus status, List<TransactionInfo> unsigned, string vtxoId)
        {
            // References are stored as given, and the list is not copied. Later changes to the
            // caller's list show up in this object, and nulls are not rejected here.
            Status = status;
            Unsigned = unsigned;
            VtxoId = vtxoId;
        }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [JsonPropertyName("status")]
        public PresignedExitStatus Status { get; set; }

        /// <summary>
        /// Gets or Sets Unsigned
        /// </summary>
        [JsonPropertyName("unsigned")]
        public List<TransactionInfo> Unsigned { get; set; }

        /// <summary>
        /// Gets or Sets VtxoId
        /// </summary>
        [JsonPropertyName("vtxo_id")]
        public string VtxoId { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class PresignedExit {\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Unsigned: ").Append(Unsigned).Append("\n");
            sb.Append("  VtxoId: ").Append(VtxoId).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked. A null or empty Unsigned list passes, and required and
            // non-null checks happen only in the JSON converter when reading.
            yield break;
        }
    }
}
