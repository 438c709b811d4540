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
    /// ExitTransactionStatus
    /// </summary>
    public class ExitTransactionStatus : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitTransactionStatus" /> class.
        /// </summary>
        /// <param name="state">state (required).</param>
        /// <param name="vtxoId">vtxoId (required).</param>
        /// <param name="history">history (optional).</param>
        /// <param name="transactions">transactions (optional).</param>
        [JsonConstructor]
        public ExitTransactionStatus(ExitState state, string vtxoId, Option<List<ExitState>?> history = default, Option<List<ExitTransactionPackage>?> transactions = default)
        {
            State = state;
            VtxoId = vtxoId;
            HistoryOption = history;
            TransactionsOption = transactions;
        }

        /// <summary>
        /// Gets or Sets State
        /// </summary>
        [JsonPropertyName("state")]
        public ExitState State { get; set; }

        /// <summary>
        /// Gets or Sets VtxoId
        /// </summary>
        [JsonPropertyName("vtxo_id")]
        public string VtxoId { get; set; }

        /// <summary>
        /// Used to track the state of History
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<List<ExitState>?> HistoryOption { get; private set; }

        /// <summary>
        /// Gets or Sets History
        /// </summary>
        [JsonPropertyName("history")]
        public List<ExitState>? History { get { return this.HistoryOption.Value; } set { this.HistoryOption = new(value); } }

        /// <summary>
        /// Used to track the state of Transactions
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<List<ExitTransactionPackage>?> TransactionsOption { get; private set; }

        /// <summary>
        /// Gets or Sets Transactions
        /// </summary>
        [JsonPropertyName("transactions")]
        public List<ExitTransactionPackage>? Transactions { get { return this.TransactionsOption.Value; } set { this.TransactionsOption = new(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitTransactionStatus {\n");
            sb.Append("  State: ").Append(State).Append("\n");
            sb.Append("  VtxoId: ").Append(VtxoId).Append("\n");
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
