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
    /// NwcRelaysResponse
    /// </summary>
    public class NwcRelaysResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NwcRelaysResponse" /> class.
        /// </summary>
        /// <param name="relays">relays</param>
        [JsonConstructor]
        public NwcRelaysResponse(List<string> relays)
        {
            Relays = relays;
        }

        /// <summary>
        /// Gets or Sets Relays
        /// </summary>
        [JsonPropertyName("relays")]
        public List<string> Relays { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class NwcRelaysResponse {\n");
            sb.Append("  Relays: ").Append(Relays).Append("\n");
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
