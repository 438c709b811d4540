using System;
using System.Text;
using System.Text.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Runtime.CompilerServices;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// LightningReceiveInfo
    /// </summary>
    public class LightningReceiveInfo : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightningReceiveInfo" /> class.
        /// </summary>
        /// <param name="amountSat">The amount in satoshi (required)</param>
        /// <param name="htlcVtxoIds">Internal storage (required)</param>
        /// <param name="htlcVtxos"></param>
        /// <param name="invoice">Encoded BOLT-11 invoice (required)</param>
        /// <param name="paymentHash">Payment hash of the invoice (required)</param>
        /// <param name="state"></param>
        /// <param name="finishedAt">Only used for server communication. &#x60;None&#x60; not considered finished (optional)</param>
        /// <param name="paymentPreimage">The preimage, only revealed by the server when claiming (optional)</param>
        /// <param name="preimageRevealedAt">Only used for server communication. &#x60;None&#x60; is no server communication (optional)</param>
        /// <param name="settledAt">Only used for server communication. &#x60;None&#x60; is no server communication (optional)</param>
        [JsonConstructor]
        public LightningReceiveInfo(long amountSat, List<string> htlcVtxoIds, List<WalletVtxoInfo> htlcVtxos, string invoice, string paymentHash, LightningReceiveStateKind state, Option<DateTime?> finishedAt = default, Option<string> paymentPreimage = default, Option<DateTime?> preimageRevealedAt = default, Option<DateTime?> settledAt = default)
        {
            // Lists are stored by reference without a null check. The JSON reader rejects null for
            // them, but direct callers are not checked.
            AmountSat = amountSat;
            HtlcVtxoIds = htlcVtxoIds;
            HtlcVtxos = htlcVtxos;
            Invoice = invoice;
            PaymentHash = paymentHash;
            State = state;
            // The optional values keep their Option wrappers, so the writer can tell "never set"
            // (omitted) from "set to null" (written as null).
            FinishedAtOption = finishedAt;
            PaymentPreimageOption = paymentPreimage;
            PreimageRevealedAtOption = preimageRevealedAt;
            SettledAtOption = settledAt;
        }

        /// <summary>
        /// Gets or Sets State
        /// </summary>
        [JsonPropertyName("state")]
        public LightningReceiveStateKind State { get; set; }

        /// <summary>
        /// The amount in satoshi
        /// </summary>
        /// <value>The amount in satoshi</value>
        [JsonPropertyName("amount_sat")]
        public long AmountSat { get; set; }

        /// <summary>
        /// Internal storage
        /// </summary>
        /// <value>Internal storage</value>
        [JsonPropertyName("htlc_vtxo_ids")]
        public List<string> HtlcVtxoIds { get; set; }

        /// <summary>
        /// Gets or Sets HtlcVtxos
        /// </summary>
        [Obsolete]
        [JsonPropertyName("htlc_vtxos")]
        public List<WalletVtxoInfo> HtlcVtxos { get; set; }

        /// <summary>
        /// Encoded BOLT-11 invoice
        /// </summary>
        /// <value>Encoded BOLT-11 invoice</value>
        [JsonPropertyName("invoice")]
        public string Invoice { get; set; }

        /// <summary>
        /// Payment hash of the invoice
        /// </summary>
        /// <value>Payment hash of the invoice</value>
        [JsonPropertyName("payment_hash")]
        public string PaymentHash { get; set; }

        /// <summary>
        /// Used to track if the property <c>FinishedAt</c> was set.
        /// </summary>
        /// <value>A flag if the property <c>FinishedAt</c> was set.</value>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<DateTime?> FinishedAtOption { get; private set; }

        /// <summary>
        /// Only used for server communication. &#x60;None&#x60; not considered finished
        /// </summary>
        /// <value>Only used for server communication. &#x60;None&#x60; not considered finished</value>
        [Obsolete]
        [JsonPropertyName("finished_at")]
        public DateTime? FinishedAt { get { return this.FinishedAtOption.Value; } set { this.FinishedAtOption = new Option<DateTime?>(value); } }

        /// <summary>
        /// Used to track if the property <c>PaymentPreimage</c> was set.
        /// </summary>
        /// <value>A flag if the property <c>PaymentPreimage</c> was set.</value>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<string> PaymentPreimageOption { get; private set; }

        /// <summary>
        /// The preimage, only revealed by the server when claiming
        /// </summary>
        /// <value>The preimage, only revealed by the server when claiming</value>
        [JsonPropertyName("payment_preimage")]
        public string PaymentPreimage { get { return this.PaymentPreimageOption.Value; } set { this.PaymentPreimageOption = new Option<string>(value); } }

        /// <summary>
        /// Used to track if the property <c>PreimageRevealedAt</c> was set.
        /// </summary>
        /// <value>A flag if the property <c>PreimageRevealedAt</c> was set.</value>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<DateTime?> PreimageRevealedAtOption { get; private set; }

        /// <summary>
        /// Only used for server communication. &#x60;None&#x60; is no server communication
        /// </summary>
        /// <value>Only used for server communication. &#x60;None&#x60; is no server communication</value>
        [Obsolete]
        [JsonPropertyName("preimage_revealed_at")]
        public DateTime? PreimageRevealedAt { get { return this.PreimageRevealedAtOption.Value; } set { this.PreimageRevealedAtOption = new Option<DateTime?>(value); } }

        /// <summary>
        /// Used to track if the property <c>SettledAt</c> was set.
        /// </summary>
        /// <value>A flag if the property <c>SettledAt</c> was set.</value>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<DateTime?> SettledAtOption { get; private set; }

        /// <summary>
        /// Only used for server communication. &#x60;None&#x60; is no server communication
        /// </summary>
        /// <value>Only used for server communication. &#x60;None&#x60; is no server communication</value>
        [JsonPropertyName("settled_at")]
        public DateTime? SettledAt { get { return this.SettledAtOption.Value; } set { this.SettledAtOption = new Option<DateTime?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class LightningReceiveInfo {\n");
            sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
            // List<T> has no ToString override, so this appends the type name rather than the
            // items.
            sb.Append("  HtlcVtxoIds: ").Append(HtlcVtxoIds).Append("\n");
            sb.Append("  HtlcVtxos: ").Append(HtlcVtxos).Append("\n");
            sb.Append("  Invoice: ").Append(Invoice).Append("\n");
            sb.Append("  PaymentHash: ").Append(PaymentHash).Append("\n");
            sb.Append("  State: ").Append(State).Append("\n");
            sb.Append("  FinishedAt: ").Append(FinishedAt).Append("\n");
            sb.Append("  PaymentPreimage: ").Append(PaymentPreimage).Append("\n");
            sb.Append("  PreimageRevealedAt: ").Append(PreimageRevealedAt).Append("\n");
            sb.Append("  SettledAt: ").Append(SettledAt).Append("\n");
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
            // Only AmountSat is range-checked, and zero is allowed. This runs only when a
            // validator invokes it, not during construction or JSON reading.
            if (this.AmountSat < 0)
            {
                yield return new ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", new [] { "AmountSat" });
            }

            // An empty result sequence means the instance is valid.
            yield break;
        }
    }
}
