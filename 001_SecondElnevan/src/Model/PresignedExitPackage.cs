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
    /// PresignedExitPackage
    /// </summary>
    public class PresignedExitPackage : IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PresignedExitPackage" /> class.
        /// </summary>
        /// <param name="child">child (required).</param>
        /// <param name="exit">exit (required).</param>
        /// <param name="vtxoId">vtxoId (required).</param>
        [JsonConstructor]
        public PresignedExitPackage(PresignedExitChildInfo child, TransactionInfo exit, string vtxoId)
        {
            // References are stored as given with no null check, and the child and exit objects
            // are shared with the caller.
            Child = child;
            Exit = exit;
            VtxoId = vtxoId;
        }

        /// <summary>
        /// Gets or Sets Child
        /// </summary>
        [JsonPropertyName("child")]
        public PresignedExitChildInfo Child { get; set; }

        /// <summary>
        /// Gets or Sets Exit
        /// </summary>
        [JsonPropertyName("exit")]
        public TransactionInfo Exit { get; set; }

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
            sb.Append("class PresignedExitPackage {\n");
            // Child is appended through its own ToString, so its multi-line block is nested inside
            // this one.
            sb.Append("  Child: ").Append(Child).Append("\n");
            sb.Append("  Exit: ").Append(Exit).Append("\n");
            sb.Append("  VtxoId: ").Append(VtxoId).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Validate reports nothing, so a package with a null Child, Exit or VtxoId still
            // passes validation.
            yield break;
        }
    }
}
