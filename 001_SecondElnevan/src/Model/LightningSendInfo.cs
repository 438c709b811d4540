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
    /// LightningSendInfo
    /// </summary>
    public class LightningSendInfo : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightningSendInfo" /> class.
        /// </summary>
        /// <param name="state">state</param>
        /// <param name="preimage">preimage (optional)</param>
        [JsonConstructor]
        public LightningSendInfo(LightningSendStateKind state, Option<string?> preimage = default)
        {
            State = state;
            PreimageOption = preimage;
        }

        /// <summary>
        /// Gets or Sets State
        /// </summary>
        [JsonPropertyName("state")]
        public LightningSendStateKind State { get; set; }

        /// <summary>
        /// Used to track the state of Preimage
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<string?> PreimageOption { get; private set; }

        /// <summary>
        /// Gets or Sets Preimage
        /// </summary>
        [JsonPropertyName("preimage")]
        public string? Preimage { get { return this.PreimageOption.Value; } set { this.PreimageOption = new Option<string?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class LightningSendInfo {\n");
            sb.Append("  State: ").Append(State).Append("\n");
            sb.Append("  Preimage: ").Append(Preimage).Append("\n");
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
