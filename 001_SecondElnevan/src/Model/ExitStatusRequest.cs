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
    /// ExitStatusRequest
    /// </summary>
    public class ExitStatusRequest : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitStatusRequest" /> class.
        /// </summary>
        /// <param name="history">history (optional).</param>
        /// <param name="transactions">transactions (optional).</param>
        [JsonConstructor]
        public ExitStatusRequest(Option<bool?> history = default, Option<bool?> transactions = default)
        {
            HistoryOption = history;
            TransactionsOption = transactions;
        }

        /// <summary>
        /// Used to track the state of History
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<bool?> HistoryOption { get; private set; }

        /// <summary>
        /// Gets or Sets History
        /// </summary>
        [JsonPropertyName("history")]
        public bool? History { get { return this.HistoryOption.Value; } set { this.HistoryOption = new(value); } }

        /// <summary>
        /// Used to track the state of Transactions
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<bool?> TransactionsOption { get; private set; }

        /// <summary>
        /// Gets or Sets Transactions
        /// </summary>
        [JsonPropertyName("transactions")]
        public bool? Transactions { get { return this.TransactionsOption.Value; } set { this.TransactionsOption = new(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitStatusRequest {\n");
            sb.Append("  History: ").Append(History).Append("\n");
            sb.Append("  Transactions: ").Append(Transactions).Append("\n");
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
