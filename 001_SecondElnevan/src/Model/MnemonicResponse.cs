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
    /// MnemonicResponse
    /// </summary>
    public class MnemonicResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MnemonicResponse" /> class.
        /// </summary>
        /// <param name="mnemonic">mnemonic</param>
        [JsonConstructor]
        public MnemonicResponse(string mnemonic)
        {
            Mnemonic = mnemonic;
        }

        /// <summary>
        /// Gets or Sets Mnemonic
        /// </summary>
        [JsonPropertyName("mnemonic")]
        public string Mnemonic { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class MnemonicResponse {\n");
            sb.Append("  Mnemonic: ").Append(Mnemonic).Append("\n");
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
