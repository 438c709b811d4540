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
    /// DelegatedRefreshRequest
    /// </summary>
    public class DelegatedRefreshRequest : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DelegatedRefreshRequest" /> class.
        /// </summary>
        /// <param name="vtxos">vtxos (required).</param>
        [JsonConstructor]
        public DelegatedRefreshRequest(List<string> vtxos)
        {
            Vtxos = vtxos;
        }

        /// <summary>
        /// Gets or Sets Vtxos
        /// </summary>
        [JsonPropertyName("vtxos")]
        public List<string> Vtxos { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class DelegatedRefreshRequest {\n");
            sb.Append("  Vtxos: ").Append(Vtxos).Append("\n");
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
