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
    /// WalletTxInfo
    /// </summary>
    public class WalletTxInfo : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WalletTxInfo" /> class.
        /// </summary>
        /// <param name="balanceChangeSat">balanceChangeSat (required).</param>
        /// <param name="isCpfp">isCpfp (required).</param>
        /// <param name="tx">tx (required).</param>
        /// <param name="txid">txid (required).</param>
        /// <param name="confirmation">confirmation.</param>
        /// <param name="onchainFeeSat">onchainFeeSat.</param>
        [JsonConstructor]
        public WalletTxInfo(long balanceChangeSat, bool isCpfp, string tx, string txid, Option<BlockRef?> confirmation = default, Option<long?> onchainFeeSat = default)
        {
            // Required values are stored as given. The constructor does no range or null checks;
            // those are left to Validate and the JSON converter.
            BalanceChangeSat = balanceChangeSat;
            IsCpfp = isCpfp;
            Tx = tx;
            Txid = txid;
            // A default Option is unset, so the converter omits the field on write. A set Option
            // holding null is written as JSON null. Assigning Confirmation or OnchainFeeSat later,
            // even to null, marks the option set, so the field then appears in JSON.
            ConfirmationOption = confirmation;
            OnchainFeeSatOption = onchainFeeSat;
        }

        /// <summary>
        /// Gets or Sets BalanceChangeSat
        /// </summary>
        [JsonPropertyName("balance_change_sat")]
        public long BalanceChangeSat { get; set; }

        /// <summary>
        /// Gets or Sets IsCpfp
        /// </summary>
        [JsonPropertyName("is_cpfp")]
        public bool IsCpfp { get; set; }

        /// <summary>
        /// Gets or Sets Tx
        /// </summary>
        [JsonPropertyName("tx")]
        public string Tx { get; set; }

        /// <summary>
        /// Gets or Sets Txid
        /// </summary>
        [JsonPropertyName("txid")]
        public string Txid { get; set; }

        /// <summary>
        /// Used to track the property state for <see cref="Confirmation"/>
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<BlockRef?> ConfirmationOption { get; private set; }

        /// <summary>
        /// Gets or Sets Confirmation
        /// </summary>
        [JsonPropertyName("confirmation")]
        public BlockRef? Confirmation { get { return this.ConfirmationOption.Value; } set { this.ConfirmationOption = new Option<BlockRef?>(value); } }

        /// <summary>
        /// Used to track the property state for <see cref="OnchainFeeSat"/>
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<long?> OnchainFeeSatOption { get; private set; }

        /// <summary>
        /// Gets or Sets OnchainFeeSat
        /// </summary>
        [JsonPropertyName("onchain_fee_sat")]
        public long? OnchainFeeSat { get { return this.OnchainFeeSatOption.Value; } set { this.OnchainFeeSatOption = new Option<long?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null strings and unset or null optional values print as an empty field after the
            // label.
            StringBuilder sb = new StringBuilder();
            sb.Append("class WalletTxInfo {\n");
            sb.Append("  BalanceChangeSat: ").Append(BalanceChangeSat).Append("\n");
            sb.Append("  IsCpfp: ").Append(IsCpfp).Append("\n");
            sb.Append("  Tx: ").Append(Tx).Append("\n");
            sb.Append("  Txid: ").Append(Txid).Append("\n");
            sb.Append("  Confirmation: ").Append(Confirmation).Append("\n");
            sb.Append("  OnchainFeeSat: ").Append(OnchainFeeSat).Append("\n");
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

            // Only a set fee is checked. A set null compares false with 0 under lifted comparison,
            // so it passes. BalanceChangeSat has no range check and may be negative.
            if (this.OnchainFeeSatOption.IsSet && this.OnchainFeeSat < 0)
            {
                yield return new ValidationResult("Invalid value for OnchainFeeSat, must be a value greater than or equal to 0.", new [] { "OnchainFeeSat" });
            }

            // Yields nothing when the fee is unset, null or at least 0.
            yield break;
        }
    }
}
