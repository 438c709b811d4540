using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using System.Linq;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// WalletVtxoInfo
    /// </summary>
    public class WalletVtxoInfo : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WalletVtxoInfo" /> class.
        /// </summary>
        /// <param name="amountSat">amountSat (required).</param>
        /// <param name="chainAnchor">chainAnchor (required).</param>
        /// <param name="exitDelta">exitDelta (required).</param>
        /// <param name="expiryHeight">expiryHeight (required).</param>
        /// <param name="id">id (required).</param>
        /// <param name="policyType">policyType (required).</param>
        /// <param name="serverPubkey">serverPubkey (required).</param>
        /// <param name="userPubkey">userPubkey (required).</param>
        /// <param name="state">state (required).</param>
        /// <param name="exitDepth">exitDepth.</param>
        [JsonConstructor]
        public WalletVtxoInfo(long amountSat, string chainAnchor, int exitDelta, int expiryHeight, string id, string policyType, string serverPubkey, string userPubkey, VtxoStateInfo state, Option<int?> exitDepth = default)
        {
            // Values are stored without checks. Ranges are enforced only by Validate, and nulls
            // only by the JSON converter.
            AmountSat = amountSat;
            ChainAnchor = chainAnchor;
            ExitDelta = exitDelta;
            ExpiryHeight = expiryHeight;
            Id = id;
            PolicyType = policyType;
            ServerPubkey = serverPubkey;
            UserPubkey = userPubkey;
            State = state;
            // A default Option leaves ExitDepth unset, so it is omitted on write. Assigning
            // ExitDepth later, even to null, marks it set.
            ExitDepthOption = exitDepth;
        }

        /// <summary>
        /// Gets or Sets AmountSat
        /// </summary>
        [JsonPropertyName("amount_sat")]
        public long AmountSat { get; set; }

        /// <summary>
        /// Gets or Sets ChainAnchor
        /// </summary>
        [JsonPropertyName("chain_anchor")]
        public string ChainAnchor { get; set; }

        /// <summary>
        /// Gets or Sets ExitDelta
        /// </summary>
        [JsonPropertyName("exit_delta")]
        public int ExitDelta { get; set; }

        /// <summary>
        /// Gets or Sets ExpiryHeight
        /// </summary>
        [JsonPropertyName("expiry_height")]
        public int ExpiryHeight { get; set; }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets PolicyType
        /// </summary>
        [JsonPropertyName("policy_type")]
        public string PolicyType { get; set; }

        /// <summary>
        /// Gets or Sets ServerPubkey
        /// </summary>
        [JsonPropertyName("server_pubkey")]
        public string ServerPubkey { get; set; }

        /// <summary>
        /// Gets or Sets UserPubkey
        /// </summary>
        [JsonPropertyName("user_pubkey")]
        public string UserPubkey { get; set; }

        /// <summary>
        /// Gets or Sets State
        /// </summary>
        [JsonPropertyName("state")]
        public VtxoStateInfo State { get; set; }

        /// <summary>
        /// Used to track the property state for <see cref="ExitDepth"/>
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<int?> ExitDepthOption { get; private set; }

        /// <summary>
        /// Gets or Sets ExitDepth
        /// </summary>
        [JsonPropertyName("exit_depth")]
        public int? ExitDepth { get { return this.ExitDepthOption.Value; } set { this.ExitDepthOption = new Option<int?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null strings and an unset or null ExitDepth print as an empty field. State prints
            // through its own ToString.
            StringBuilder sb = new StringBuilder();
            sb.Append("class WalletVtxoInfo {\n");
            sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
            sb.Append("  ChainAnchor: ").Append(ChainAnchor).Append("\n");
            sb.Append("  ExitDelta: ").Append(ExitDelta).Append("\n");
            sb.Append("  ExpiryHeight: ").Append(ExpiryHeight).Append("\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  PolicyType: ").Append(PolicyType).Append("\n");
            sb.Append("  ServerPubkey: ").Append(ServerPubkey).Append("\n");
            sb.Append("  UserPubkey: ").Append(UserPubkey).Append("\n");
            sb.Append("  State: ").Append(State).Append("\n");
            sb.Append("  ExitDepth: ").Append(ExitDepth).Append("\n");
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
            // Each failing field yields its own result, so one call reports every violation rather
            // than stopping at the first. Zero is allowed for every checked field.
            if (AmountSat < 0)
            {
                yield return new ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", new [] { "AmountSat" });
            }

            if (ExitDelta < 0)
            {
                yield return new ValidationResult("Invalid value for ExitDelta, must be a value greater than or equal to 0.", new [] { "ExitDelta" });
            }

            if (ExpiryHeight < 0)
            {
                yield return new ValidationResult("Invalid value for ExpiryHeight, must be a value greater than or equal to 0.", new [] { "ExpiryHeight" });
            }

            // ExitDepth is checked only when set. A set null compares false with 0 and passes.
            if (this.ExitDepthOption.IsSet && this.ExitDepth < 0)
            {
                yield return new ValidationResult("Invalid value for ExitDepth, must be a value greater than or equal to 0.", new [] { "ExitDepth" });
            }

            // Yields nothing when AmountSat, ExitDelta and ExpiryHeight are 0 or more and
            // ExitDepth is unset, null or non-negative.
            yield break;
        }
    }
}
