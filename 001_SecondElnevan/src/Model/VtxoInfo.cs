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
    /// VtxoInfo
    /// </summary>
    public class VtxoInfo : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VtxoInfo" /> class.
        /// </summary>
        /// <param name="amountSat">amountSat (required).</param>
        /// <param name="chainAnchor">chainAnchor (required).</param>
        /// <param name="exitDelta">exitDelta (required).</param>
        /// <param name="expiryHeight">expiryHeight (required).</param>
        /// <param name="id">id (required).</param>
        /// <param name="policyType">policyType (required).</param>
        /// <param name="serverPubkey">serverPubkey (required).</param>
        /// <param name="userPubkey">userPubkey (required).</param>
        /// <param name="exitDepth">exitDepth.</param>
        [JsonConstructor]
        public VtxoInfo(long amountSat, string chainAnchor, int exitDelta, int expiryHeight, string id, string policyType, string serverPubkey, string userPubkey, Option<int?> exitDepth = default)
        {
            // Values are stored without checks. The ranges are enforced only when Validate is
            // enumerated.
            AmountSat = amountSat;
            ChainAnchor = chainAnchor;
            ExitDelta = exitDelta;
            ExpiryHeight = expiryHeight;
            Id = id;
            PolicyType = policyType;
            ServerPubkey = serverPubkey;
            UserPubkey = userPubkey;
            // Only exit depth is optional. Assigning the ExitDepth property, even to null, marks
            // it as set.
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
        /// Used to track the state of ExitDepth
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
            var sb = new StringBuilder();
            sb.Append("class VtxoInfo {\n");
            sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
            sb.Append("  ChainAnchor: ").Append(ChainAnchor).Append("\n");
            sb.Append("  ExitDelta: ").Append(ExitDelta).Append("\n");
            sb.Append("  ExpiryHeight: ").Append(ExpiryHeight).Append("\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  PolicyType: ").Append(PolicyType).Append("\n");
            sb.Append("  ServerPubkey: ").Append(ServerPubkey).Append("\n");
            sb.Append("  UserPubkey: ").Append(UserPubkey).Append("\n");
            // An unset or null depth appends nothing after the label.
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
            // AmountSat (long) minimum
            if (AmountSat < 0)
            {
                // Zero passes. Each rule is checked on its own, so one instance can yield several
                // results in a single pass.
                yield return new ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", [ "AmountSat" ]);
            }

            // ExitDelta (int) minimum
            if (ExitDelta < 0)
            {
                // Only a lower bound applies, so any non-negative int passes.
                yield return new ValidationResult("Invalid value for ExitDelta, must be a value greater than or equal to 0.", [ "ExitDelta" ]);
            }

            // ExpiryHeight (int) minimum
            if (ExpiryHeight < 0)
            {
                // The same lower bound of zero applies. No relation to ExitDelta or any other
                // field is checked.
                yield return new ValidationResult("Invalid value for ExpiryHeight, must be a value greater than or equal to 0.", [ "ExpiryHeight" ]);
            }

            // ExitDepth (int?) minimum
            if (this.ExitDepthOption.IsSet && this.ExitDepth < 0)
            {
                // This runs only when the depth is set. A null depth passes because null < 0 is
                // false. For example, ExitDepth = -1 yields this result, while 0 does not.
                yield return new ValidationResult("Invalid value for ExitDepth, must be a value greater than or equal to 0.", [ "ExitDepth" ]);
            }
        }
    }
}
