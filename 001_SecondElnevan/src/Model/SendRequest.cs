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
    /// SendRequest
    /// </summary>
    public class SendRequest : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendRequest" /> class.
        /// </summary>
        /// <param name="destination">destination</param>
        /// <param name="amountSat">amountSat (optional)</param>
        /// <param name="comment">comment (optional)</param>
        /// <param name="retryForSecs">retryForSecs (optional)</param>
        [JsonConstructor]
        public SendRequest(string destination, Option<long?> amountSat = default, Option<string?> comment = default, Option<long?> retryForSecs = default)
        {
            Destination = destination;
            AmountSatOption = amountSat;
            CommentOption = comment;
            RetryForSecsOption = retryForSecs;
        }

        /// <summary>
        /// Gets or Sets Destination
        /// </summary>
        [JsonPropertyName("destination")]
        public string Destination { get; set; }

        /// <summary>
        /// Used to track the state of AmountSat
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<long?> AmountSatOption { get; private set; }

        /// <summary>
        /// Gets or Sets AmountSat
        /// </summary>
        [JsonPropertyName("amount_sat")]
        public long? AmountSat { get { return this.AmountSatOption.Value; } set { this.AmountSatOption = new Option<long?>(value); } }

        /// <summary>
        /// Used to track the state of Comment
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<string?> CommentOption { get; private set; }

        /// <summary>
        /// Gets or Sets Comment
        /// </summary>
        [JsonPropertyName("comment")]
        public string? Comment { get { return this.CommentOption.Value; } set { this.CommentOption = new Option<string?>(value); } }

        /// <summary>
        /// Used to track the state of RetryForSecs
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<long?> RetryForSecsOption { get; private set; }

        /// <summary>
        /// Gets or Sets RetryForSecs
        /// </summary>
        [JsonPropertyName("retry_for_secs")]
        public long? RetryForSecs { get { return this.RetryForSecsOption.Value; } set { this.RetryForSecsOption = new Option<long?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class SendRequest {\n");
            sb.Append("  Destination: ").Append(Destination).Append("\n");
            sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
            sb.Append("  Comment: ").Append(Comment).Append("\n");
            sb.Append("  RetryForSecs: ").Append(RetryForSecs).Append("\n");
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
