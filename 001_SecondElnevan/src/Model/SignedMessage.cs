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
    /// SignedMessage
    /// </summary>
    public class SignedMessage : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SignedMessage" /> class.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="messageHash">messageHash</param>
        /// <param name="pubkey">pubkey</param>
        /// <param name="signature">signature</param>
        [JsonConstructor]
        public SignedMessage(string message, string messageHash, string pubkey, string signature)
        {
            Message = message;
            MessageHash = messageHash;
            Pubkey = pubkey;
            Signature = signature;
        }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [JsonPropertyName("message")]
        public string Message { get; set; }

        /// <summary>
        /// Gets or Sets MessageHash
        /// </summary>
        [JsonPropertyName("message_hash")]
        public string MessageHash { get; set; }

        /// <summary>
        /// Gets or Sets Pubkey
        /// </summary>
        [JsonPropertyName("pubkey")]
        public string Pubkey { get; set; }

        /// <summary>
        /// Gets or Sets Signature
        /// </summary>
        [JsonPropertyName("signature")]
        public string Signature { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class SignedMessage {\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
            sb.Append("  MessageHash: ").Append(MessageHash).Append("\n");
            sb.Append("  Pubkey: ").Append(Pubkey).Append("\n");
            sb.Append("  Signature: ").Append(Signature).Append("\n");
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
