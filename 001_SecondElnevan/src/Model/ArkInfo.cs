using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ArkInfo
    /// </summary>
    public class ArkInfo : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArkInfo" /> class.
        /// </summary>
        /// <param name="fees">fees (required)</param>
        /// <param name="htlcExpiryDelta">htlcExpiryDelta (required)</param>
        /// <param name="htlcSendExpiryDelta">htlcSendExpiryDelta (required)</param>
        /// <param name="lnReceiveAntiDosRequired">lnReceiveAntiDosRequired (required)</param>
        /// <param name="mailboxPubkey">mailboxPubkey (required)</param>
        /// <param name="maxOffboardInputs">maxOffboardInputs (required)</param>
        /// <param name="maxRoundParticipationOutputs">maxRoundParticipationOutputs (required)</param>
        /// <param name="maxUserInvoiceCltvDelta">maxUserInvoiceCltvDelta (required)</param>
        /// <param name="maxVtxoAmount">maxVtxoAmount (required)</param>
        /// <param name="maxVtxoExitDepth">maxVtxoExitDepth (required)</param>
        /// <param name="minBoardAmountSat">minBoardAmountSat (required)</param>
        /// <param name="nbRoundNonces">nbRoundNonces (required)</param>
        /// <param name="network">network (required)</param>
        /// <param name="offboardFeerateSatPerKvb">offboardFeerateSatPerKvb (required)</param>
        /// <param name="requiredBoardConfirmations">requiredBoardConfirmations (required)</param>
        /// <param name="roundInterval">roundInterval (required)</param>
        /// <param name="serverPubkey">serverPubkey (required)</param>
        /// <param name="vtxoExitDelta">vtxoExitDelta (required)</param>
        /// <param name="vtxoExpiryDelta">Deprecated alias for &#x60;vtxo_lifetime&#x60; (required)</param>
        /// <param name="tosLink">tosLink (optional)</param>
        /// <param name="vtxoLifetime">vtxoLifetime (optional)</param>
        [JsonConstructor]
        public ArkInfo(FeeSchedule fees, int htlcExpiryDelta, int htlcSendExpiryDelta, bool lnReceiveAntiDosRequired, string mailboxPubkey, int maxOffboardInputs, int maxRoundParticipationOutputs, int maxUserInvoiceCltvDelta, long maxVtxoAmount, int maxVtxoExitDepth, long minBoardAmountSat, int nbRoundNonces, string network, long offboardFeerateSatPerKvb, int requiredBoardConfirmations, string roundInterval, string serverPubkey, int vtxoExitDelta, int vtxoExpiryDelta, Option<string> tosLink = default, Option<int?> vtxoLifetime = default)
        {
            // The constructor checks nothing. Negative counts, deltas or amounts are reported only
            // when Validate runs, and null strings or a null Fees are never reported by this
            // class.
            Fees = fees;
            HtlcExpiryDelta = htlcExpiryDelta;
            HtlcSendExpiryDelta = htlcSendExpiryDelta;
            LnReceiveAntiDosRequired = lnReceiveAntiDosRequired;
            MailboxPubkey = mailboxPubkey;
            MaxOffboardInputs = maxOffboardInputs;
            MaxRoundParticipationOutputs = maxRoundParticipationOutputs;
            MaxUserInvoiceCltvDelta = maxUserInvoiceCltvDelta;
            // The amounts and the fee rate are long, unlike the int counts and deltas.
            MaxVtxoAmount = maxVtxoAmount;
            MaxVtxoExitDepth = maxVtxoExitDepth;
            MinBoardAmountSat = minBoardAmountSat;
            NbRoundNonces = nbRoundNonces;
            Network = network;
            OffboardFeerateSatPerKvb = offboardFeerateSatPerKvb;
            RequiredBoardConfirmations = requiredBoardConfirmations;
            RoundInterval = roundInterval;
            ServerPubkey = serverPubkey;
            VtxoExitDelta = vtxoExitDelta;
            // The deprecated vtxo_expiry_delta value is stored on its own. Nothing in this class
            // copies it to or from VtxoLifetime, so the two can differ.
            VtxoExpiryDelta = vtxoExpiryDelta;
            // The Option wrappers keep the optional fields apart from the required ones. The
            // TosLink and VtxoLifetime setters replace the whole Option with a new one built from
            // the assigned value, null included.
            TosLinkOption = tosLink;
            VtxoLifetimeOption = vtxoLifetime;
        }



        /// <summary>
        /// Gets or Sets Fees
        /// </summary>
        [JsonPropertyName("fees")]
        public FeeSchedule Fees { get; set; }

        /// <summary>
        /// Gets or Sets HtlcExpiryDelta
        /// </summary>
        [JsonPropertyName("htlc_expiry_delta")]
        public int HtlcExpiryDelta { get; set; }

        /// <summary>
        /// Gets or Sets HtlcSendExpiryDelta
        /// </summary>
        [JsonPropertyName("htlc_send_expiry_delta")]
        public int HtlcSendExpiryDelta { get; set; }

        /// <summary>
        /// Gets or Sets LnReceiveAntiDosRequired
        /// </summary>
        [JsonPropertyName("ln_receive_anti_dos_required")]
        public bool LnReceiveAntiDosRequired { get; set; }

        /// <summary>
        /// Gets or Sets MailboxPubkey
        /// </summary>
        [JsonPropertyName("mailbox_pubkey")]
        public string MailboxPubkey { get; set; }

        /// <summary>
        /// Gets or Sets MaxOffboardInputs
        /// </summary>
        [JsonPropertyName("max_offboard_inputs")]
        public int MaxOffboardInputs { get; set; }

        /// <summary>
        /// Gets or Sets MaxRoundParticipationOutputs
        /// </summary>
        [JsonPropertyName("max_round_participation_outputs")]
        public int MaxRoundParticipationOutputs { get; set; }

        /// <summary>
        /// Gets or Sets MaxUserInvoiceCltvDelta
        /// </summary>
        [JsonPropertyName("max_user_invoice_cltv_delta")]
        public int MaxUserInvoiceCltvDelta { get; set; }

        /// <summary>
        /// Gets or Sets MaxVtxoAmount
        /// </summary>
        [JsonPropertyName("max_vtxo_amount")]
        public long MaxVtxoAmount { get; set; }

        /// <summary>
        /// Gets or Sets MaxVtxoExitDepth
        /// </summary>
        [JsonPropertyName("max_vtxo_exit_depth")]
        public int MaxVtxoExitDepth { get; set; }

        /// <summary>
        /// Gets or Sets MinBoardAmountSat
        /// </summary>
        [JsonPropertyName("min_board_amount_sat")]
        public long MinBoardAmountSat { get; set; }

        /// <summary>
        /// Gets or Sets NbRoundNonces
        /// </summary>
        [JsonPropertyName("nb_round_nonces")]
        public int NbRoundNonces { get; set; }

        /// <summary>
        /// Gets or Sets Network
        /// </summary>
        [JsonPropertyName("network")]
        public string Network { get; set; }

        /// <summary>
        /// Gets or Sets OffboardFeerateSatPerKvb
        /// </summary>
        [JsonPropertyName("offboard_feerate_sat_per_kvb")]
        public long OffboardFeerateSatPerKvb { get; set; }

        /// <summary>
        /// Gets or Sets RequiredBoardConfirmations
        /// </summary>
        [JsonPropertyName("required_board_confirmations")]
        public int RequiredBoardConfirmations { get; set; }

        /// <summary>
        /// Gets or Sets RoundInterval
        /// </summary>
        [JsonPropertyName("round_interval")]
        public string RoundInterval { get; set; }

        /// <summary>
        /// Gets or Sets ServerPubkey
        /// </summary>
        [JsonPropertyName("server_pubkey")]
        public string ServerPubkey { get; set; }

        /// <summary>
        /// Gets or Sets VtxoExitDelta
        /// </summary>
        [JsonPropertyName("vtxo_exit_delta")]
        public int VtxoExitDelta { get; set; }

        /// <summary>
        /// Deprecated alias for &#x60;vtxo_lifetime&#x60;
        /// </summary>
        /// <value>Deprecated alias for &#x60;vtxo_lifetime&#x60;</value>
        [JsonPropertyName("vtxo_expiry_delta")]
        [Obsolete]
        public int VtxoExpiryDelta { get; set; }

        /// <summary>
        /// Used to track if the JSON value for 'TosLink' was set.
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<string> TosLinkOption { get; private set; }

        /// <summary>
        /// Gets or Sets TosLink
        /// </summary>
        [JsonPropertyName("tos_link")]
        public string TosLink { get => this.TosLinkOption.Value; set => this.TosLinkOption = new(value); }

        /// <summary>
        /// Used to track if the JSON value for 'VtxoLifetime' was set.
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<int?> VtxoLifetimeOption { get; private set; }

        /// <summary>
        /// Gets or Sets VtxoLifetime
        /// </summary>
        [JsonPropertyName("vtxo_lifetime")]
        public int? VtxoLifetime { get => this.VtxoLifetimeOption.Value; set => this.VtxoLifetimeOption = new(value); }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class ArkInfo {\n");
            // Fees prints through its own ToString. Append with a null object adds nothing, so a
            // null field shows as an empty value.
            sb.Append("  Fees: ").Append(Fees).Append("\n");
            sb.Append("  HtlcExpiryDelta: ").Append(HtlcExpiryDelta).Append("\n");
            sb.Append("  HtlcSendExpiryDelta: ").Append(HtlcSendExpiryDelta).Append("\n");
            sb.Append("  LnReceiveAntiDosRequired: ").Append(LnReceiveAntiDosRequired).Append("\n");
            sb.Append("  MailboxPubkey: ").Append(MailboxPubkey).Append("\n");
            sb.Append("  MaxOffboardInputs: ").Append(MaxOffboardInputs).Append("\n");
            sb.Append("  MaxRoundParticipationOutputs: ").Append(MaxRoundParticipationOutputs).Append("\n");
            sb.Append("  MaxUserInvoiceCltvDelta: ").Append(MaxUserInvoiceCltvDelta).Append("\n");
            sb.Append("  MaxVtxoAmount: ").Append(MaxVtxoAmount).Append("\n");
            sb.Append("  MaxVtxoExitDepth: ").Append(MaxVtxoExitDepth).Append("\n");
            sb.Append("  MinBoardAmountSat: ").Append(MinBoardAmountSat).Append("\n");
            sb.Append("  NbRoundNonces: ").Append(NbRoundNonces).Append("\n");
            sb.Append("  Network: ").Append(Network).Append("\n");
            sb.Append("  OffboardFeerateSatPerKvb: ").Append(OffboardFeerateSatPerKvb).Append("\n");
            sb.Append("  RequiredBoardConfirmations: ").Append(RequiredBoardConfirmations).Append("\n");
            sb.Append("  RoundInterval: ").Append(RoundInterval).Append("\n");
            sb.Append("  ServerPubkey: ").Append(ServerPubkey).Append("\n");
            sb.Append("  VtxoExitDelta: ").Append(VtxoExitDelta).Append("\n");
            sb.Append("  VtxoExpiryDelta: ").Append(VtxoExpiryDelta).Append("\n");
            // Optional fields print their Value, so this output cannot show whether they were
            // sent.
            sb.Append("  TosLink: ").Append(TosLink).Append("\n");
            sb.Append("  VtxoLifetime: ").Append(VtxoLifetime).Append("\n");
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
            // Reached by casting to IValidatableObject, as Validator does. Being an iterator, it
            // runs only when enumerated. Each check is separate, so every failing field yields its
            // own result rather than stopping at the first. Example: HtlcExpiryDelta = -1 and
            // NbRoundNonces = -3 give two results, while 0 passes. The strings (Network, pubkeys,
            // RoundInterval, TosLink) and Fees are not checked.
            if (this.HtlcExpiryDelta < 0)
            {
                // The member-name array lets a caller tie the message to this field. Every check
                // below follows the same pattern.
                yield return new ValidationResult("Invalid value for HtlcExpiryDelta, must be a value greater than or equal to 0.", [ "HtlcExpiryDelta" ]);
            }

            if (this.HtlcSendExpiryDelta < 0)
            {
                yield return new ValidationResult("Invalid value for HtlcSendExpiryDelta, must be a value greater than or equal to 0.", [ "HtlcSendExpiryDelta" ]);
            }

            if (this.MaxOffboardInputs < 0)
            {
                yield return new ValidationResult("Invalid value for MaxOffboardInputs, must be a value greater than or equal to 0.", [ "MaxOffboardInputs" ]);
            }

            if (this.MaxRoundParticipationOutputs < 0)
            {
                yield return new ValidationResult("Invalid value for MaxRoundParticipationOutputs, must be a value greater than or equal to 0.", [ "MaxRoundParticipationOutputs" ]);
            }

            if (this.MaxUserInvoiceCltvDelta < 0)
            {
                yield return new ValidationResult("Invalid value for MaxUserInvoiceCltvDelta, must be a value greater than or equal to 0.", [ "MaxUserInvoiceCltvDelta" ]);
            }

            // The long amounts use the same inclusive lower bound of 0. No field has an upper
            // bound, so long.MaxValue passes.
            if (this.MaxVtxoAmount < 0)
            {
                yield return new ValidationResult("Invalid value for MaxVtxoAmount, must be a value greater than or equal to 0.", [ "MaxVtxoAmount" ]);
            }

            if (this.MaxVtxoExitDepth < 0)
            {
                yield return new ValidationResult("Invalid value for MaxVtxoExitDepth, must be a value greater than or equal to 0.", [ "MaxVtxoExitDepth" ]);
            }

            if (this.MinBoardAmountSat < 0)
            {
                yield return new ValidationResult("Invalid value for MinBoardAmountSat, must be a value greater than or equal to 0.", [ "MinBoardAmountSat" ]);
            }

            if (this.NbRoundNonces < 0)
            {
                yield return new ValidationResult("Invalid value for NbRoundNonces, must be a value greater than or equal to 0.", [ "NbRoundNonces" ]);
            }

            // A fee rate of 0 passes; only negative rates are reported.
            if (this.OffboardFeerateSatPerKvb < 0)
            {
                yield return new ValidationResult("Invalid value for OffboardFeerateSatPerKvb, must be a value greater than or equal to 0.", [ "OffboardFeerateSatPerKvb" ]);
            }

            if (this.RequiredBoardConfirmations < 0)
            {
                yield return new ValidationResult("Invalid value for RequiredBoardConfirmations, must be a value greater than or equal to 0.", [ "RequiredBoardConfirmations" ]);
            }

            if (this.VtxoExitDelta < 0)
            {
                yield return new ValidationResult("Invalid value for VtxoExitDelta, must be a value greater than or equal to 0.", [ "VtxoExitDelta" ]);
            }

            // Still checked although obsolete, since the constructor requires it and stores
            // whatever it was given.
            if (this.VtxoExpiryDelta < 0)
            {
                yield return new ValidationResult("Invalid value for VtxoExpiryDelta, must be a value greater than or equal to 0.", [ "VtxoExpiryDelta" ]);
            }

            // Optional: absent or null passes, and only a set, non-null, negative value is
            // reported. For example, -5 yields one result and null yields none.
            if (this.VtxoLifetimeOption.IsSet && this.VtxoLifetimeOption.Value != null && this.VtxoLifetimeOption.Value < 0)
            {
                yield return new ValidationResult("Invalid value for VtxoLifetime, must be a value greater than or equal to 0.", [ "VtxoLifetime" ]);
            }
        }
    }
}
