using System;
using System.Collections;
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
    /// VerifyMessageRequest
    /// </summary>
    public class VerifyMessageRequest : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerifyMessageRequest" /> class.
        /// </summary>
        /// <param name="message">message (required).</param>
        /// <param name="signature">signature (required).</param>
        /// <param name="address">address.</param>
        /// <param name="pubkey">pubkey.</param>
        [JsonConstructor]
        public VerifyMessageRequest(string message, string signature, Option<string> address = default, Option<string> pubkey = default)
        {
            Message = message;
            Signature = signature;
            // Address and pubkey record whether they were supplied. An unset Option leaves the key
            // out when written, and a set null writes JSON null.
            AddressOption = address;
            PubkeyOption = pubkey;
        }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [JsonPropertyName("message")]
        public string Message { get; set; }

        /// <summary>
        /// Gets or Sets Signature
        /// </summary>
        [JsonPropertyName("signature")]
        public string Signature { get; set; }

        /// <summary>
        /// Used to track the state of Address
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<string> AddressOption { get; private set; }

        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [JsonPropertyName("address")]
        public string Address { get { return this.AddressOption.Value; } set { this.AddressOption = new Option<string>(value); } }

        /// <summary>
        /// Used to track the state of Pubkey
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<string> PubkeyOption { get; private set; }

        /// <summary>
        /// Gets or Sets Pubkey
        /// </summary>
        [JsonPropertyName("pubkey")]
        public string Pubkey { get { return this.PubkeyOption.Value; } set { this.PubkeyOption = new Option<string>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class VerifyMessageRequest {\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
            sb.Append("  Signature: ").Append(Signature).Append("\n");
            // These read the Option's value even when it is unset.
            sb.Append("  Address: ").Append(Address).Append("\n");
            sb.Append("  Pubkey: ").Append(Pubkey).Append("\n");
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
            // No field has constraints. Empty strings pass, and nothing checks whether address or
            // pubkey is given.
            yield break;
        }
    }
}
