using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// PresignedExits
    /// </summary>
    public class PresignedExits : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PresignedExits" /> class.
        /// </summary>
        /// <param name="exits"></param>
        /// <param name="waves"></param>
        [JsonConstructor]
        public PresignedExits(List<PresignedExit> exits, List<PresignedWave> waves)
        {
            // The lists are stored as passed, so later changes through the caller's reference show
            // here. Nothing here rejects null; the JSON converter is what refuses a missing or
            // null exits or waves.
            Exits = exits;
            Waves = waves;
        }

        /// <summary>
        /// Gets or Sets Exits
        /// </summary>
        [JsonPropertyName("exits")]
        public List<PresignedExit> Exits { get; set; }

        /// <summary>
        /// Gets or Sets Waves
        /// </summary>
        [JsonPropertyName("waves")]
        public List<PresignedWave> Waves { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class PresignedExits {\n");
            sb.Append("  Exits: ").Append(Exits).Append("\n");
            sb.Append("  Waves: ").Append(Waves).Append("\n");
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
            // Nothing is validated here. An empty exits or waves list is accepted both here and by
            // the converter.
            yield break;
        }
    }
}
