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
    /// VtxosQuery
    /// </summary>
    public class VtxosQuery : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VtxosQuery" /> class.
        /// </summary>
        /// <param name="all">all (optional)</param>
        [JsonConstructor]
        public VtxosQuery(Option<bool?> all = default)
        {
            AllOption = all;
        }

        /// <summary>
        /// Used to track the state of All
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<bool?> AllOption { get; private set; }

        /// <summary>
        /// Gets or Sets All
        /// </summary>
        [JsonPropertyName("all")]
        public bool? All { get { return this.AllOption.Value; } set { this.AllOption = new Option<bool?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class VtxosQuery {\n");
            sb.Append("  All: ").Append(All).Append("\n");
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
