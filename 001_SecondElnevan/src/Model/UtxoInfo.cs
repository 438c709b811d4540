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
    /// UtxoInfo
    /// </summary>
    public class UtxoInfo : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UtxoInfo" /> class.
        /// </summary>
        /// <param name="amountSat">amountSat (required).</param>
        /// <param name="outpoint">outpoint (required).</param>
        /// <param name="confirmationHeight">confirmationHeight.</param>
        [JsonConstructor]
        public UtxoInfo(long amountSat, string outpoint, Option<int?> confirmationHeight = default)
        {
            AmountSat = amountSat;
            Outpoint = outpoint;
            // Records whether confirmation_height was supplied. An unset Option is left out when
            // written, while one set to null is written as null.
            ConfirmationHeightOption = confirmationHeight;
        }

        /// <summary>
        /// Gets or Sets AmountSat
        /// </summary>
        [JsonPropertyName("amount_sat")]
        public long AmountSat { get; set; }

        /// <summary>
        /// Gets or Sets Outpoint
        /// </summary>
        [JsonPropertyName("outpoint")]
        public string Outpoint { get; set; }

        /// <summary>
        /// Used to track the state of ConfirmationHeight
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<int?> ConfirmationHeightOption { get; private set; }

        /// <summary>
        /// Gets or Sets ConfirmationHeight
        /// </summary>
        [JsonPropertyName("confirmation_height")]
        public int? ConfirmationHeight { get { return this.ConfirmationHeightOption.Value; } set { this.ConfirmationHeightOption = new Option<int?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UtxoInfo {\n");
            sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
            sb.Append("  Outpoint: ").Append(Outpoint).Append("\n");
            // A null height appends nothing, leaving the label empty.
            sb.Append("  ConfirmationHeight: ").Append(ConfirmationHeight).Append("\n");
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
                // Zero is allowed, and only negative amounts are reported. Each rule is checked on
                // its own, so one call can yield both results.
                yield return new ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", [ "AmountSat" ]);
            }

            // ConfirmationHeight (int?) minimum
            if (this.ConfirmationHeightOption.IsSet && this.ConfirmationHeight < 0)
            {
                // This runs only when the height is set. A null height passes because the lifted
                // comparison null < 0 is false. Results are produced lazily as the caller
                // enumerates.
                yield return new ValidationResult("Invalid value for ConfirmationHeight, must be a value greater than or equal to 0.", [ "ConfirmationHeight" ]);
            }
        }
    }
}
