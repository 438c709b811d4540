using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using FileParameter = Second.Elnevan.Client.FileParameter;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// Bip321UriRequest
    /// </summary>
    public class Bip321UriRequest : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets AmountSatOption
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Client.Option<long?> AmountSatOption { get; private set; }

        /// <summary>
        /// Gets or Sets AmountSat
        /// </summary>
        [JsonPropertyName("amount_sat")]
        public long? AmountSat { get { return this.AmountSatOption.Value; } set { this.AmountSatOption = new(value); } }

        /// <summary>
        /// Gets or Sets LabelOption
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Client.Option<string?> LabelOption { get; private set; }

        /// <summary>
        /// Gets or Sets Label
        /// </summary>
        [JsonPropertyName("label")]
        public string? Label { get { return this.LabelOption.Value; } set { this.LabelOption = new(value); } }

        /// <summary>
        /// Gets or Sets MessageOption
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Client.Option<string?> MessageOption { get; private set; }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [JsonPropertyName("message")]
        public string? Message { get { return this.MessageOption.Value; } set { this.MessageOption = new(value); } }

        /// <summary>
        /// Gets or Sets OnchainOption
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Client.Option<bool?> OnchainOption { get; private set; }

        /// <summary>
        /// Gets or Sets Onchain
        /// </summary>
        [JsonPropertyName("onchain")]
        public bool? Onchain { get { return this.OnchainOption.Value; } set { this.OnchainOption = new(value); } }

        /// <summary>
        /// Initializes a new instance of the <see cref="Bip321UriRequest" /> class.
        /// </summary>
        /// <param name="amountSat">amountSat (optional)</param>
        /// <param name="label">label (optional)</param>
        /// <param name="message">message (optional)</param>
        /// <param name="onchain">onchain (optional)</param>
        [JsonConstructor]
        public Bip321UriRequest(Client.Option<long?> amountSat = default, Client.Option<string?> label = default, Client.Option<string?> message = default, Client.Option<bool?> onchain = default)
        {
            // Each field defaults to unset. Property setters always mark a field set, even when
            // given null, which keeps an explicit null apart from an absent one. Neither the
            // constructor nor the setters check range, so AmountSat = -1 is held until Validate
            // reports it.
            AmountSatOption = amountSat;
            LabelOption = label;
            MessageOption = message;
            OnchainOption = onchain;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class Bip321UriRequest {\n");
            // Unset and null both print as empty here, so ToString cannot tell them apart.
            sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
            sb.Append("  Label: ").Append(Label).Append("\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
            sb.Append("  Onchain: ").Append(Onchain).Append("\n");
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
            // Only a set, non-null amount is checked, because a lifted comparison of null with 0
            // is false, so unset or null passes. For example, -5 fails and 0 passes. Label,
            // message and onchain have no rules.
            if (this.AmountSatOption.IsSet && this.AmountSatOption.Value < 0)
            {
                yield return new ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", new [] { "AmountSat" });
            }

            yield break;
        }
    }
}
